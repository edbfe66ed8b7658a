/*
 * Provides the single object that owns the game's manager components and starts the app's
 * services. Instance finds or creates it on first access. Init runs only once: it sets up
 * tweening, the screen, options, language and sound, then adds the web, table, resource, image
 * target, time scale, push, notice and letterbox components to this object. On destroy it saves
 * the options, and on resume it requests the letterbox.
 */
using UnityEngine;
using JiniUtilities;
using GlobalDefines;

/// <summary>
/// 게임 매니저들에 대한 컨테이너
/// </summary>
public class GameManagerContainer : MonoBehaviour
{
    #region Fields
    private static GameManagerContainer _instance;

    [SerializeField]
    private bool init_at_awake = false;

    private bool isInitialized = false;
    #endregion
    

    public static GameManagerContainer Instance
    {
        get
        {
            // Unity's bool test on objects also treats a destroyed instance as missing, so any
            // access after destruction finds or builds a new one.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(GameManagerContainer)) as GameManagerContainer;
                if (!_instance)
                {
                    // Only a container created here is kept across scene loads. A container found
                    // in the scene is not marked to persist.
                    var container = new GameObject();
                    container.name = "_GameManagerContainer";
                    _instance = container.AddComponent(typeof(GameManagerContainer)) as GameManagerContainer;
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

    

    public WebAgent webAgent;

    private TableManager _tableManager;

    private ResourceManager _resourceManager;

    private ImgTargetDetector _imgTargetDetector;

    private TimeScaler _timeScaler;

    public bool isLoadingCompleted;

	public bool isPopupNotify;

    // Web request state: what to do when restarts run out, and the clock values each request sends.
    public System.Action eventDisconnected = () => Instance.SendRestartWebclient(false);
    public long validTime;
    public long localTimeMsec;
    public class TimeSig { public long Value; }
    public TimeSig MobileLocalTimeSig = new TimeSig();

    #region Properties

    public TableManager TableManager
    {
        get
        {
            return _tableManager;
        }
    }

    public ResourceManager ResourceManager
    {
        get
        {
            return _resourceManager;
        }
    }

    public ImgTargetDetector ImgTargetDetector
    {
        get
        {
            return _imgTargetDetector;
        }
    }

    public TimeScaler TimeScaler
    {
        get
        {
            return _timeScaler;
        }
    }
    #endregion

    #region 상속메서드 구현

    private void Awake()
    {
    }

    private void Start()
    {
    }
    #endregion

    public void Init()
    {
        if (!isInitialized)
        {
            isInitialized = true;

            // Reserves room for 1024 simultaneous tweens.
            LeanTween.init(1024);
            // Integer division sets the height to three fifths of the width, in full screen. A
            // width of 1920 gives 1920 / 5 * 3 = 1152.
            Screen.SetResolution(Screen.width, Screen.width / 5 * 3, true);

            if (!GameUtils.HasUniqueID())
            {
                GameUtils.GetUniqueID(true);
            }
            // 먼저 옵션부터 설정해줘야 한다
            GameOption.Init();
            // Reads the language that GameOption.Init has just loaded, which is why the options
            // must load first.
            Localization.language = GameOption.gameLanguage;

            GameSoundManager.Instance.Init();
            NativeSingleton<PrefabLoader>.Instance.Init();


            // The managers are added as components, so they live and are destroyed together with
            // this object.
            webAgent = this.gameObject.AddComponent<WebAgent>();

            _tableManager = gameObject.AddComponent<TableManager>();
            _resourceManager = gameObject.AddComponent<ResourceManager>();
            _imgTargetDetector = gameObject.AddComponent<ImgTargetDetector>();
            _timeScaler = gameObject.AddComponent<TimeScaler>();

            GenericSingleton<GamePlayer>.Instance.InitGooglePlay();

            this.gameObject.AddComponent<OneSignalController>();

            this.gameObject.AddComponent<GameNoticeManager>();

            this.gameObject.AddComponent<GameLetterboxManager>();

        }
    }

    private void OnDestroy()
    {
        // Clearing the static lets the next Instance access find or create a fresh container.
        _instance = null;

        GameOption.Save();
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        // A pauseStatus of false means the app has resumed. Before a login there is no user to ask
        // for; the letterbox request's result and error callbacks do nothing here.
        if (pauseStatus == false && GenericSingleton<GamePlayer>.Instance.IsValidUser)
        {
            MonoSingleton<WebAgent>.Instance.GetLetterbox(GenericSingleton<GamePlayer>.Instance.SID, (result) => {

                return;

            }, (error) => {

                return;

            }, null);
        }
        else
        {

        }
    }

    /// <summary>
    /// Restarts after a failed request: an expired session and a lost connection each go back to loading.
    /// </summary>
    public void SendRestartWebclient(bool expire)
    {
        if (expire) webAgent.SendSessionOut(); else webAgent.SendNetworkDisconnect();
    }

    /// <summary>
    /// Checks for an instance without the lookup or creation that Instance performs.
    /// </summary>
    public static bool IsThisClassExist()
    {
        return _instance != null ? true : false;
    }
}
