/*
 * Drives the game's start through HostRun, which runs the host on a fresh data folder with a
 * newline-separated script of commands and returns the text of each "show". Tests check that
 * screen text and the ProfileFile.dat and SessionFile.dat it leaves behind, often editing those
 * files between runs so the next start reads the edited state. StartRuleTests instead starts
 * Engine directly in-process and checks GameFlow and ModifyProfile without a script.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 3, the start: each job through the host as a device runs it, then the rules they rest on.
public class StartTests
{
    /// <summary>
    /// Reads the saved profile as a JSON tree, so tests can inspect fields by their serialized
    /// names.
    /// </summary>
    static JsonNode Profile(string data) { return JsonNode.Parse(File.ReadAllText(Path.Combine(data, "ProfileFile.dat"))); }

    /// <summary>
    /// Read, edit, write back: the edit only reaches the game on the next HostRun.Run, which reads
    /// the file at start.
    /// </summary>
    static void SaveProfile(string data, Action<JsonNode> edit)
    {
        JsonNode p = Profile(data);
        edit(p);
        File.WriteAllText(Path.Combine(data, "ProfileFile.dat"), p.ToJsonString());
    }

    // The level history of one language: each entry is (level, beaten, aborted).
    static void SetHistory(string data, string lang, params (int id, float beated, bool aborted)[] levels)
    {
        // Replaces the whole history array. Each entry carries only Beated, LevelAborted and a
        // Parameters object with _ID and _SceneName "Game", which is all the start rules below
        // look at.
        SaveProfile(data, p => p["history_" + lang] = new JsonArray(levels.Select(l => (JsonNode)new JsonObject
        {
            ["Beated"] = l.beated, ["LevelAborted"] = l.aborted, ["Parameters"] = new JsonObject { ["_ID"] = l.id, ["_SceneName"] = "Game" },
        }).ToArray()));
    }

    /// <summary>
    /// Returns the level ids of a language's history in stored order, so tests can compare with an
    /// exact array.
    /// </summary>
    static int[] History(string data, string lang)
    {
        return Profile(data)["history_" + lang].AsArray().Select(e => (int)e["Parameters"]["_ID"]).ToArray();
    }

    [Fact]
    public void FirstStart_CreatesProfile_AndTheMenuShowsTheStartingCoins()
    {
        string data = HostRun.NewDataFolder();
        // The options select the language, and the two files below must exist after the first
        // start.
        string screen = HostRun.Run(data, "wait 8\nshow\n", "--lang", "Spanish");
        Assert.True(File.Exists(Path.Combine(data, "ProfileFile.dat")));
        Assert.True(File.Exists(Path.Combine(data, "SessionFile.dat")));
        Assert.Contains("MenuCanvas/Money/Amount text=\"100\"", screen);
        Assert.Contains("MenuCanvas/PlayButton/Label text=\"Jugar\"", screen);

        // A language the tables lack: English.
        string other = HostRun.NewDataFolder();
        // Japanese has no table, so the run falls back to English and saves English as the chosen
        // language.
        Assert.Contains("MenuCanvas/PlayButton/Label text=\"Play\"", HostRun.Run(other, "wait 8\nshow\n", "--lang", "Japanese"));
        Assert.Equal((int)SystemLanguage.English, (int)Profile(other)["Settings"]["ChosenLanguage"]);
    }

    [Fact]
    public void EuPlayer_ConsentHoldsTheSplashUntilAnswered_AndIsNotAskedAgain()
    {
        string data = HostRun.NewDataFolder();
        // "--country ES" puts the player where consent is asked before the menu.
        string screens = HostRun.Run(data, "wait 8\nshow\ntap YesButton\nwait 8\nshow\n", "--country", "ES");
        // Positions in the combined output prove the order: consent buttons shown, splash found
        // after the start, menu only after the splash.
        int splash = screens.IndexOf("SplashCanvas/SplashLogo"), menu = screens.IndexOf("MenuCanvas/Money");
        Assert.True(screens.IndexOf("YesNoPanel/YesButton") >= 0 && splash > 0 && menu > splash, screens);
        Assert.Contains("ad: consent AppLovin has user consent=True", screens);
        Assert.Equal((int)GDPRAnswerEnum.AnswerYes, (int)Profile(data)["GDPRAnswer"]);

        // Same data folder: the stored answer means the second start skips the question.
        string again = HostRun.Run(data, "wait 8\nshow\n", "--country", "ES");
        Assert.DoesNotContain("YesButton", again);
        Assert.Contains("MenuCanvas/Money", again);
    }

    [Fact]
    public void SecondStart_RestoresProfileAndSession()
    {
        string data = HostRun.NewDataFolder();
        // OkButton dismisses the new-profile welcome, and Key0 places a letter in the first box.
        string first = HostRun.Run(data, "wait 8\ntap OkButton\ntap PlayButton\nwait 4\ntap Key0\nwait 1\nshow\n");
        // Keeps the whole Box0 line, so the second run must show the same letter in the same box.
        string box = first.Split('\n').First(l => l.StartsWith("Canvas/Preview/Box0 "));
        Assert.DoesNotContain("empty_box", box);
        string quests = Profile(data)["Quests"].ToJsonString();

        string second = HostRun.Run(data, "wait 8\nshow\ntap PlayButton\nwait 4\nshow\n");
        Assert.DoesNotContain("OkButton", second); // no welcome to a new profile
        Assert.Contains(box, second);              // the level in play, with its letter placed
        Assert.Equal(quests, Profile(data)["Quests"].ToJsonString());
    }

    [Fact]
    public void FirstStart_TakesOverTheOldGamesProgress()
    {
        string data = HostRun.NewDataFolder();
        // From the results below, "pantalla" N yields levels 1 to N-1: 3 gives ES 1,2 and 5 gives
        // EN 1 to 4, and French gets nothing.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"pantalla\": 3, \"pantalla_EN\": 5}");
        string screen = HostRun.Run(data, "wait 8\ntap OkButton\ntap PlayButton\nwait 4\nshow\n");
        Assert.Equal(new[] { 1, 2, 3, 4 }, History(data, "EN"));
        Assert.Equal(new[] { 1, 2 }, History(data, "ES"));
        Assert.Empty(History(data, "FR"));
        JsonNode currency = Profile(data)["Currency"];
        // Currency is serialized as parallel _keys and _values arrays, so the index of "Score" in
        // the keys picks its value.
        int score = currency["_keys"].AsArray().Select(k => (string)k).ToList().IndexOf("Score");
        Assert.Equal(60, (int)currency["_values"][score]); // 6 levels at PlayerWon_Score (10)
        Assert.Contains("Picture1 sprite=water_glass", screen); // level 5 follows
    }

    [Fact]
    public void OlderProfile_IsAdaptedAndSavedWithTheNewVersion()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\n");
        // A fresh profile has no random endgame levels yet, so a filled list after the rerun shows
        // the adaptation ran.
        Assert.Empty(Profile(data)["_engameRandomLevels_EN"].AsArray());
        SaveProfile(data, p => p["VersionCode"] = 1);

        Assert.Contains("MenuCanvas/Money", HostRun.Run(data, "wait 8\nshow\n"));
        Assert.Equal(3, (int)Profile(data)["VersionCode"]);
        Assert.NotEmpty(Profile(data)["_engameRandomLevels_EN"].AsArray()); // AdaptGame's work
    }

    [Fact]
    public void Back_ClosesTheOpenPopUp()
    {
        string screens = HostRun.Run(HostRun.NewDataFolder(), "wait 8\nshow\nback\nwait 1\nshow\n");
        // Two shows run: the welcome popup's OkButton is in the first only, because back closed
        // it, while the menu amount is in both.
        Assert.Single(screens.Split('\n'), l => l.StartsWith("PopUp/") && l.EndsWith("OkButton sprite=OkButton"));
        Assert.Equal(2, screens.Split('\n').Count(l => l.StartsWith("MenuCanvas/Money/Amount")));
    }

    [Fact]
    public void Play_GoesToTheLevelAfterTheGreatestBeaten_CountingNoUnbeatenOrAbortedOne()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\n");
        // Trace: counted entries must have Beated 1 and not be aborted, so ids 1, 4 and 2 count,
        // with greatest 4. The 0.5 on 6 and the abort on 7 exclude them, so level 5 plays.
        SetHistory(data, "EN", (1, 1, false), (4, 1, false), (2, 1, false), (6, 0.5f, false), (7, 1, true));
        Assert.Contains("Picture1 sprite=water_glass", HostRun.Run(data, "wait 8\ntap PlayButton\nwait 4\nshow\n")); // level 5
    }

    [Fact]
    public void Discrepancy_TheHistoryIsMatchedToTheLevelInPlay()
    {
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\n");
        SetHistory(data, "EN", (1, 1, false), (2, 1, false));
        // After levels 1 and 2, Play opens level 3, and the session saved at exit holds it.
        HostRun.Run(data, "wait 8\ntap OkButton\ntap PlayButton\nwait 4\n"); // level 3 in play when the player leaves

        // Entries 3 to 5 go beyond the level in play, and the next start drops them back to 1,2.
        SetHistory(data, "EN", (1, 1, false), (2, 1, false), (3, 1, false), (4, 1, false), (5, 1, false)); // more than the session
        HostRun.Run(data, "wait 8\n");
        Assert.Equal(new[] { 1, 2 }, History(data, "EN"));

        // With an empty history, the start rebuilds 1,2 from the session, and level 3 is still the
        // one shown.
        SetHistory(data, "EN"); // fewer
        string screen = HostRun.Run(data, "wait 8\ntap PlayButton\nwait 4\nshow\n");
        Assert.Equal(new[] { 1, 2 }, History(data, "EN"));
        Assert.Contains("Picture1 sprite=apple_tree", screen); // level 3 goes on
    }

    [Fact]
    public void AFinishedSession_FoundAtTheMenu_GoesToTheProfile_AndItsResultsShow()
    {
        string data = HostRun.NewDataFolder();
        // Quitting mid-level leaves a session file for level 1 that is edited below.
        HostRun.Run(data, "wait 8\ntap OkButton\ntap PlayButton\nwait 4\nquit\n");
        // Level 1 finished and saved so, and the app closed before its results went to the profile.
        string file = Path.Combine(data, "SessionFile.dat");
        JsonNode session = JsonNode.Parse(File.ReadAllText(file));
        // The session is marked finished with gains, so the next start must apply it and show its
        // numbers.
        session["FinishedSession"] = true;
        session["_coinsGained"] = 5;
        session["_powerGained"] = 10;
        File.WriteAllText(file, session.ToJsonString());

        string screen = HostRun.Run(data, "wait 8\nshow\n");
        Assert.Contains("TitlePanel/Title text=\"Level results\"", screen);
        Assert.Contains("ContentPanel/Content text=\"Coins: 5 - Score: 10\"", screen);
        Assert.Equal(new[] { 1 }, History(data, "EN"));
    }

    [Fact]
    public void Session_SaveAndLoad_KeepsItsTimes()
    {
        // A fixed local time with a nonzero minute and second catches any loss of precision or
        // offset in the round trip.
        DateTime started = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
        LevelSession session = new LevelSession(false, false, false, new LevelParameters(), started, 1, 1);
        session.LevelFinished = started.AddMinutes(3);

        LevelSession loaded = new LevelSession(false);
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(session), loaded); // what Save writes and Load reads
        Assert.Equal(started, loaded.LevelStarted);
        Assert.Equal(started.AddMinutes(3), loaded.LevelFinished);
    }
}

/// <summary>
/// xUnit runs tests of one collection one after another, since they share the static Engine and
/// GameFlow_Template.i.
/// </summary>
[Collection("GameEngine")]
public class StartRuleTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own player folder.
    /// </summary>
    readonly string player = HostRun.NewDataFolder();

    public StartRuleTests()
    {
        // Every test starts the engine on the shipped data and this test's folder before making
        // any objects.
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), player);
        PlayRuleTests.English();
        new GameObject("IAPManager").AddComponent<IAPManager>(); // the popups wait for it
    }

    [Fact]
    public void GameFlow_WokenOutsideTheSplashOrTwice_KeepsTheFirst_AndARemoteConfigUpdateStartsNothing()
    {
        GameBehaviour settings = ScriptableObject.CreateInstance<GameBehaviour>();
        settings.SessionPersists = true;
        GameFlow first = PlayRuleTests.Flow(true, settings), second = PlayRuleTests.Flow(true, settings);
        Engine.RunFrame(); // the second is destroyed at the frame's end
        Assert.False(second);
        // Unity's overloaded truth test reports the destroyed second flow as false, while the
        // singleton stays the first.
        Assert.Same(first, GameFlow_Template.i);

        new GameObject("RemoteConfig").AddComponent<RemoteConfigManager>();
        Engine.RunFrame(); // its start: the values are in
        // SessionPersists is on, yet no session file appears, which shows the config update
        // started no level.
        Assert.False(File.Exists(Path.Combine(player, "SessionFile.dat")));
    }

    [Fact]
    public void ModifyProfile_KeepsTheConsentAnswer_TheGiftAndTutorialState_AndTheQuests()
    {
        GameFlow flow = PlayRuleTests.Flow(false);
        Profile p = new Profile(3) { GDPRAnswer = GDPRAnswerEnum.AnswerYes, CookiesSeen = true, NextGiftIndex = 2, FirstTimeShare = true };
        p.Currency = new SerializedCurrencyDictionary();
        p.LastGivenGiftTime = new TimeState(new DateTime(2020, 1, 2));
        p.CompleteTutorial("Tutorial0");
        p.Quests.CompletedQuestList.Add(new Quest(7, "PLAY", 0, "T", "D", 0, 25));
        // Serializing before the call gives the exact text the profile file must hold afterward.
        string before = JsonUtility.ToJson(p);

        flow.ModifyProfile(p);
        // Equality shows ModifyProfile wrote the profile with every field set above unchanged.
        Assert.Equal(before, File.ReadAllText(Path.Combine(player, "ProfileFile.dat")));
    }
}
