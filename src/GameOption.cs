/*
 * Keeps the player's options in static fields and moves them to and from PlayerPrefs. Load, run
 * through Init, reads each key with a default and clamps both volumes to their ranges. Save writes
 * the same keys back and flushes them to disk.
 */
using UnityEngine;
using JiniUtilities;

public class GameOption : NativeSingleton<GameOption>
{
    /// <summary>
    /// These starting values are also the highest volumes that Load accepts.
    /// </summary>
    public const int init_musicVolume = 30;
    public const int init_soundVolume = 50;

    public static int license = 1;
    public static int musicVolume = init_musicVolume;
    public static int soundVolume = init_soundVolume;
    public static bool vibrate = false;
    public static bool tutorial = true;
    public static string gameLanguage = "Korean";

    public static int[] appversion = new int[] { 0, 1, 0 };

    public static string[] allLanguages = new string[] { "English", "Korean", "Japanese" };

    public static string appURL = "http://play.google.com/store/apps/details?id=com.brireto.jungle";
    public static string gameGuideURL = "http://guide.example/ArticleList.nhn?search.clubid=00000000&search.menuid=27&search.boardtype=L";

    public static float _timeScaleInGame = 1f;

    public static int _isViewMap = 0;

    public static void Init()
    {
        Load();
    }

    private static void Load()
    {
        // A missing key reads as empty, so the first launch takes the system language, which is
        // then written back.
        gameLanguage = PlayerPrefs.GetString("GameLanguage", string.Empty);
        if (gameLanguage == string.Empty)
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    gameLanguage = "Korean";
                    break;
                case SystemLanguage.Japanese:
                    gameLanguage = "Japanese";
                    break;
                default:
                    gameLanguage = "English";
                    break;
            }
            PlayerPrefs.SetString("GameLanguage", gameLanguage);
        }

        // -1 marks a missing key and becomes the default. The value is then clamped to 0..30: a
        // stored 45 becomes 30, and -5 becomes 0.
        musicVolume = PlayerPrefs.GetInt("MusicVolume", -1);
        if (musicVolume == -1)
        {
            musicVolume = init_musicVolume;
        }

        if (musicVolume <= 0)
        {
            musicVolume = 0;
        }

        if (musicVolume > init_musicVolume)
        {
            musicVolume = init_musicVolume;
        }

        // Sound volume gets the same handling, clamped to 0..50.
        soundVolume = PlayerPrefs.GetInt("SoundVolume", -1);
        if (soundVolume == -1)
        {
            soundVolume = init_soundVolume;
        }

        if (soundVolume <= 0)
        {
            soundVolume = 0;
        }

        if (soundVolume > init_soundVolume)
        {
            soundVolume = init_soundVolume;
        }

        // Booleans are stored as 0 or 1, and any nonzero value reads as true. Vibration defaults
        // to off and the tutorial to on.
        vibrate = PlayerPrefs.GetInt("Vibrate", 0) == 0 ? false : true;

        tutorial = PlayerPrefs.GetInt("Tutorial", 1) == 0 ? false : true;

        _timeScaleInGame = PlayerPrefs.GetFloat("TimeScaleInGame", 1f);

        _isViewMap = PlayerPrefs.GetInt("IsViewMap", 0);
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("MusicVolume", musicVolume);
        PlayerPrefs.SetInt("SoundVolume", soundVolume);
        PlayerPrefs.SetInt("Vibrate", vibrate ? 1 : 0);
        PlayerPrefs.SetInt("Tutorial", tutorial ? 1 : 0);
        PlayerPrefs.SetString("GameLanguage", gameLanguage);
        PlayerPrefs.SetFloat("TimeScaleInGame", _timeScaleInGame);
        PlayerPrefs.SetInt("IsViewMap", _isViewMap);
        // Flushes the written keys to disk instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
