/*
 * Serializable base for the saved player profile, stored in ProfileFile.dat through Data<Profile>.
 * Most queries filter LevelHistory to entries whose Beated reaches a threshold and that were not
 * aborted. GetNextLevel_ID chooses the next level from that history and the GameFlow_Template
 * settings. When it runs past the last level, GetNextLevel_AfterLastLevel marks the game as
 * beaten, may clear the history, and returns 0, 1, -2 or -3. Subclasses supply the new-levels
 * flag, session merging, the share reward and the end-of-game hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public abstract class Profile_Template : Data<Profile> {

    [SerializeField] public Boolean UpdateBD;
    [SerializeField] public Int32 VersionCode;
    [SerializeField] public Boolean NewProfile;
    [SerializeField] public String ProfileName;
    [SerializeField] public PlayerConfig Settings;
    [SerializeField] List<LevelProfile> _LevelHistory;
    [SerializeField] public QuestProfile Quests;
    [SerializeField] public Boolean CookiesSeen;
    [SerializeField] public String oldSSPath;
    [SerializeField] public String oldSSPath_def;
    [SerializeField] public Boolean NoAds;
    [SerializeField] Boolean _firstTimeShare;
    [SerializeField] public Boolean QuestLightActive;

    [Header("Currencies")]
    [SerializeField] public SerializedCurrencyDictionary Currency;
    [SerializeField] public GDPRAnswerEnum GDPRAnswer;
    [SerializeField] public Boolean RatePopUpSeen;
    [SerializeField] Boolean _GameBeated;
    [SerializeField] List<String> _TutorialsCompleted;
    [SerializeField] TimeState _LastGivenGiftTime;
    [SerializeField] Int32 _NextGiftIndex;
    [SerializeField] Int32 _UnlockTileAnimation = -1;

    public abstract Boolean GameGotNewLevels { get; set; }
    public abstract void MergeSessionResults(LevelSession sr, Vector3? WinButton_Reference_Position);
    protected abstract void FirstTimeShareReward(Boolean DoAnimate, Vector3 ClickPosition);
    protected abstract void EndGameHappened();

    /// <summary>
    /// Builds a fresh profile: default settings, empty quests, gift index 0 and no GDPR answer.
    /// This constructor leaves the level history and currency unset.
    /// </summary>
    public Profile_Template(Int32 version)
    {
        ProfileName = "DefualtProfile";
        QuestLightActive = false;
        NewProfile = true;
        Settings = new PlayerConfig();
        this.VersionCode = version;
        Quests = new QuestProfile();
        _NextGiftIndex = 0;
        CookiesSeen = false;
        GDPRAnswer = GDPRAnswerEnum.NoAnswer;
        RatePopUpSeen = false;
    }
    /// <summary>
    /// Each given LevelProfile is copied into the history instead of keeping the caller's list, so
    /// levels must not be null.
    /// </summary>
    public Profile_Template(String profileName, Int32 coins, Int32 userLevel, PlayerConfig settings, List<LevelProfile> levels, Int32 version)
    {
        ProfileName = profileName;
        NewProfile = true;
        Settings = settings;
        QuestLightActive = false;
        if (LevelHistory == null)
            LevelHistory = new List<LevelProfile>();
        foreach (LevelProfile level in levels)
            LevelHistory.Add(new LevelProfile(level));
        this.VersionCode = version;
        Quests = new QuestProfile();
        _NextGiftIndex = 0;
        CookiesSeen = false;
        GDPRAnswer = GDPRAnswerEnum.NoAnswer;
        RatePopUpSeen = false;
    }
    /// <summary>
    /// Settings, level entries, tutorials and currency are rebuilt as new objects for the copy.
    /// pt.LevelHistory must be non-null for the copy loop.
    /// </summary>
    public Profile_Template(Profile_Template pt) : base(pt)
    {
        NewProfile = pt.NewProfile;
        ProfileName = pt.ProfileName;
        Settings = new PlayerConfig(pt.Settings);
        NewProfile = pt.NewProfile;
        Saveable = pt.Saveable;
        QuestLightActive = pt.QuestLightActive;
        LevelHistory = new List<LevelProfile>();
        foreach (LevelProfile level in pt.LevelHistory)
            LevelHistory.Add(new LevelProfile(level));
        this.VersionCode = pt.VersionCode;
        Quests = pt.Quests;
        _NextGiftIndex = pt._NextGiftIndex;
        _LastGivenGiftTime = pt._LastGivenGiftTime;
        CookiesSeen = pt.CookiesSeen;
        GDPRAnswer = pt.GDPRAnswer;
        // Reading TutorialsCompleted through the property creates an empty list on pt when it was
        // null, so this line does not fail on a missing tutorial list.
        _TutorialsCompleted = new List<String>(pt.TutorialsCompleted);
        _firstTimeShare = pt._firstTimeShare;
        Currency = new SerializedCurrencyDictionary(pt.Currency);
        RatePopUpSeen = pt.RatePopUpSeen;
        GameBeated = pt.GameBeated;
    }

    public override String SAVE_FILE
    {
        get { return "ProfileFile.dat"; }
    }

    public virtual List<LevelProfile> LevelHistory
    {
        get { return _LevelHistory; }
        set { _LevelHistory = value; }
    }
    public virtual Int32 UnlockTileAnimation
    {
        get { return _UnlockTileAnimation; }
        set { _UnlockTileAnimation = value; }
    }
    public virtual Boolean GameBeated
    {
        get { return _GameBeated; }
        set { _GameBeated = value; }
    }
    public Boolean FirstTimeShare
    {
        get { return _firstTimeShare; }
        set { _firstTimeShare = value; }
    }
    public List<String> TutorialsCompleted
    {
        get
        {
            if (_TutorialsCompleted == null)
                _TutorialsCompleted = new List<String>();
            return _TutorialsCompleted;
        }
        set { _TutorialsCompleted = value; }
    }
    /// <summary>
    /// A missing gift time is created as DateTime.MinValue, so a profile that never got a gift
    /// reads as having its last gift at the earliest possible time.
    /// </summary>
    public TimeState LastGivenGiftTime
    {
        get
        {
            if (_LastGivenGiftTime == null)
                _LastGivenGiftTime = new TimeState(DateTime.MinValue);
            return _LastGivenGiftTime;
        }
        set { _LastGivenGiftTime = value; }
    }
    public Int32 NextGiftIndex
    {
        get { return _NextGiftIndex; }
        set { _NextGiftIndex = value; }
    }

    #region History
    /// <summary>
    /// Keeps entries whose Beated is at least the threshold and that were not aborted. For example,
    /// with a threshold of 1, both a 0.5 entry and an aborted 1.0 entry are dropped. Repeats of the
    /// same level are not merged.
    /// </summary>
    public virtual List<LevelProfile> GetHistory_LevelsAboveBeated(float threshold)
    {
        return LevelHistory.FindAll(x => x.Beated >= threshold && !x.LevelAborted);
    }
    /// <summary>
    /// Only the first call sets FirstTimeShare and grants FirstTimeShareReward; later calls return
    /// at once.
    /// </summary>
    public virtual void Shared(Boolean DoAnimate, Vector3 ClickPosition)
    {
        if (FirstTimeShare) return;

        FirstTimeShare = true;
        FirstTimeShareReward(DoAnimate, ClickPosition);
    }
    public virtual Int32 GetHistory_DistinctLevelsCompleted(float threshold)
    {
        // Distinct compares the LevelProfile objects themselves, so two entries count as one only
        // when LevelProfile equality treats them as equal.
        return LevelHistory.FindAll(x => x.Beated >= threshold && !x.LevelAborted).Distinct().Count();
    }
    public virtual LevelProfile GetHistory_MostRecentBeated(float threshold)
    {
        List<LevelProfile> beated = GetHistory_LevelsAboveBeated(threshold);
        // Orders the beaten entries by the ToBinary value of LevelFinished, largest first. Returns
        // null when nothing passes the threshold.
        beated = beated.OrderByDescending(x => x.LevelFinished.ToBinary()).ToList();
        return beated.FirstOrDefault();
    }
    public virtual LevelProfile GetHistory_MostRecentBeated_OnTile(Int32 tile, float threshold)
    {
        LevelProfile result = null;
        // Works like GetHistory_MostRecentBeated but only looks at entries whose ParentLevel
        // equals tile, and returns null when none match.
        List<LevelProfile> onTile = GetHistory_LevelsAboveBeated(threshold).FindAll(x => x.Parameters.ParentLevel == tile);
        onTile = onTile.OrderByDescending(x => x.LevelFinished.ToBinary()).ToList();
        if (onTile != null && onTile.Count > 0)
            result = onTile.First();
        return result;
    }
    #endregion

    #region NextLevel
    /// <summary>
    /// Returns the ID of the level to load next, or 0, -2 or -3 from the end-game path. The
    /// behaviour comes from GB_NextLevelBehaviour unless behaviour is given, and StraightNext
    /// overrides both with MostRecentSession.
    /// </summary>
    public virtual Int32 GetNextLevel_ID(Boolean StraightNext = false, NextLevelBehaviourEnum? behaviour = null)
    {
        EndGameBehaviourEnum endGameBehaviour = GameFlow_Template.i.GB_EndGame_Behaviour;
        float threshold = GameFlow_Template.i.GB_LevelWonThreshold;
        Int32 nextLevel = 1;

        NextLevelBehaviourEnum nextBehaviour = GameFlow_Template.i.GB_NextLevelBehaviour;
        if (behaviour.HasValue)
            nextBehaviour = behaviour.Value;
        if (StraightNext)
            nextBehaviour = NextLevelBehaviourEnum.MostRecentSession;

        Int32 numberOfLevels = GameFlow_Template.i.NumberOfLevels;

        // A beaten game whose highest beaten ID differs from NumberOfLevels is treated as having
        // new levels. For example, a game beaten up to level 50 with 60 levels now available sets
        // GameGotNewLevels.
        if (GameBeated && _greaterLevelEverBeated(threshold) != numberOfLevels)
        {
            Debug.Log("NEW LEVELS FOUND!");
            GameGotNewLevels = true;
        }

        // With LoadLevel0 and a beaten game, level 0 is returned unless new levels were found.
        // When they were, the search switches to starting from the highest beaten level.
        if (endGameBehaviour == EndGameBehaviourEnum.LoadLevel0 && GameBeated && !GameGotNewLevels)
            return 0;

        if (endGameBehaviour == EndGameBehaviourEnum.LoadLevel0 && GameBeated && GameGotNewLevels)
            nextBehaviour = NextLevelBehaviourEnum.GreaterLevelEverBeated;

        // Both cases return 1 when nothing is beaten. With GreaterLevelEverBeated, beaten IDs 3, 7
        // and 5 give 7. MostRecentSession uses the ID of the latest finished beaten entry instead.
        switch (nextBehaviour)
        {
            case NextLevelBehaviourEnum.MostRecentSession:
                LevelProfile mostRecent = GetHistory_MostRecentBeated(threshold);
                if (mostRecent == null)
                    return nextLevel;
                nextLevel = mostRecent.Parameters.ID;
                break;
            case NextLevelBehaviourEnum.GreaterLevelEverBeated:
                List<LevelProfile> beatedLevels = GetHistory_LevelsAboveBeated(threshold);
                if (beatedLevels == null || beatedLevels.Count == 0)
                    return nextLevel;
                foreach (LevelProfile level in beatedLevels)
                {
                    if (level.Parameters.ID >= nextLevel)
                        nextLevel = level.Parameters.ID;
                }
                break;
        }

        // The chosen beaten ID is turned into the next one to play. For example, 7 becomes 8,
        // while 10 in a 10-level game becomes 11 and enters the end-game branch below.
        nextLevel++;

        if (nextLevel > numberOfLevels)
        {
            // This checks the global GB_NextLevelBehaviour, not the local nextBehaviour. It
            // retries from the most recently beaten level plus one and ends the game only if that
            // also runs past the last level.
            if (GameFlow_Template.i.GB_NextLevelBehaviour == NextLevelBehaviourEnum.GreaterLevelEverBeated)
            {
                nextLevel = GetHistory_MostRecentBeated(threshold).Parameters.ID + 1;
                if (nextLevel > numberOfLevels)
                {
                    Trace.Log("ENDGAME: No hay mas niveles");
                    nextLevel = GetNextLevel_AfterLastLevel(StraightNext);
                }
            }
            else
            {
                Trace.Log("ENDGAME: No hay mas niveles");
                nextLevel = GetNextLevel_AfterLastLevel(StraightNext);
            }
        }

        return nextLevel;
    }
    /// <summary>
    /// Returns the highest beaten, non-aborted level ID, or 1 when there is none.
    /// </summary>
    Int32 _greaterLevelEverBeated(float BeatedThreshold)
    {
        Int32 greater = 1;
        List<LevelProfile> beatedLevels = GetHistory_LevelsAboveBeated(BeatedThreshold);
        if (beatedLevels == null || beatedLevels.Count == 0)
            return greater;

        foreach (LevelProfile level in beatedLevels)
        {
            if (level.Parameters.ID >= greater)
                greater = level.Parameters.ID;
        }
        return greater;
    }
    /// <summary>
    /// Ends the game first, then takes the level from GetNextLevel_Endgame. Only a straight-next
    /// request is redirected: to -2 for home or -3 for the map.
    /// </summary>
    protected virtual Int32 GetNextLevel_AfterLastLevel(Boolean isStraightNext = false)
    {
        EndGame();

        EndGameBehaviourSceneLoadEnum sceneToLoad = GameFlow_Template.i.GB_EndGame_SceneToLoad;
        Int32 nextLevel = GetNextLevel_Endgame();

        switch (sceneToLoad)
        {
            case EndGameBehaviourSceneLoadEnum.NextLevel:
                Trace.Log("ENDGAME: AfterLastLevel: " + nextLevel);
                break;
            case EndGameBehaviourSceneLoadEnum.GoToHome:
                Trace.Log("ENDGAME: AfterLastLevel: -2, al Home");
                if (isStraightNext)
                    nextLevel = -2;
                break;
            case EndGameBehaviourSceneLoadEnum.GoToMap:
                Trace.Log("ENDGAME: AfterLastLevel: -3, al Mapa");
                if (isStraightNext)
                    nextLevel = -3;
                break;
        }
        return nextLevel;
    }
    /// <summary>
    /// Returns 0 for LoadLevel0, 1 for ResetProfileLevels and 0 for any other value.
    /// </summary>
    protected virtual Int32 GetNextLevel_Endgame()
    {
        Int32 nextLevel = 0;
        switch (GameFlow_Template.i.GB_EndGame_Behaviour)
        {
            case EndGameBehaviourEnum.LoadLevel0:
                Trace.Log("ENDGAME: endgame ya fue alcanzado, cargando nivel 0!");
                nextLevel = 0;
                break;
            case EndGameBehaviourEnum.ResetProfileLevels:
                nextLevel = 1;
                break;
        }
        return nextLevel;
    }
    /// <summary>
    /// Sets GameBeated. With ResetProfileLevels, it also replaces the history with an empty list,
    /// so history queries find no beaten levels. EndGameHappened is called in every case.
    /// </summary>
    protected virtual void EndGame()
    {
        Trace.Log("ENDGAME: Marco Perfil como pasado");
        GameBeated = true;

        switch (GameFlow_Template.i.GB_EndGame_Behaviour)
        {
            case EndGameBehaviourEnum.LoadLevel0:
                break;
            case EndGameBehaviourEnum.ResetProfileLevels:
                Trace.Log("ENDGAME: Limpiando Historico de niveles: El jugador vuelve a empezar!");
                LevelHistory = new List<LevelProfile>();
                break;
        }

        EndGameHappened();
    }
    #endregion

    #region Levels
    /// <summary>
    /// Returns each distinct beaten, non-aborted level ID plus the one after the highest, sorted.
    /// For example, beaten levels 1, 2 and 4 give 1, 2, 4, 5, and an empty history gives only 1.
    /// </summary>
    public virtual List<Int32> GetLevelsAvalaible()
    {
        List<Int32> levels = new List<Int32>();
        float threshold = GameFlow_Template.i.GB_LevelWonThreshold;
        Int32 greater = 0;

        if (LevelHistory != null && LevelHistory.Count > 0)
        {
            foreach (LevelProfile level in LevelHistory)
            {
                if (level.LevelAborted) continue;
                if (level.Beated < threshold) continue;
                if (levels.Contains(level.Parameters.ID)) continue;

                if (greater < level.Parameters.ID)
                    greater = level.Parameters.ID;
                levels.Add(level.Parameters.ID);
            }
        }

        levels.Add(greater + 1);
        levels.Sort();
        return levels;
    }
    /// <summary>
    /// Lists the IDs from 1 up to the count reported by DBReader; a count of 0 or less gives an
    /// empty list.
    /// </summary>
    public virtual List<Int32> GetAllLevelsInLevelParameters()
    {
        List<Int32> levels = new List<Int32>();
        Int32 count = DBReader.GetNumberOfLevelParameters();
        if (count < 0)
            return levels;

        for (Int32 i = 1; i <= count; i++)
            levels.Add(i);

        levels.Sort();
        return levels;
    }
    /// <summary>
    /// Tile 1 and below are always unlocked, and an empty history locks every other tile. In XStars
    /// mode, at least xStars of the previous tile's levels must be beaten, so 3 of 5 beaten with
    /// xStars 3 unlocks it. Any other mode needs all of them beaten. Beaten here means Beated
    /// reaches gb.LevelWonThreshold, and aborted entries are not skipped.
    /// </summary>
    public virtual Boolean GetHistory_IsTileUnlocked(Int32 tile, GameBehaviour gb)
    {
        if (tile <= 1) return true;
        if (LevelHistory == null) return false;
        if (LevelHistory.Count == 0) return false;

        List<Int32> previousTileLevels = DBReader_Template.GetLevelsAtTile(tile - 1);

        if (gb.UnlockTileMode == UnlockTileModeEnum.XStars)
        {
            Int32 beatedCount = 0;
            for (Int32 i = 0; i < previousTileLevels.Count; i++)
            {
                Boolean found = false;
                for (Int32 j = 0; j < LevelHistory.Count; j++)
                {
                    if (previousTileLevels[i] == LevelHistory[j].Parameters.ID && LevelHistory[j].Beated >= gb.LevelWonThreshold)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                    beatedCount++;
            }
            return beatedCount >= gb.xStars;
        }

        for (Int32 i = 0; i < previousTileLevels.Count; i++)
        {
            Boolean found = false;
            for (Int32 j = 0; j < LevelHistory.Count; j++)
            {
                if (previousTileLevels[i] == LevelHistory[j].Parameters.ID && LevelHistory[j].Beated >= gb.LevelWonThreshold)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Uses gb.LevelWonThreshold and, unlike the history filters above, does not skip aborted
    /// entries. LevelHistory must not be null.
    /// </summary>
    public virtual Boolean GetHistory_IsLevelBeated(Int32 levelID, GameBehaviour gb)
    {
        for (Int32 i = 0; i < LevelHistory.Count; i++)
        {
            if (LevelHistory[i].Beated >= gb.LevelWonThreshold && LevelHistory[i].Parameters.ID == levelID)
                return true;
        }
        return false;
    }
    #endregion

    #region Tutorials
    public Boolean IsTutorialCompleted(String tutorialAlias)
    {
        return TutorialsCompleted.Contains(tutorialAlias);
    }
    /// <summary>
    /// Returns false and leaves the list unchanged when the alias is already present, so each alias
    /// is stored once.
    /// </summary>
    public Boolean CompleteTutorial(String tutorialAlias)
    {
        if (TutorialsCompleted.Contains(tutorialAlias))
        {
            Trace.Log("This tutorial was already completed");
            return false;
        }
        TutorialsCompleted.Add(tutorialAlias);
        return true;
    }
    #endregion
}
