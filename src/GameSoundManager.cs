/*
 * Plays looping background music and one-shot sound effects as a singleton, putting each sound on
 * its own child GameObject with an AudioSource. Music objects are tagged "MusicEffect" and effect
 * objects "SoundEffect", so the volume and pitch methods can find every live sound by tag. Clips
 * come from LoadAudio, which loads from Resources or through ResourceManager and caches the result
 * by source string. Only one music object is tracked at a time: PlayMusic fades the previous one
 * out with a coroutine and fades the new one in to a volume taken from GameOption.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameSoundManager : MonoBehaviour
{
    /// <summary>
    /// Unity's bool conversion treats a destroyed component as false, so a destroyed instance is
    /// looked up or recreated.
    /// </summary>
    private static GameSoundManager _instance;
    /// <summary>
    /// Set to the id last requested by Init or PlayMusic.
    /// </summary>
    private GameMusic last_musicid;
    /// <summary>
    /// The music object now playing or fading in; null after StopMusic. CoFadeIn compares against
    /// it so that a replaced track stops fading in.
    /// </summary>
    private GameObject mCurrentMusic;

    /// <summary>
    /// Keyed only by the source string, not the bundle flag, so the first load of a name decides
    /// where it came from. A null result is stored too, so a failed load is not retried.
    /// </summary>
    private Dictionary<string, AudioClip> mAudioData = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Last ratio passed to SetEffectTempo.
    /// </summary>
    float mEffectTempo = 1.0f;

    #region INITIALIZE SINGLETON
    /// <summary>
    /// Returns the cached instance if there is one, otherwise one found in the scene, otherwise a
    /// new "_GameSoundManager" object. Only a newly created one gets an AudioListener and
    /// DontDestroyOnLoad, so it survives scene loads.
    /// </summary>
    public static GameSoundManager Instance
    {
        get
        {
            if (_instance)
                return _instance;
            _instance = (GameSoundManager)FindObjectOfType(typeof(GameSoundManager));
            if (!_instance)
            {
                GameObject container = new GameObject();
                container.name = "_GameSoundManager";
                _instance = container.AddComponent<GameSoundManager>();
                container.AddComponent<AudioListener>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// None (0) plays nothing; PlayMusic still fades out the current track first, so None works as
    /// a stop.
    /// </summary>
    public enum GameMusic
    {
        None = 0,
        bgm_title,
        bgm_lobby,
        bgm_stage_cave,
        bgm_stage_forest,
        bgm_stage_jungle,
        bgm_stage_swamp,
        bgm_stage_canyon,
        bgm_snd_summon,

        amb_ui,
        amb_cave,
        amb_forest,
        amb_jungle,
        amb_swamp,

        battle_bgm,
        card_insert_bgm,
    }
    /// <summary>
    /// Ids with no case in PlaySFX fall to its default branch, which loads "Sounds/" plus the enum
    /// name from Resources; for example event_clear loads "Sounds/event_clear".
    /// </summary>
    public enum GameSound
    {
        summon = 0,
        snd_ui_battle,
        snd_ui_book,
        snd_ui_btn,
        snd_ui_buy,
        snd_ui_cardscan,
        snd_ui_gacha,
        snd_ui_getall,
        snd_ui_post,
        snd_ui_selectcard,
        snd_ui_selet_battle,
        snd_ui_selet_iventory,
        snd_ui_tap,
        snd_ui_shop,
        snd_ui_registration,
        snd_ui_roulette,

        bgm_victory,
        bgm_fail,
        card_insert,

        battle_result,
        btn_photo,

        event_clear,
		animaSave,
    }
    #endregion
    //=====================================

    public void Init()
    {
        // Preloads the two click clips from Resources into the cache.
        last_musicid = GameMusic.None;
        LoadAudio("Sounds/click1",false);
        LoadAudio("Sounds/click2", false);
    }
    public void ChangeMusicVolume()
    {
        // GameOption.musicVolume is scaled by 0.01, so 80 gives 0.8; this applies to every tagged
        // music object, including one still fading out.
        GameObject[] gos_music = GameObject.FindGameObjectsWithTag("MusicEffect");
        for (int iobj = 0; iobj < gos_music.Length; ++iobj)
        {
            var music = gos_music[iobj];
            AudioSource audio = music.GetComponent<AudioSource>();
            audio.volume = GameOption.musicVolume * 0.01f;
        }
    }
    public void ChangeEffectVolume()
    {
        GameObject[] gos_SFX = GameObject.FindGameObjectsWithTag("SoundEffect");
        for (int iobj = 0; iobj < gos_SFX.Length; ++iobj)
        {
            var sfx = gos_SFX[iobj];
            AudioSource audio = sfx.GetComponent<AudioSource>();
            audio.volume = GameOption.soundVolume * 0.01f;
        }
    }

    public void SetMusicTempo(float ratio)
    {
        // Pitch is 1 + ratio, so 0 is normal speed and 0.5 gives 1.5.
        GameObject[] gos_music = GameObject.FindGameObjectsWithTag("MusicEffect");
        for (int iobj = 0; iobj < gos_music.Length; ++iobj)
        {
            var music = gos_music[iobj];
            AudioSource audio = music.GetComponent<AudioSource>();
            audio.pitch = 1 + ratio;
        }
    }

    public void SetEffectTempo(float ratio)
    {
        // The stored ratio is not applied to effects started later; PlaySFX sets pitch from its
        // own argument.
        mEffectTempo = ratio;
        GameObject[] gos_SFX = GameObject.FindGameObjectsWithTag("SoundEffect");
        for (int iobj = 0; iobj < gos_SFX.Length; ++iobj)
        {
            var sfx = gos_SFX[iobj];
            AudioSource audio = sfx.GetComponent<AudioSource>();
            audio.pitch = 1 + ratio;
        }
    }
    public float GetMusicVolume()
    {
        // Returns 0 when no track is current or it has no AudioSource.
        if (null == mCurrentMusic)
            return 0;
        AudioSource audio = mCurrentMusic.GetComponent<AudioSource>();
        if (null == audio)
            return 0;
        return audio.volume;
    }
    public void SetMusicVolume(float volume)
    {
        if (null == mCurrentMusic)
            return;
        AudioSource audio = mCurrentMusic.GetComponent<AudioSource>();
        if (null == audio)
            return;
        audio.volume = volume;
    }
    IEnumerator CoFadeOut(GameObject music)
    {
        // Volume drops by 0.25 per second, so a track at 1.0 fades out in about 4 seconds; setting
        // music to null after Destroy ends the loop, and the loop also ends if the object is
        // destroyed elsewhere.
        while (music)
		{
            AudioSource audio = music.GetComponent<AudioSource>();
            audio.volume -= Time.deltaTime * 0.25f;
            if (audio.volume <= 0)
            {
                Destroy(music);
                music = null;
            }
            yield return null;
        }
    }

    /// <summary>
    /// 음량 fade-in
    /// </summary>
    IEnumerator CoFadeIn(GameObject music, float targetVolumn)
    {
        AudioSource audio = music.GetComponent<AudioSource>();
        if (null == music)
            yield break;
        if (null == audio)
            yield break;
        // The fade stops once another track becomes current or the object is gone. Volume rises by
        // 0.25 per second and is clamped to the target, so reaching 0.8 takes about 3.2 seconds.
        while (audio && music && music == mCurrentMusic)
        {
            audio.volume += Time.deltaTime * 0.25f;
            if(audio.volume >= targetVolumn)
			{
                audio.volume = targetVolumn;
                break;
			}
            yield return null;
        }
    }

    AudioClip LoadAudio(string source, bool assetbundle = true)
    {
        // A cached entry, null included, is returned without loading again.
        if (mAudioData.ContainsKey(source))
            return mAudioData[source];
        AudioClip sound = null;
        if (false == assetbundle) // 번들에 없는 거
        {
            // The bundle-free branch loads by Resources path, for example "Sounds/BGM/bgm_title";
            // the other branch passes a bare name to ResourceManager.
            sound = Resources.Load(source) as AudioClip;
            mAudioData[source] = sound;
        }
        else
        {
            sound = GameManagerContainer.Instance.ResourceManager.LoadAudioClip(source);
            mAudioData[source] = sound;
        }
        return sound;
    }

    public void StopMusic()
    {
        if (null != mCurrentMusic)
        {
            // The fade-out runs on the detached object; clearing mCurrentMusic right away makes
            // the old object's CoFadeIn stop and frees the slot for the next track.
            StartCoroutine(CoFadeOut( mCurrentMusic));
            mCurrentMusic = null;
        }
    }

    public void PlayMusic(GameMusic musicid,float volumeRate = 1)
    {
        try
        {
            // The previous track is always faded out, even when the new id is None or fails to
            // load.
            StopMusic();
            if (GameMusic.None == musicid) return;
            // A new object is made on each call and tagged so ChangeMusicVolume and SetMusicTempo
            // can reach it.
            mCurrentMusic = new GameObject("MusicEffect");
            mCurrentMusic.transform.SetParent(this.transform);
            mCurrentMusic.tag = "MusicEffect";
            AudioSource audio = mCurrentMusic.AddComponent<AudioSource>();
            audio.loop = true;

            // Only bgm_title comes from Resources; the others are loaded from bundles by name, and
            // bgm_snd_summon uses the name "snd_summon".
            switch (musicid)
            {
                case GameMusic.bgm_title:
                    audio.clip = LoadAudio("Sounds/BGM/bgm_title",false);
                    break;
                case GameMusic.bgm_lobby:
                    audio.clip = LoadAudio("bgm_lobby");
                    break;
                case GameMusic.bgm_stage_cave:
                    audio.clip = LoadAudio("bgm_stage_cave");
                    break;
                case GameMusic.bgm_stage_forest:
                    audio.clip = LoadAudio("bgm_stage_forest");
                    break;
                case GameMusic.bgm_stage_jungle:
                    audio.clip = LoadAudio("bgm_stage_jungle");
                    break;
                case GameMusic.bgm_stage_swamp:
                    audio.clip = LoadAudio("bgm_stage_swamp");
                    break;
                case GameMusic.bgm_stage_canyon:
                    audio.clip = LoadAudio("bgm_stage_canyon");
                    break;
                    case GameMusic.amb_ui:
                    audio.clip = LoadAudio("amb_ui");
                    break;
                case GameMusic.amb_cave:
                    audio.clip = LoadAudio("amb_cave");
                    break;
                case GameMusic.amb_forest:
                    audio.clip = LoadAudio("amb_forest");
                    break;
                case GameMusic.amb_jungle:
                    audio.clip = LoadAudio("amb_jungle");
                    break;
                case GameMusic.amb_swamp:
                    audio.clip = LoadAudio("amb_swamp");
                    break;
                case GameMusic.battle_bgm:
                    audio.clip = LoadAudio("battle_bgm");
                    break;
                case GameMusic.bgm_snd_summon:
                    audio.clip = LoadAudio("snd_summon");
                    break;

            }
            // A missing clip is only logged; the object is still kept as current and played
            // silently.
            if (null == audio.clip)
            {
                Debug.LogError("Music id " + musicid + " is null");
            }
            last_musicid = musicid;

            // Starting at 0 lets CoFadeIn raise it; the target is musicVolume × 0.01 × volumeRate,
            // so 70 and 0.5 give 0.35.
            audio.volume = 0;
            audio.Play();
			float targetVolumn = GameOption.musicVolume * 0.01f * volumeRate;
            StartCoroutine(CoFadeIn(mCurrentMusic, targetVolumn));
        }
        catch (UnityException ue)
        {
            // Only UnityException is caught; other exceptions reach the caller.
            UnityEngine.Debug.LogException(ue);
        }	
    }

    /// <summary>
    /// SFX 재생.
    /// pitch = 0~1, add_volumn_ratio : -1 ~ 1
    /// </summary>
    public GameObject PlaySFX(GameSound soundid,float pitch = 1, float add_volume_ratio = 0,bool isAudioSelfDestory = true)
    {
        try
        {
            GameObject sound_effect = new GameObject("SoundEffect");
            sound_effect.transform.SetParent(this.transform);
            sound_effect.tag = "SoundEffect";
            AudioSource audio = sound_effect.AddComponent<AudioSource>();

            // Names without a path load from bundles and "Sounds/UI/..." paths from Resources;
            // snd_ui_registration loads "ef_registration".
            switch (soundid)
            {
                case GameSound.summon:
                    audio.clip = LoadAudio("summon");
                    break;
                case GameSound.snd_ui_battle:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_battle", false);
                    break;
                case GameSound.snd_ui_book:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_book", false);
                    break;
                case GameSound.snd_ui_btn:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_btn", false);
                    break;
                case GameSound.snd_ui_buy:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_buy", false);
                    break;
                case GameSound.snd_ui_cardscan:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_cardscan", false);
                    break;
                case GameSound.snd_ui_gacha:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_gacha",false);
                    break;
                case GameSound.snd_ui_getall:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_getall", false);
                    break;
                case GameSound.snd_ui_post:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_post", false);
                    break;
                case GameSound.snd_ui_selectcard:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_selectcard", false);
                    break;
                case GameSound.snd_ui_selet_battle:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_selet_battle", false);
                    break;
                case GameSound.snd_ui_selet_iventory:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_selet_iventory", false);
                    break;
                case GameSound.snd_ui_tap:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_tap", false);
                    break;
                case GameSound.snd_ui_roulette:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_roulette", false);
                    break;
                case GameSound.card_insert:
                    audio.clip = LoadAudio("card_insert", true);
                    break;
                case GameSound.battle_result:
                    audio.clip = LoadAudio("battle_result", true);
                    break;
                case GameSound.snd_ui_shop:
                    audio.clip = LoadAudio("Sounds/UI/snd_ui_shop", false);
                    break;
                case GameSound.bgm_victory:
                    audio.clip = LoadAudio("bgm_victory", true);
                    break;
                case GameSound.bgm_fail:
                    audio.clip = LoadAudio("bgm_fail", true);
                    break;
                case GameSound.snd_ui_registration:
                    audio.clip = LoadAudio("ef_registration", true);
                    break;
                default:
                    audio.clip = LoadAudio(new System.Text.StringBuilder("Sounds/").Append(soundid.ToString()).ToString(), false);
                    break;
            }
            // A failed load removes the new object and returns null, so callers must check the
            // result.
            if (null == audio.clip)
            {
                Debug.LogError("Sound id " + soundid + " is null");
                Destroy(sound_effect);
                return null;
            }
            // add_volume_ratio shifts the 0.01 scale; with soundVolume 80 and ratio -0.5 the
            // volume is 80 × 0.005 = 0.4.
            audio.volume = GameOption.soundVolume * (0.01f + add_volume_ratio * 0.01f);
            audio.pitch = pitch;
            audio.Play();


            // When false, the caller owns the returned object and must destroy it.
            if (isAudioSelfDestory)
                sound_effect.AddComponent<AudioSelfDestory>();

            return sound_effect;
        }
        catch (UnityException e)
        {
            UnityEngine.Debug.LogException(e);
        }
        return null;
    }

    /// <summary>
    /// 음원 재생.
    /// source = 리소스 안에 Sounds/"source명" 의 형태로 배치되어 있을 것.
    /// pitch = 0~1, add_volume_ratio : -1 ~ 1
    /// </summary>
    public void PlaySFX(string source, float pitch = 1, float add_volume_ratio = 0)
    {
        // Empty or whitespace sources do nothing; a null source throws NullReferenceException
        // before the try.
        if (source.Trim().Length == 0) return;
        try
        {
            GameObject sound_effect = new GameObject("SoundEffect");
            sound_effect.transform.SetParent(this.transform);
            sound_effect.tag = "SoundEffect";
            AudioSource audio = sound_effect.AddComponent<AudioSource>();
            // The default assetbundle argument sends this name through ResourceManager, not
            // Resources.
            audio.clip = LoadAudio(source);
            if (null == audio.clip)
            {
                Debug.LogError("source = \"" + source + "\" is null");
                Destroy(sound_effect);
                return;
            }

            audio.volume = GameOption.soundVolume * (0.01f + add_volume_ratio * 0.01f);
            audio.pitch = pitch;
            audio.Play();

            // Effects started this way always get AudioSelfDestory, and no object is returned to
            // the caller.
            sound_effect.AddComponent<AudioSelfDestory>();
        }
        catch (UnityException e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }
}
