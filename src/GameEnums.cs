/*
 * Declares the shared option sets the game's systems switch on: ad kinds and load results; level,
 * tile, quest and daily-gift states; end-of-level behaviours; touch and swipe kinds; pop-up
 * answers; and queueing choices. Most members take implicit values counting up from zero in
 * declaration order, so reordering them changes the integer each member converts to.
 */
using System;

public enum Ad_Type
{
    Banner,
    Interstitial,
    Rewarded,
}

public enum AnimPositionType
{
    UI_Element,
    World_Element,
}

public enum BannerAdSize
{
    Banner,
    IABBanner,
    Leaderboard,
    MediumRectangle,
    SmartBanner,
}

public enum ButtonToMapEnum
{
    Never,
    Always,
    DisabledOnFirstPlay,
}

public enum DailyGiftStateEnum
{
    Opened,
    ToOpen,
    LockedIsNext,
    Locked,
}

public enum DailyGiftType
{
    CountPeriod,
    CalendarDay,
}

public enum DragType
{
    Drag,
    DragBegin,
    DragEnds,
}

public enum EndGameBehaviourEnum
{
    LoadLevel0,
    ResetProfileLevels,
}

public enum EndGameBehaviourSceneLoadEnum
{
    NextLevel,
    GoToHome,
    GoToMap,
}

public enum FixProfileSessionDiscrepancy
{
    DontFix,
    MatchProfileToSession,
    KillSession,
}

public enum GDPRAnswerEnum
{
    NoAnswer,
    AnswerYes,
    AnswerNo,
    NoAnswerEver,
}

[Serializable]
public enum ImgKeyEnum
{
    Green,
    Pink,
    Orange,
    Blue,
}

/// <summary>
/// Shares member names and values with TileStateEnum (Locked 0, Unlocked 1, Beated 2), so a cast
/// between the two keeps the state.
/// </summary>
public enum LevelStateEnum
{
    Locked,
    Unlocked,
    Beated,
}

public enum LevelsMenuScrollOrientation
{
    Vertical,
    Horizontal,
}

public enum LoadAdResponse
{
    NoAds,
    NoUse,
    Loading,
    Loaded,
    Error,
    Started,
    Banner_AlreadyExists,
}

public enum LoadingMode
{
    LoadingScreen,
    Sync,
    ASync,
}

public enum LoopBehaviour
{
    Use_Default,
    Loop,
    NoLoop,
}

public enum LoseGameBehaviourEnum
{
    BackToMenu,
    RestartLevel,
}

public enum MergeWhenLoseGameBehaviourEnum
{
    DiscardSessionBenefits,
    MergeBenefits,
}

public enum NextLevelBehaviourEnum
{
    MostRecentSession,
    GreaterLevelEverBeated,
}

public enum Orientation
{
    Portrait,
    Landscape,
}

/// <summary>
/// Values are set by hand (Ok 0, Yes 1, No 2, ClickOutside 3), so declaration order does not decide
/// them and default(PopUpResponse) is Ok.
/// </summary>
public enum PopUpResponse
{
    ClickOutside = 3,
    Ok = 0,
    Yes = 1,
    No = 2,
}

public enum PopUpType
{
    YesNoPanel,
    OkPanel,
}

public enum PurchaseFailureReasonIAP
{
    PurchasingUnavailable,
    ExistingPurchasePending,
    ProductUnavailable,
    SignatureInvalid,
    UserCancelled,
    PaymentDeclined,
    DuplicateTransaction,
    Unknown,
    ReceiptInvalid,
}

public enum QuestSlateState
{
    Completed,
    Active,
    ReadyToCollect,
}

public enum QuestStateEnum
{
    Hidden,
    Uncompleted,
    Completed,
}

public enum QueueBehaviour
{
    Use_Default,
    Queue,
    NoQueue,
    Discard,
}

/// <summary>
/// Starting at 1 makes Queue 1, NoQueue 2 and Discard 3, the same numbers these members have in
/// QueueBehaviour after its Use_Default 0. Casting between the two therefore keeps the meaning,
/// while default(QueueBehaviour_default) is 0 and names no member.
/// </summary>
public enum QueueBehaviour_default
{
    Queue = 1,
    NoQueue,
    Discard,
}

public enum RCValueSource_ex
{
    StaticValue,
    RemoteValue,
    DefaultValue,
    Error,
}

public enum ScalerMoverDirectionEnum
{
    Up,
    Down,
    Left,
    Right,
}

public enum ScrollManagerFixedAnimations
{
    Instant,
    PageTurns_Right,
}

public enum ScrollManagerScrollModeEnum
{
    Fixed,
    FreeScrollBETA,
}

public enum SimpleTouchType
{
    TouchBegin,
    TouchEnd,
}

/// <summary>
/// None is 0, so an unset Swipe reads as no swipe; the four diagonals come after the four straight
/// directions.
/// </summary>
public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
}

public enum TileStateEnum
{
    Locked,
    Unlocked,
    Beated,
}

public enum TimeSystemUpdatePeriodEnum
{
    EveryFrame,
    EverySecond,
    EveryMinute,
    EveryHour,
}

public enum TouchDirectionsForSwipe
{
    fourDirections,
    eightDirections,
    horizontalDirections,
    verticalDirections,
}

public enum TouchManagerMode
{
    SwipeNDrag,
    OnlySwipe,
    OnlyDrag,
}

/// <summary>
/// Its drag members share names with DragType but not values: Drag is 2 here and 0 in DragType, so
/// convert between them by name, not by cast.
/// </summary>
public enum TouchType
{
    None,
    DragBegin,
    Drag,
    DragEnds,
    Swipe,
    Hold,
}

public enum UnlockLevelModeEnum
{
    NextLevel,
    NextLevelForced,
    AllLevels,
    AfterFirst,
    AllTheWayToAnyLevel,
}

public enum UnlockTileModeEnum
{
    AllStars,
    XStars,
}

public enum WinGameBehaviourEnum
{
    ContinueToNextLevel,
    BackToMenuAfterLevel,
}

public enum WinGameBehaviourMenuLevelsEnum
{
    ContinueUntilTileCompleted,
    ContinueToNextLevel,
    BackToMenuAfterLevel,
}

public enum clickType
{
    Click,
    Down,
    Up,
}
