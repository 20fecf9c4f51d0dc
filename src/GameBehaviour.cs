/*
 * Holds game-wide settings as a ScriptableObject asset edited in the Unity inspector. These cover
 * profile and session debug switches, language detection, the loading mode for each scene
 * transition, and game-flow rules for winning, losing, unlocking, map quests and the end of the
 * game. The class declares only serialized public fields with defaults, so it has no behavior or
 * call order of its own.
 */
using UnityEngine;

public class GameBehaviour : ScriptableObject
{
    //Parameter is here to force profile/session creation when game starts.
    //It's used on the Dev demo, when you play from any particular scene.
    //Should always be false on a release build!!!
    [SerializeField]
    public bool ForceNewProfile = false;
    [SerializeField]
    public bool ForceNewSession = false;
    [SerializeField]
    public bool systemAutoDetect = true;
    [SerializeField]
    public SystemLanguage defaultLanguage = SystemLanguage.English;
    [SerializeField]
    public int VersionCode;

    //LOADING SCREENS
    [SerializeField]
    public float WaitAfterAnimation = 1f;
    [SerializeField]
    public LoadingMode MenuToGame_LoadingScreen;
    [SerializeField]
    public LoadingMode GameToMenu_LoadingScreen;
    /// <summary>
    /// This is the only loading transition with an explicit default; the others start at their
    /// enum's zero value.
    /// </summary>
    [SerializeField]
    public LoadingMode SplashToMenu_LoadingScreen = LoadingMode.Sync;
    [SerializeField]
    public LoadingMode SplashToGame_LoadingScreen;
    [SerializeField]
    public LoadingMode GameToGame_LoadingScreen;
    [SerializeField]
    public LoadingMode MenuToMenuLevels_LoadingScreen;
    [SerializeField]
    public LoadingMode MenuLevelsToMenu_LoadingScreen;

    //GAME FLOW
    [SerializeField]
    public bool NewProfilePanel = true;
    [SerializeField]
    public WinGameBehaviourEnum WinGameBehaviour;
    [SerializeField]
    public LoseGameBehaviourEnum LoseGameBehaviour;
    [SerializeField]
    public MergeWhenLoseGameBehaviourEnum MergeWhenLoseBehaviour;
    [SerializeField]
    public NextLevelBehaviourEnum NextLevelBehaviour;
    /// <summary>
    /// [Range(0, 1)] limits editing in the inspector to 0 through 1; values assigned from code are
    /// not clamped by the attribute.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    public float LevelWonThreshold = 1.0f;
    [SerializeField]
    public bool UseLevelSelector_Debug = false;
    [SerializeField]
    public bool UseLevelSelector = true;
    [SerializeField]
    public bool UseMenuLevels_Debug = false;
    [SerializeField]
    public bool UseMenuLevels = true;
    [SerializeField]
    public WinGameBehaviourMenuLevelsEnum WinGameBehaviourMenuLevels;
    [SerializeField]
    public UnlockTileModeEnum UnlockTileMode;
    [SerializeField]
    public UnlockLevelModeEnum UnlockLevelMode;
    [SerializeField]
    public int xStars;
    [SerializeField]
    public bool AutoLevelFinished = false;
    [SerializeField]
    public bool UseMapQuests = false;
    [SerializeField]
    public bool SaveAbortedLevelsOnHistory = true;
    [SerializeField]
    public bool PlayButtonTakesToGame = false;
    [SerializeField]
    public bool BackButtonTakesToMenu = false;
    [SerializeField]
    public bool BackFromGameDiscardsSession = false;
    [SerializeField]
    public bool SessionPersists = true;
    [SerializeField]
    public ButtonToMapEnum ButtonToMap = ButtonToMapEnum.DisabledOnFirstPlay;
    /// <summary>
    /// [HideInInspector] keeps this field out of the inspector while [SerializeField] still stores
    /// it in the asset, so it changes only through code or the serialized data.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    public string Game_VersionCode = string.Empty;
    [SerializeField]
    public EndGameBehaviourSceneLoadEnum EndGame_SceneToLoad;
    [SerializeField]
    public EndGameBehaviourEnum EndGame_Behaviour;
    [SerializeField]
    public bool EndGame_RemoveMapButton = false;
    /// <summary>
    /// Defaults to matching the profile to the session when the two disagree.
    /// </summary>
    [SerializeField]
    public FixProfileSessionDiscrepancy FixDiscrepancy = FixProfileSessionDiscrepancy.MatchProfileToSession;
}
