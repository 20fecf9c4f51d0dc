using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Clase padre de GameFlow.
/// La gestión del flujo del juego.
///  -Gestiona cambios entre scenes
///  -Provee control general del JUEGO
///  -Maneja el Perfil del  Jugador
///  -Hace trazas, puede mostrar popups
/// 
/// GameFlow NO Gestiona:
///  -Tamaño de Canvas
///  -Transiciones (Secundaria a Menu, etc)
///  -Botones
///  -Detalles dentro de las escenas
/// </summary>

/// <summary>
/// Flujo principal del juego, se encarga de iniciarlo, guardar datos, ejecutar Getdown
/// </summary>
public abstract partial class GameFlow_Template : MonoBehaviour
{
    /// <summary>
    /// Static, so it can be read without an instance; it is set to true only by
    /// GenerateTestingInstance, just before the subclass hook runs.
    /// </summary>
    public static bool isThisInstanceTest = false;
    /// <summary>
    /// Runs as the last step of GenerateTestingInstance, after the testing profile, the
    /// GameBehaviour and localization are in place, so the subclass can finish preparing that
    /// instance.
    /// </summary>
    protected abstract void ThisInstanceIsTest();

    // Singleton del GameFlow
    #region Singleton
    private static GameFlow _instance = null;
    /// <summary>
    /// Set to true when the live instance is destroyed and never cleared in this class. From then
    /// on both accessors return null instead of searching the scene or building a new testing
    /// object while other scripts shut down.
    /// </summary>
    private static bool ApplicationIsQuitting = false;
    /// <summary>
    /// Resolves lazily: it uses the cached instance, then any GameFlow found in the loaded scenes,
    /// and only then builds a testing instance. A scene played without the splash still gets a
    /// working object this way. The setter replaces the cache without any check.
    /// </summary>
    public static GameFlow instance
    {
        get
        {
            if (ApplicationIsQuitting) return null;

            if (_instance == null) { _instance = FindObjectOfType<GameFlow>(); }
            if (_instance == null) { GenerateTestingInstance(); }

            return _instance;
        }
        set { _instance = value; }
    }
    /// <summary>
    /// Short alias with the same lookup order as instance, including the null result once the
    /// application is quitting.
    /// </summary>
    public static GameFlow i
    {
        get
        {
            if (ApplicationIsQuitting) return null;

            if (_instance == null) { _instance = FindObjectOfType<GameFlow>(); }
            if (_instance == null) { GenerateTestingInstance(); }

            return _instance;
        }
        set { _instance = value; }
    }
    /// <summary>
    /// The first GameFlow to call this claims the slot, and any later one destroys its own
    /// GameObject. Unity defers that destruction to the end of the frame, so the rest of the
    /// duplicate's Awake still runs. That is why Awake checks instance != this before it subscribes
    /// to events or starts loading.
    /// </summary>
    void ResolveSingleton()
    {
        if (!instance) instance = this as GameFlow;
        else if (instance != this) DestroyObject(gameObject);

        DontDestroyOnLoad(gameObject);
    }
    #endregion
    /// <summary>
    /// Every GB_ property and shortcut reads this field, so it must be assigned before any of them
    /// is used. Awake assigns it from the inspector asset, and GenerateTestingInstance assigns it
    /// from an asset created in code.
    /// </summary>
    private GameBehaviour gameBehaviour;

    #region Editor Public References

    /// <summary>
    /// These inspector references are typed as ScriptableObject and TextAsset and are cast to their
    /// concrete settings types in Awake and InitializeLocalization. A wrong asset assigned here
    /// fails at that cast.
    /// </summary>
    [Header("Configuración de Referencias")]
    [SerializeField] private ScriptableObject GameBehaviourSettings;
    [SerializeField] private ScriptableObject LocalizationConfigs;
    [SerializeField] private TextAsset LocalizationCSV;
    [SerializeField] private TextAsset LocalizationCSV_Child;
    [SerializeField] private ScriptableObject ToastSettings;
    [SerializeField] private ScriptableObject PopUpSettings;
    // Debug - Ideal es extraerlo de un prefab
    [SerializeField] private PopUp PopUpI;

    #endregion
    #region Referencias

    /// <summary>
    /// A snapshot of the profile's GDPR answer, taken in initi right after the profile loads and
    /// before any consent popup can change Profile.GDPRAnswer.
    /// </summary>
    protected static GDPRAnswerEnum GDPRAnswer_BeforePopUp;

    [Header("Debug Profile")]
    [SerializeField] public Profile Profile;
    [Header("Debug CurrentSession")]
    public LevelSession CurrentSession;
    #endregion
    #region General

    /// <summary>
    /// A GameObject created at runtime has no inspector references, so the profile and
    /// GameBehaviour are built in code here. The profile uses ID -1, is not saveable, is set to
    /// English at full volume, and has a prefilled level history. Localization is initialized once
    /// the profile exists, so the new-profile branch of InitializeLocalization is skipped because
    /// NewProfile is false.
    /// </summary>
    private static void GenerateTestingInstance()
    {
        _instance = new GameObject("_TESTING_GAMEFLOW").AddComponent<GameFlow>();
        _instance.Profile = new Profile(-1);
        _instance.Profile.ProfileName = "TESTING PROFILE";
        _instance.Profile.NewProfile = false;
        _instance.Profile.LevelHistory = GenerateDefaultLevelProfile_ForTesting();
        _instance.Profile.Saveable = false;
        _instance.Profile.Settings = new PlayerConfig();
        _instance.Profile.Settings.ChosenLanguage = SystemLanguage.English;
        _instance.Profile.Settings.MasterMusicVolume = 1;
        _instance.Profile.Settings.MasterSoundVolume = 1;

        _instance.gameBehaviour = ScriptableObject.CreateInstance<GameBehaviour>();
        _instance.gameBehaviour.LevelWonThreshold = 0.5f;
        _instance.gameBehaviour.LoseGameBehaviour = LoseGameBehaviourEnum.RestartLevel;
        _instance.gameBehaviour.MergeWhenLoseBehaviour = MergeWhenLoseGameBehaviourEnum.DiscardSessionBenefits;

        isThisInstanceTest = true;

        _instance.InitializeLocalization();

        _instance.ThisInstanceIsTest();
    }
    /// <summary>
    /// Builds a history of eleven beaten entries. Each of levels 1 to 10 is given a three-minute
    /// slot that ends before now: with MaxLvls 10, level 1 starts 30 minutes ago and finishes at
    /// 29, and level 10 starts 3 minutes ago and finishes at 2. Because the list runs from oldest
    /// to newest, level 10 is the most recent real entry. A final entry reuses the parameters of
    /// level 7.
    /// </summary>
    private static List<LevelProfile> GenerateDefaultLevelProfile_ForTesting()
    {
        List<LevelProfile> ret = new List<LevelProfile>();
        int MaxLvls = 10;

        for (int i = 1; i <= MaxLvls; i++)
        {
            LevelProfile tmp = new LevelProfile();
            tmp.Beated = 1f;
            tmp.LevelAborted = false;
            tmp.LevelFinished = DateTime.Now - TimeSpan.FromMinutes((MaxLvls * 3) - ((i - 1) * 3) - 1);
            tmp.LevelStarted = DateTime.Now - TimeSpan.FromMinutes((MaxLvls * 3) - ((i - 1) * 3));
            tmp.Parameters = DBReader.GetLevelParameters(i);
            ret.Add(tmp);
        }
        // ultimo nivel aleatorio
        LevelProfile tmp2 = new LevelProfile();
        tmp2.Beated = 1f;
        tmp2.LevelAborted = false;
        tmp2.LevelFinished = DateTime.Now - TimeSpan.FromMinutes((MaxLvls * 3) - (MaxLvls * 3) - 1);
        tmp2.LevelStarted = DateTime.Now - TimeSpan.FromMinutes((MaxLvls * 3) - (MaxLvls * 3));
        tmp2.Parameters = DBReader.GetLevelParameters(7);
        ret.Add(tmp2);

        return ret;
    }
    /// <summary>
    /// Compares with _instance directly rather than through the instance getter, so this check
    /// cannot trigger a scene search or create a testing object during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this) ApplicationIsQuitting = true; // Un duplicado destruido por ResolveSingleton no es el cierre de la app
    }
    #endregion
    #region Métodos Públicos Rápidos
    /// <summary>
    /// Every Is…Scene check below compares the active scene's name with a name the subclass
    /// supplies. Scenes loaded additively, such as the loading scene from Awake, are not seen
    /// unless they become active.
    /// </summary>
    public Scene CurrentScene
    {
        get { return SceneManager.GetActiveScene(); }
    }
    public bool IsSplashScene
    {
        get { return CurrentScene.name == splashSceneName; }
    }
    public bool IsMenuScene
    {
        get { return CurrentScene.name == menuSceneName; }
    }
    public bool IsIAPMarketScene
    {
        get { return CurrentScene.name == IAPMarketScene; }
    }
    public bool IsLoadingScene
    {
        get { return CurrentScene.name == loadingSceneName; }
    }
    public bool IsLevelsMenu
    {
        get { return CurrentScene.name == levelsMenuSceneName; }

    }
    public bool isGameScene
    {
        get { return IsGameScene(CurrentScene.name); }
    }
    /// <summary>
    /// Matches the shared game scene by name, or the scene named in the parameters of a session
    /// that is in progress. For example, with gameSceneName "Game" and a running session whose
    /// level lives in "Level12", both "Game" and "Level12" count as game scenes. For a new session
    /// only "Game" does.
    /// </summary>
    public bool IsGameScene(string sceneName)
    {
        bool isGame = sceneName == gameSceneName;

        if (!isGame && CurrentSession != null && !CurrentSession.NewSession)
        {
            isGame = CurrentSession.Parameters.SceneName == sceneName;
        }

        return isGame;
    }
    protected bool isOtherScene
    {
        get { return IsOtherScene(CurrentScene.name); }
    }
    /// <summary>
    /// Only the splash, menu, shared game and levels menu scenes are excluded. The loading scene,
    /// the IAP market scene and per-level scenes named in a session all count as other.
    /// </summary>
    public bool IsOtherScene(string sceneName)
    {
        return (sceneName != splashSceneName && sceneName != menuSceneName && sceneName != gameSceneName && sceneName != levelsMenuSceneName);
    }
    #endregion
    #region Has GameBehaviour Data

    /// <summary>
    /// Read-only pass-throughs to the GameBehaviour asset. They take no snapshot, so changing the
    /// asset at runtime shows up on the next read.
    /// </summary>
    public FixProfileSessionDiscrepancy GB_FixProfileSessionDiscrepancy
    {
        get { return gameBehaviour.FixDiscrepancy; }
    }
    public float GB_LevelWonThreshold
    {
        get { return gameBehaviour.LevelWonThreshold; }
    }
    public bool GB_BackButtonTakesToMenu
    {
        get { return gameBehaviour.BackButtonTakesToMenu; }
    }
    public WinGameBehaviourEnum GB_WinGameBehaviour
    {
        get { return gameBehaviour.WinGameBehaviour; }
    }
    public WinGameBehaviourMenuLevelsEnum GB_WinGameBehaviourMenuLevels
    {
        get { return gameBehaviour.WinGameBehaviourMenuLevels; }
    }
    public LoseGameBehaviourEnum GB_LoseGameBehaviour
    {
        get { return gameBehaviour.LoseGameBehaviour; }
    }
    public MergeWhenLoseGameBehaviourEnum GB_MergeWhenLoseBehaviour
    {
        get { return gameBehaviour.MergeWhenLoseBehaviour; }
    }
    public NextLevelBehaviourEnum GB_NextLevelBehaviour
    {
        get { return gameBehaviour.NextLevelBehaviour; }
    }
    public UnlockLevelModeEnum GB_UnlockLevelMode
    {
        get { return gameBehaviour.UnlockLevelMode; }
    }
    public UnlockTileModeEnum GB_UnlockTileMode
    {
        get { return gameBehaviour.UnlockTileMode; }
    }
    public int GB_xStars
    {
        get { return gameBehaviour.xStars; }
    }
    public bool GB_UseLevelSelector
    {
        get { return gameBehaviour.UseLevelSelector; }
    }
    public bool GB_UseLevelSelector_Debug
    {
        get { return gameBehaviour.UseLevelSelector_Debug; }
    }
    public bool GB_UseMenuLevels_Debug
    {
        get { return gameBehaviour.UseMenuLevels_Debug; }
    }
    public bool GB_UseLevelsMenu
    {
        get { return gameBehaviour.UseMenuLevels; }
    }
    public bool GB_SaveAbortedLevelsOnHistory
    {
        get { return gameBehaviour.SaveAbortedLevelsOnHistory; }
    }
    public bool GB_SessionPersists
    {
        get { return gameBehaviour.SessionPersists; }
    }
    public bool GB_BackFromGameDiscardsSession
    {
        get { return gameBehaviour.BackFromGameDiscardsSession; }
    }
    public bool GB_AutoLevelFinished
    {
        get { return gameBehaviour.AutoLevelFinished; }
    }
    public bool GB_UseMapQuests
    {
        get { return gameBehaviour.UseMapQuests; }
    }
    public bool GB_PlayButtonTakesToGame
    {
        get { return gameBehaviour.PlayButtonTakesToGame; }
    }
    public ButtonToMapEnum GB_ButtonToMap
    {
        get { return gameBehaviour.ButtonToMap; }
    }
    public string GB_Game_VersionCode
    {
        get { return gameBehaviour.Game_VersionCode; }
    }
    public EndGameBehaviourEnum GB_EndGame_Behaviour
    {
        get { return gameBehaviour.EndGame_Behaviour; }
    }
    public EndGameBehaviourSceneLoadEnum GB_EndGame_SceneToLoad
    {
        get { return gameBehaviour.EndGame_SceneToLoad; }
    }
    public bool GB_EndGame_RemoveMapButton
    {
        get { return gameBehaviour.EndGame_RemoveMapButton; }
    }
    #endregion
    #region Eventos de GameFlow
    /// <summary>
    /// Se llama cuando se entra a una sesión de juego
    /// </summary>
    public event GenericHandler OnStartSession;
    /// <summary>
    /// Se llama antes de que termine o se mezcle la sesión actual
    /// </summary>
    public event GenericHandler OnBeforeSessionFinish;
    /// <summary>
    /// Se llama despues de que la sesión actual se mezcla o termina
    /// </summary>
    public event GenericHandler OnAfterSessionFinish;
    /// <summary>
    /// Se llama cuando una scene llama al método "Awake" en el método de MenuLevels_TemplateManager.
    /// </summary>
    public event GenericHandler OnMenuLevelsSceneLoaded;
    /// <summary>
    /// Se llama cuando una scene llama al método "Awake" en el método de MenuManager
    /// </summary>
    public event GenericHandler OnMenuSceneLoaded;
    /// <summary>
    /// Se llama cuando el usuario apreta el boton de retroceso de Android
    /// </summary>
    public event Action<bool> OnAndroidBackButtonPress;

    /// <summary>
    /// Each Fire method checks for subscribers before invoking, so raising an event with no
    /// handlers does nothing.
    /// </summary>
    public void FireOnMenuLevelsSceneLoaded()
    {
        if (OnMenuLevelsSceneLoaded != null)
            OnMenuLevelsSceneLoaded();
    }
    public void FireOnMenuSceneLoaded()
    {
        if (OnMenuSceneLoaded != null)
            OnMenuSceneLoaded();
    }
    public void FireOnStartSession()
    {
        if (OnStartSession != null)
            OnStartSession();
    }
    #endregion

    /// <summary>
    /// FirstInit runs in initi only when the loaded profile is new, and always before Initialize.
    /// Initialize receives ChildFinished, and the splash does not move on until the subclass calls
    /// it. AdaptGame is called once for each version step in CheckVersion.
    /// </summary>
    protected abstract void FirstInit();
    protected abstract void Initialize(Action ReadyToChangeToMenu);
    protected abstract void AdaptGame(int version);
    /// <summary>
    /// VersionCode dado desde GameBehaviour.
    /// </summary>
    public int VersionCode
    {
        // A value of -1 turns off the version migration in LoadPluginsDuringAnimation. Any other
        // value that differs from Profile.VersionCode runs CheckVersion.
        get { return gameBehaviour.VersionCode; }
    }

    #region GameBehaviour Parameters Shortcuts
    /// <summary>
    /// These private shortcuts are read only during boot: the language choice in
    /// InitializeLocalization and the extra splash delay in LoadPluginsDuringAnimation.
    /// </summary>
    private bool systemAutoDetect
    {
        get { return gameBehaviour.systemAutoDetect; }
    }
    private SystemLanguage defaultLanguage
    {
        get { return gameBehaviour.defaultLanguage; }
    }
    private float WaitAfterAnimation
    {
        get { return gameBehaviour.WaitAfterAnimation; }
    }
    /// <summary>
    /// Scene names are supplied by the subclass. The Is…Scene properties and the scene changes in
    /// BackToMenu and BackToLevelsMenu depend on them.
    /// </summary>
    public abstract string splashSceneName { get; }
    public abstract string menuSceneName { get; }
    public abstract string loadingSceneName { get; }
    public abstract string levelsMenuSceneName { get; }
    public abstract string IAPMarketScene { get; }
    public abstract string gameSceneName { get; }
    /// <summary>
    /// Each property gives the loading mode for one kind of scene transition and is passed along
    /// with the target scene name when a scene change is requested.
    /// </summary>
    public LoadingMode SplashToMenu_LoadingScreen
    {
        get { return gameBehaviour.SplashToMenu_LoadingScreen; }
    }
    public LoadingMode MenuToGame_LoadingScreen
    {
        get { return gameBehaviour.MenuToGame_LoadingScreen; }
    }
    public LoadingMode GameToMenu_LoadingScreen
    {
        get { return gameBehaviour.GameToMenu_LoadingScreen; }
    }
    public LoadingMode SplashToGame_LoadingScreen
    {
        get { return gameBehaviour.SplashToGame_LoadingScreen; }
    }
    public LoadingMode GameToGame_LoadingScreen
    {
        get { return gameBehaviour.GameToGame_LoadingScreen; }
    }
    public LoadingMode MenuToMenuLevels_LoadingScreen
    {
        get { return gameBehaviour.MenuToMenuLevels_LoadingScreen; }
    }
    public LoadingMode MenuLevelsToMenu_LoadingScreen
    {
        get { return gameBehaviour.MenuLevelsToMenu_LoadingScreen; }
    }
    /// <summary>
    /// NewProfilePanel decides whether the new-profile panel appears on the first menu entry.
    /// ForceNewProfile and ForceNewSession make LoadProfile and LoadSession skip loading from disk.
    /// </summary>
    public bool NewProfilePanel
    {
        get { return gameBehaviour.NewProfilePanel; }
    }
    public bool ForceNewProfile
    {
        get { return gameBehaviour.ForceNewProfile; }
    }
    public bool ForceNewSession
    {
        get { return gameBehaviour.ForceNewSession; }
    }
    #endregion

    #region Unity Events
    /// <summary>
    /// The order matters here. The singleton is settled first, then the settings asset is assigned
    /// so the shortcuts work, the loading scene is added, and Toast and PopUp are initialized
    /// before the early returns, so a run that starts outside the splash still has them. Only the
    /// surviving instance in the splash scene, with a Canvas_Template present, goes on to subscribe
    /// to scene changes, start the Facebook SDK and begin initi.
    /// </summary>
    protected virtual void Awake()
    {
        Debug.unityLogger.filterLogType = LogType.Warning;
        // Asignar configuración
        ResolveSingleton();
        gameBehaviour = (GameBehaviour)GameBehaviourSettings;
        SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
        Trace.Log("GF: Awake...");
        Toast.Initialize((ToastSettings)ToastSettings);
        PopUp_Template.Initialize((PopUpSettings)PopUpSettings, PopUpI);
        Trace.Log("GF: Awake2");
        if (!IsSplashScene) // Debug
        {
            Trace.Log("GF: No estamos en la SPLASH SCREEN. ¿Estamos en Testing? Abortando Awake de GF...");
            return;
        }
        if (Singleton<Canvas_Template>.i == null)
        {
            Trace.Log("GF: No se encuentra Canvas_Template\n¿GameFlow empezó desde Start?. Abortando...");
            return;
        }
        if (instance != this) return; // Duplicado: ResolveSingleton lo destruye, no inicia nada

        SceneManager.activeSceneChanged += SceneChanged;

        // Inicializar Facebook SDK
        if (FB.IsInitialized) FB.ActivateApp();
        else FB.Init(delegate() { FB.ActivateApp(); });

        // A throwaway Profile is used only to test whether a profile file exists. If none exists
        // (a fresh install), boot waits for remote config so that LoadProfile's read of
        // RemoteConfigManager.INITIAL_COINS can use updated values.
        if (!new Profile(0).CheckIfFileExists())
        {
            RemoteConfigManager_Template.OnUpdated += initi;
            initialized = false;

            // Whichever comes first, the remote config update or this five-second timer, runs
            // initi. The initialized flag turns the later arrival into a no-op.
            StartCoroutine(_waitfor(5, initiTimeout));
        }
        else
        {
            initi();
        }
    }

    /// <summary>
    /// Always unsubscribes. It only logs the timeout and runs initi when the remote config update
    /// has not already started initialization.
    /// </summary>
    void initiTimeout()
    {
        RemoteConfigManager_Template.OnUpdated -= initi;

        if (!initialized)
        {
            Trace.LogWarning("RemoteConfig Timed Out");
            initi();
        }
    }


    /// <summary>
    /// Uses WaitForSeconds, which counts scaled game time, so a Time.timeScale of 0 holds back the
    /// action indefinitely.
    /// </summary>
    IEnumerator _waitfor(float time, Action act)
    {
        yield return new WaitForSeconds(time);

        if (act != null)
            act();
    }

    /// <summary>
    /// Guards initi against running twice, since both the remote config event and the timeout can
    /// call it.
    /// </summary>
    bool initialized = false;
    /// <summary>
    /// The session is loaded before the profile, and localization needs Profile.NewProfile, so it
    /// comes after LoadProfile. CheckDiscrepancy needs both objects. The two completion flags are
    /// reset before the animation and Initialize start, so that their callbacks, which may run at
    /// once, are not overwritten afterwards.
    /// </summary>
    private void initi()
    {
        if (initialized)
            return;

        initialized = true;

        RemoteConfigManager_Template.OnUpdated -= initi;

        LoadSession();
        LoadProfile();

        GDPRAnswer_BeforePopUp = Profile.GDPRAnswer;

        // Inicializar Localizacion
        InitializeLocalization();

        // Verificar si hay discrepancia de niveles entre Perfil y Sesión
        CheckDiscrepancy();

        SoundSystem.i.InitializeVolumes(Profile.Settings.MasterSoundVolume, Profile.Settings.MasterMusicVolume);

        AdManager_Template.i.Initialize();
        animationFinished = false;
        childFinished = false;
        Singleton<Canvas_Template>.i.StartSplashAnimation(AnimationFinished);
        LoadPluginsCorou = StartCoroutine(LoadPluginsDuringAnimation());
        Trace.Log("GF: Initialize...");

        if (Profile.NewProfile)
            FirstInit();

        ResolutionChecker.InitializeResChecker();

        Initialize(ChildFinished);
    }
    /// <summary>
    /// Holds the boot coroutine so that killCoor can stop it before FinishSplash is hooked to the
    /// canvas.
    /// </summary>
    private Coroutine LoadPluginsCorou = null;
    /// <summary>
    /// Can run before a profile exists (from GenerateTestingInstance), in which case only the
    /// tables are loaded and initi calls it again later. For a new profile, the system language is
    /// used when auto-detect is on and that language is present, and the default language
    /// otherwise. The choice is saved to the profile. An existing profile keeps its stored
    /// language.
    /// </summary>
    public void InitializeLocalization()
    {
        Localization.Initialize(
            (LocalizationPrefs)LocalizationConfigs,
            LocalizationCSV,
            LocalizationCSV_Child);

        if (Profile == null) return; // No lo inicializa aún, luego se llama de nuevo.

        if (Profile.NewProfile)
        {
            // Idioma
            bool useDefaultLanguage = true;

            if (systemAutoDetect)
                if (Localization.IsLanguagePresent(Application.systemLanguage))
                {
                    useDefaultLanguage = false;
                    Profile.Settings.ChosenLanguage = Application.systemLanguage;
                    Profile.Save();
                    Localization.ChangeLanguage(Application.systemLanguage);
                }
            if (useDefaultLanguage)
            {
                Profile.Settings.ChosenLanguage = defaultLanguage;
                Profile.Save();
                Localization.ChangeLanguage(defaultLanguage);
            }
        }
        else
        {
            Localization.ChangeLanguage(Profile.Settings.ChosenLanguage);
        }
    }
    /// <summary>
    /// Both events are one-shot: each is raised once from its callback and then cleared. A handler
    /// added after the matching callback has already run is never invoked.
    /// </summary>
    protected event GenericHandler OnSplashAnimationFinish;
    protected event GenericHandler OnChildInitFinish;
    void AnimationFinished()
    {
        animationFinished = true;

        if (OnSplashAnimationFinish != null)
        {
            OnSplashAnimationFinish();
            OnSplashAnimationFinish = null;
        }
    }
    void ChildFinished()
    {
        childFinished = true;

        if (OnChildInitFinish != null)
        {
            OnChildInitFinish();
            OnChildInitFinish = null;
        }
    }
    /// <summary>
    /// Set by AnimationFinished and ChildFinished and polled each frame by
    /// LoadPluginsDuringAnimation.
    /// </summary>
    bool animationFinished = false;
    bool childFinished = false;
    /// <summary>
    /// Built up from Time.deltaTime, so the wait follows scaled frame time. For example, a
    /// WaitAfterAnimation of 1.5 at 60 frames per second lasts about 90 frames.
    /// </summary>
    float waittime = 0f;
    /// <summary>
    /// Polls once per frame until all six conditions hold. While the profile's GDPR answer is still
    /// NoAnswerEver, boot stays here. After the optional delay it raises the notifications setup,
    /// migrates the profile when versions differ, and saves a profile that has never been saved.
    /// Only then can the canvas's change to the menu reach FinishSplash.
    /// </summary>
    IEnumerator LoadPluginsDuringAnimation()
    {
        // Esperar a que el item termine de animar y, además ponerme solo hasta que se carguen los plugins

        waittime = 0f;
        Trace.Log("GF: Esperando Plugins...");
        while (!animationFinished || !childFinished || !Toast.initializated || !PopUp_Template.initializated || !Localization.Initilized || i.Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswerEver)
            yield return null;

        if (WaitAfterAnimation > 0)
        {
            Trace.Log("GF: Esperando " + WaitAfterAnimation + " segundos tras animación de Splash");
            while (waittime < WaitAfterAnimation)
            {
                yield return null;
                waittime += Time.deltaTime;
            }
        }
        else
        {
            yield return null;
        }

        FireOnInitializeNotifications();

        if (VersionCode != Profile.VersionCode && VersionCode != -1)
        {
            CheckVersion();
        }
        if (!Profile.FirstSave)
        {
            Profile.Save();
        }

        Singleton<Canvas_Template>.i.ChangeToMenu += FinishSplash;
    }
    /// <summary>
    /// Stopping the coroutine before it ends means FinishSplash is never subscribed to the canvas's
    /// ChangeToMenu.
    /// </summary>
    public void killCoor()
    {
        if (LoadPluginsCorou != null)
        {
            StopCoroutine(LoadPluginsCorou);
            LoadPluginsCorou = null;
        }
    }

    /// <summary>
    /// A one-shot action, run on the next change of active scene and then cleared.
    /// </summary>
    private Action unicoCallback;
    /// <summary>
    /// Subscribed in Awake only by the instance that boots from the splash. Neither scene argument
    /// is used.
    /// </summary>
    void SceneChanged(Scene newScene, Scene oldScene)
    {
        if (unicoCallback != null)
            unicoCallback();

        unicoCallback = null;
    }

    /// <summary>
    /// Unloads current mode and Loads the scene specified by 1) Name
    /// </summary>
    void ChangeSceneWithLoadingScreen(string SceneName, Action callback = null)
    {
        // Both overloads hand the target to LoadingScreenManager_Template together with the
        // loading scene name, so the change always goes through the loading scene.
        LoadingScreenManager_Template.LoadScene(loadingSceneName, SceneName, callback);
    }
    /// <summary>
    /// Unloads current mode and Loads the scene specified by 1) Build Index
    /// </summary>
    void ChangeSceneWithLoadingScreen(int SceneIndex, Action callback = null)
    {
        LoadingScreenManager_Template.LoadScene(loadingSceneName, SceneIndex, callback);
    }

    /// <summary>
    /// Raised after the profile has been saved: in ModifyProfile, on the first menu entry of a new
    /// profile, and in SessionDiscard (when storing) and SessionDispose.
    /// </summary>
    public event ProfileChangedHandler OnProfileChanged;
    /// <summary>
    /// A default profile is built first, with the game's VersionCode and the starting currency. The
    /// Money value from remote config must be set before the dictionary is read so that it is
    /// included. Unless ForceNewProfile is set, the result of Load replaces this profile. A profile
    /// that comes out new gets a fresh set of quests.
    /// </summary>
    void LoadProfile()
    {
        Profile = new Profile(VersionCode);
        CurrencyManager_Template.i.ChangeInitialDictionary("Money", RemoteConfigManager.INITIAL_COINS);
        Profile.Currency = new SerializedCurrencyDictionary(CurrencyManager_Template.i.GetInitalCurrency_Dictionary());
        if (!ForceNewProfile)
        {
            Profile = Profile.Load();
        }
        else
        {
            Profile.UpdateBD = true;
        }
        if (Profile.NewProfile)
        {
            Profile.Quests.GenerateNewQuests();
        }
    }
    /// <summary>
    /// Wraps the given profile in a new Profile, saves it and notifies listeners. The caller's
    /// object is not the one stored.
    /// </summary>
    public void ModifyProfile(Profile modifiedProfile)
    {
        Profile = new Profile(modifiedProfile);
        Profile.Save();

        if (OnProfileChanged != null) OnProfileChanged(Profile);
    }
    /// <summary>
    /// The session is created with GB_SessionPersists and then replaced by the loaded one unless
    /// ForceNewSession is set. A session that has never been saved is written immediately.
    /// </summary>
    public void LoadSession()
    {
        CurrentSession = new LevelSession(GB_SessionPersists);
        if (!ForceNewSession)
        {
            CurrentSession = CurrentSession.Load();
        }

        if (!CurrentSession.FirstSave)
        {
            CurrentSession.Save();
        }
    }
    /// <summary>
    /// The NEW flag is cleared and saved on the first menu entry. The panel waits one frame, via
    /// _showNewProfile, so the menu scene's objects can finish starting before
    /// MenuController_Template.i is read.
    /// </summary>
    void CheckIfNewProfile()
    {
        if (Profile.NewProfile)
        {
            // Si entramos a MENU y es nuevo profile, entonces ya pasó por la ventana splash. Se puede quitar 'NEW' del perfil y guardar de una vez.
            Trace.Log("GF: Se encontró un nuevo Profile al entrar al Menú...");
            Profile.NewProfile = false;
            Profile.Save();

            if (OnProfileChanged != null) OnProfileChanged(Profile);

            if (NewProfilePanel)
                StartCoroutine(_showNewProfile());
        }
    }
    IEnumerator _showNewProfile()
    {
        yield return null;

        if (MenuController_Template.i != null)
            MenuController_Template.i.ShowNewProfile(Profile);
    }
    /// <summary>
    /// Only a session that has finished and is not new is disposed here. A session still in
    /// progress is left for the player to resume.
    /// </summary>
    void CheckForDisposseSession_InMenu()
    {
        // Si entramos a menú y la sesión anterior finalizó, realizar Dispose de su Sesión.
        if (CurrentSession.FinishedSession)
        {
            if (!CurrentSession.NewSession)
            {
                Trace.Log("GF: Se encontró una sesión caducada al entrar al menú, lanzando Session Dispose...");
                StartCoroutine(_disposeSession(i.Profile.NewProfile)); // Ultimo parametro si es una instalación fresca, no mostrar UI.
            }
        }
    }
    /// <summary>
    /// The one-frame delay lets the menu finish loading before SessionDispose looks for
    /// MenuController_Template to show results.
    /// </summary>
    IEnumerator _disposeSession(bool noUI = false)
    {
        yield return null;
        SessionDispose(noUI, true, null);
    }

    /// <summary>
    /// Each step runs AdaptGame for the target version and then records it on the profile. For
    /// example, a profile at version 3 with a game at version 5 runs AdaptGame(4) and then
    /// AdaptGame(5). A profile newer than the game runs no step. Both objects are saved at the end.
    /// </summary>
    void CheckVersion()
    {
        Profile.UpdateBD = true; // Se actualiza la BD global de todas formas si hay discordancia.
        Trace.Log("GF: Se encontró discordancia de versiones");

        for (int i = Profile.VersionCode + 1; i <= VersionCode; i++)
        {
            Trace.Log("GF: Adaptando Perfil: " + (i - 1) + " -> " + i);
            AdaptGame(i);
            Profile.VersionCode = i;
        }

        if (Profile != null)
            Profile.Save();
        if (CurrentSession != null)
            CurrentSession.Save();
    }
    /// <summary>
    /// CheckIfNewProfile runs before the session check, so Profile.NewProfile is already false when
    /// CheckForDisposseSession_InMenu reads it.
    /// </summary>
    public void MenuLoaded()
    {
        CheckIfNewProfile();
        CheckForDisposseSession_InMenu();
        FireOnMenuSceneLoaded();
    }
    /// <summary>
    /// A null session becomes a fresh one. A session in progress but not finished is also replaced
    /// by a fresh one, without being stored. Only a finished session that is not new is handled
    /// between the before and after events: it is disposed with no UI and outside the menu, or
    /// discarded when discardOldSession is true.
    /// </summary>
    public void FinishSession(bool discardOldSession = false, Vector3? WinButton_Reference_Position = null)
    {
        if (CurrentSession == null)
            CurrentSession = new LevelSession(i.GB_SessionPersists);
        if (!CurrentSession.NewSession)
            if (!CurrentSession.FinishedSession)
                CurrentSession = new LevelSession(i.GB_SessionPersists);
        CurrentSession.LevelFinished = DateTime.Now;

        if (!CurrentSession.NewSession && CurrentSession.FinishedSession)
        {
            // Advertencias
            if (OnBeforeSessionFinish != null)
                OnBeforeSessionFinish();

            if (!discardOldSession)
                SessionDispose(true, false, WinButton_Reference_Position);
            else
                SessionDiscard();

            // Advertencias
            if (OnAfterSessionFinish != null)
                OnAfterSessionFinish();
        }

        if (CurrentSession == null)
            CurrentSession = new LevelSession(i.GB_SessionPersists);
    }

    /// <summary>
    /// Llama al nivel elegido. Si ese nivel no existe, devuelve uno al azar.
    /// </summary>
    /// <param name="level_id">-1 para ir al siguiente nivel del historial</param>
    public virtual void GoToGame(int level_id = -1)
    {
        // With -1, an empty history starts at level 1, and otherwise the profile picks the next
        // level. With the levels menu on, the lookup returns three values: the relative level, the
        // tile, and a third value. When the relative level equals the third value, the level is
        // marked last in its tile. For example, [5, 2, 5] means relative level 5 of tile 2 and
        // sets isLastLevelInTile.
        bool isSameScene = isGameScene;

        int relativeLevel = 0;
        int relativeTile = 0;
        bool isLastLevelInTile = false;

        if (level_id == -1)
        {
            if (Profile.LevelHistory.Count == 0)
                level_id = 1;
            else
                level_id = Profile.GetNextLevel_ID(isGameScene);
        }

        if (GB_UseLevelsMenu)
        {
            int[] relAndTile = DBReader_Template.GetRelativeLevelAndTile(level_id);
            relativeLevel = relAndTile[0];
            relativeTile = relAndTile[1];

            if (relAndTile[0] == relAndTile[2])
            {
                isLastLevelInTile = true;
            }
        }
        GoToGame_Internal(level_id, false, relativeLevel, relativeTile, isLastLevelInTile);
    }
    /// <summary>
    /// Marca la sesión como terminada y luego te lleva a la scene de Menu.
    /// </summary>
    public virtual void BackToMenu(bool Discard = false)
    {
        // When sessions persist and going back does not discard, the session stays untouched so it
        // can be resumed. Otherwise it is marked finished, stamped and saved. Without Discard it
        // stays on disk, and the menu's MenuLoaded then disposes it and merges its results.
        if (GB_SessionPersists && !GB_BackFromGameDiscardsSession)
            Trace.Log("GF: La Sesion NO se descarta al volver al Menu!");
        else
        {
            // Guardar o Descartar la sesión
            CurrentSession.FinishedSession = true;
            CurrentSession.LevelFinished = DateTime.Now;
            CurrentSession.Save();
            if (Discard)
            {
                Trace.Log("GF: BackToMenu llamado: Descartando sessión y volviendo al Menú...");
                SessionDiscard();
            }
            else
                Trace.Log("GF: BackToMenu llamado: Volviendo al Menú...");
        }

        ChangeScene(menuSceneName, GameToMenu_LoadingScreen);
    }
    /// <summary>
    /// FinishSession() y luego te lleva a la scene de Menu.
    /// </summary>
    public virtual void BackToLevelsMenu(bool Discard = false)
    {
        // Unlike BackToMenu, this calls FinishSession immediately, so a finished session is
        // disposed with no UI before the levels menu loads.
        if (GB_SessionPersists && !GB_BackFromGameDiscardsSession)
            Trace.Log("GF: La Sesion NO se descarta al volver al Menu!");
        else
        {
            // Guardar o Descartar la sesión
            CurrentSession.FinishedSession = true;
            CurrentSession.LevelFinished = DateTime.Now;
            CurrentSession.Save();
            FinishSession();
        }

        ChangeScene(levelsMenuSceneName, MenuToGame_LoadingScreen);
    }
    /// <summary>
    /// Descarta la información de la sesión actual, no se le toma en cuenta al Perfil
    /// </summary>
    public virtual void SessionDiscard(bool Store = true)
    {
        // The saved file is deleted first. With Store, StoreSession records the session in
        // LevelHistory without MergeSessionResults and the profile is saved. Without Store, the
        // session is only replaced and the history is not touched.
        DeleteSavedFile(CurrentSession.SAVE_FILE); // Eliminar el archivo de sesión actual

        if (Store)
        {
            StoreSession();
            Profile.Save();
            if (OnProfileChanged != null) OnProfileChanged(Profile);
        }
        else
        {
            CurrentSession = new LevelSession(i.GB_SessionPersists); // Inválidar
        }
    }
    /// <summary>
    /// Junta la información de progreso del jugador en la sesión y la junta con el Perfil.
    /// No registra penalidades, por lo que debe asegurarse de que el jugador
    /// haya cumplido los requerimientos y ganado el nivel.
    /// </summary>
    public virtual void SessionDispose(bool noUI = false, bool fromMenu = false, Vector3? WinButton_Reference_Position = null)
    {
        // A missing finish mark or a call from outside the menu only logs a warning and does not
        // stop the merge. The merge and the results UI must use CurrentSession before
        // StoreSession, because StoreSession replaces it with a fresh session.
        if (CurrentSession == null)
        {
            Trace.LogError("SessionDispose no encuentra una sesión activa!.\n Abortando...");
            return;
        }
        if (!CurrentSession.FinishedSession)
            Trace.LogWarning("La sesión no se marcó como terminada.");
        if (!IsMenuScene && fromMenu)
            Trace.LogWarning("SessionDispose debe ser llamado desde el Menu");

        Profile.MergeSessionResults(CurrentSession, WinButton_Reference_Position);
        
        if (fromMenu)
        {
            if (IsMenuScene)
            {
                if (!noUI)
                {
                    if (MenuController_Template.i == null)
                        Trace.LogWarning("No se ha encontrado a MenuController!");
                    else if (CurrentSession != null)
                        MenuController_Template.i.ShowSessionResultsUI(CurrentSession, Profile);
                }
            }
        }

        DeleteSavedFile(CurrentSession.SAVE_FILE);
        StoreSession();
        Profile.Save();

        if (OnProfileChanged != null) OnProfileChanged(Profile);
    }
    /// <summary>
    /// Paths are relative to Application.persistentDataPath, the same base the delete below uses.
    /// </summary>
    public static bool CheckIfSavedFile(string SAVE_FILE)
    {
        return File.Exists(Path.Combine(Application.persistentDataPath, SAVE_FILE));
    }

    /// <summary>
    /// Returns true only when a file existed and was deleted, and false when there was nothing to
    /// delete.
    /// </summary>
    public static bool DeleteSavedFile(string SAVE_FILE)
    {
        string save_file = Path.Combine(Application.persistentDataPath, SAVE_FILE);

        if (CheckIfSavedFile(SAVE_FILE))
        {
            File.Delete(save_file);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Guarda la información de la sesión en el Perfil.
    /// No registra cambios. De usarlo, hacelo luego de un Save() al CurrentSession
    /// </summary>
    void StoreSession()
    {
        // LevelHistory is created before the null-session return, so it is never null after this
        // call. A finished session is always added, an unfinished one only when
        // GB_SaveAbortedLevelsOnHistory is set, and then the session is replaced with a fresh one
        // in every case that gets past the null check.
        if (Profile.LevelHistory == null)
            Profile.LevelHistory = new List<LevelProfile>();

        if (CurrentSession == null) return;

        // Si la sesión NO terminó y está en "Guarda los niveles no completados" O si terminó, guardar en el perfil.
        if ((!CurrentSession.FinishedSession && GB_SaveAbortedLevelsOnHistory) || CurrentSession.FinishedSession)
        {
            Profile.LevelHistory.Add(new LevelProfile(CurrentSession));
        }

        // Crear una nueva sesión no inicializada
        CurrentSession = new LevelSession(i.GB_SessionPersists);
        Trace.Log("GF: Session Almacenada con Exito...");
    }
    /// <summary>
    /// Unity reports the Android back button as KeyCode.Escape. The event passes whether any popup
    /// is open, so handlers can close that popup instead of navigating.
    /// </summary>
    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!NoAndroidBack)
                if (Application.platform == RuntimePlatform.Android || Application.isEditor)
                {
                    if (OnAndroidBackButtonPress != null)
                        OnAndroidBackButtonPress(PopUp_Template.IsAnyPopUpActive());
                }
        }
    }
    /// <summary>
    /// Set to true to stop back-button presses from raising OnAndroidBackButtonPress.
    /// </summary>
    public bool NoAndroidBack = false;
    /// <summary>
    /// A persistent session is saved as it stands. A non-persistent one is discarded, which with
    /// the default Store still records it in LevelHistory and saves the profile before the profile
    /// save below.
    /// </summary>
    protected virtual void SaveAndQuit()
    {
        // Guardar sesión
        if (CurrentSession != null)
        {
            if (GB_SessionPersists)
                CurrentSession.Save();
            else
                SessionDiscard(); // Descartar la sesión, no se necesita guardar.
        }

        // Guardar perfil
        if (Profile != null)
        {
            Profile.Save();
        }
    }
    #region Encofrados
    /// <summary>
    /// Empty hooks for a subclass. OnApplicationQuit calls ScheduleNotificaions directly.
    /// </summary>
    protected virtual void ScheduleNotificaions()
    {
    }
    protected virtual void UnScheduleNotifications()
    {
    }
    #endregion
    /// <summary>
    /// Unity raises a pause callback as the app starts, and skipping the first call keeps that one
    /// from saving or scheduling notifications.
    /// </summary>
    bool IgnoreFirstPause = true;
    /// <summary>
    /// Every call after the first clears scheduled notifications. On pause, it saves and then
    /// reschedules only if the player allows notifications. On resume, it reactivates the Facebook
    /// SDK, starting it first if needed.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (IgnoreFirstPause)
        {
            IgnoreFirstPause = false;
            return;
        }

        Trace.Log("APP PAUSE");
        FireOnUnScheduleNotification();
        if (pause)
        {
            SaveAndQuit();

            if (!Profile.Settings.UseNotifications)
            {
                Trace.Log("Not Scheduling Notifications, User disabled it");
                return;
            }

            FireOnScheduleNotifications();
        }
        else
        {
            // Reanudar
            if (FB.IsInitialized) FB.ActivateApp();
            else FB.Init(() => FB.ActivateApp());
        }
    }
    /// <summary>
    /// Saves the session and profile through SaveAndQuit and then calls the scheduling hook.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveAndQuit();
        Trace.Log("On App Quit -> SchedulingNotifications");
        ScheduleNotificaions();
    }

    /// <summary>
    /// Only a session in progress at boot is checked. Its level ID is compared with the next level
    /// the history allows under GreaterLevelEverBeated. For example, with a history next level of 6
    /// and a session at 8: forced-next mode flags it because 8 differs from 6, and the any-level
    /// mode flags it because 8 is greater than 6, while a session at 5 passes. The tile modes
    /// instead require the session's tile to be unlocked, and AfterFirst also requires the tile's
    /// lowest level to be beaten. A profile that has beaten the game when new levels were added is
    /// never flagged.
    /// </summary>
    private void CheckDiscrepancy()
    {
        // Ningun nivel en proceso (menú)
        if (CurrentSession.NewSession || CurrentSession.FinishedSession) return;

        UnlockTileModeEnum tileMode = GB_UnlockTileMode;
        UnlockLevelModeEnum levelMode = GB_UnlockLevelMode;
        int currentLevel = CurrentSession.Parameters.ID;
        int HistoryNextLevel = Profile.GetNextLevel_ID(false, NextLevelBehaviourEnum.GreaterLevelEverBeated);

        bool HasDiscrepancy = false;

        if (levelMode == UnlockLevelModeEnum.NextLevelForced && GB_UseLevelsMenu
            ||
            (!GB_UseLevelsMenu && !GB_UseLevelSelector))
        {
            if (currentLevel != HistoryNextLevel)
            {
                HasDiscrepancy = true;
            }
        }
        else if (levelMode == UnlockLevelModeEnum.AllTheWayToAnyLevel && GB_UseLevelsMenu
            ||
            (!GB_UseLevelsMenu && GB_UseLevelSelector))
        {
            if (currentLevel > HistoryNextLevel)
            {
                HasDiscrepancy = true;
            }
        }
        else if (levelMode == UnlockLevelModeEnum.AllLevels && GB_UseLevelsMenu)
        {
            int RelativeTile = CurrentSession.Tile;
            bool tileUnlocked = Profile.GetHistory_IsTileUnlocked(RelativeTile, gameBehaviour);

            if (!tileUnlocked)
            {
                HasDiscrepancy = true;
            }
        }
        else if (levelMode == UnlockLevelModeEnum.AfterFirst && GB_UseLevelsMenu)
        {
            int RelativeTile = CurrentSession.Tile;
            bool tileUnlocked = Profile.GetHistory_IsTileUnlocked(RelativeTile, gameBehaviour);

            if (!tileUnlocked)
            {
                HasDiscrepancy = true;
            }
            else
            {
                List<int> levelAuto = DBReader_Template.GetLevelsAtTile(RelativeTile);
                bool beated = Profile.GetHistory_IsLevelBeated(levelAuto.Min(), gameBehaviour);

                if (!beated)
                    HasDiscrepancy = true;
            }
        }

        if (Profile.GameGotNewLevels && Profile.GameBeated)
            HasDiscrepancy = false;

        if (HasDiscrepancy)
        {
            Trace.Log("GF: Se encontró discrepancia de Niveles entre Perfil y Session");
            switch (GB_FixProfileSessionDiscrepancy)
            {
                case FixProfileSessionDiscrepancy.DontFix:
                    break;
                case FixProfileSessionDiscrepancy.MatchProfileToSession: // ADAPTAR PROFILE A LA SESIÓN
                    FixDiscrepancy_MatchProfile(currentLevel, HistoryNextLevel);
                    break;
                case FixProfileSessionDiscrepancy.KillSession:
                    Trace.Log("GF: Matando Sessión (FixDiscrepancy)");
                    SessionDiscard();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Receives the level delta before the history is edited, so a subclass can adjust its own data
    /// first.
    /// </summary>
    protected virtual void FixMatchProfileToSession(int delta)
    {

    }
    /// <summary>
    /// DELTA is the session level minus the profile's next level. For a session at 8 and a profile
    /// next at 6, levels 6 and 7 are added as beaten, and a level without parameters gets a default
    /// entry on the "Game" scene. For a session at 4 and a profile next at 6, every history entry
    /// for levels 5 and 4 is removed.
    /// </summary>
    private void FixDiscrepancy_MatchProfile(int session_ID, int profile_ID)
    {
        int DELTA = session_ID - profile_ID;

        FixMatchProfileToSession(DELTA);

        if (DELTA > 0) // Profile tiene MENOS de los que debería 
        {
            Trace.Log("GF: (FixDiscrepancy) Hay menos niveles en Profile de los que deberian, añadiendo...");
            for (int i = 0; i < DELTA; i++)
            {
                int nextLevel = profile_ID + i;
                int[] relAndTile = DBReader_Template.GetRelativeLevelAndTile(nextLevel);

                LevelParameters levelps = DBReader.GetLevelParameters(nextLevel);
                if (levelps == null)
                {
                    levelps = new LevelParameters(nextLevel, "Game", 1, string.Empty, string.Empty, string.Empty, 0, 0);
                }
                if (levelps != null)
                    Profile.LevelHistory.Add(new LevelProfile(1, levelps, relAndTile[0], relAndTile[1]));
                Trace.Log("GF: (FixDiscrepancy) Añadido nivel: " + nextLevel);
            }
        }
        else if (DELTA < 0) // Profile tiene MÁS de los que debería
        {
            Trace.Log("GF: (FixDiscrepancy) Hay mas niveles en Profile de los que deberian, removiendo...");
            DELTA = Mathf.Abs(DELTA);
            for (int i = 0; i < DELTA; i++)
            {
                int curr_LevelID = profile_ID - 1 - i;
                Profile.LevelHistory.RemoveAll(x => x.Parameters.ID == curr_LevelID);
                Trace.Log("GF: (FixDiscrepancy) Removiendo niveles: " + curr_LevelID);
            }
        }
    }

    
    /// <summary>
    /// -1 means not counted yet. The first read asks DBReader and caches a non-negative result, and
    /// a negative result is requested again on the next read.
    /// </summary>
    private int _numberOfLevels = -1;
    public virtual int NumberOfLevels
    {
        get
        {
            if (_numberOfLevels < 0)
            {
                _numberOfLevels = DBReader.GetNumberOfLevelParameters();
            }
            return _numberOfLevels;
        }
    }
    #endregion
}
