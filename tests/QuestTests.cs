/*
 * Tests quests and tutorials in two ways: end to end, by driving a host run of the game with
 * scripted commands ("wait", "tap", "show", "turn", "quit") and reading back the screen lines and
 * the saved ProfileFile.dat JSON, and in-process, by building Quest and QuestCondition objects by
 * hand and validating them. Player and EditProfile seed a profile before a run, while Money, Shows
 * and Quests parse screen dumps and Solve plays through a level. QuestManagerRuleTests start the
 * engine inside the test process and set GameFlow_Template.i, so they share static state and run
 * in a collection with parallelization disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Issue 8, quests and tutorials: each job through the host as a device runs it, then the rules they rest on.
public class QuestTests
{
    /// <summary>
    /// Both helpers use the same ProfileFile.dat in the data folder. EditProfile reads, edits and
    /// rewrites the whole JSON, and the tests call it only between host runs on that folder.
    /// </summary>
    static JsonNode Profile(string data) { return JsonNode.Parse(File.ReadAllText(Path.Combine(data, "ProfileFile.dat"))); }
    static void EditProfile(string data, Action<JsonNode> edit) { JsonNode p = Profile(data); edit(p); File.WriteAllText(Path.Combine(data, "ProfileFile.dat"), p.ToJsonString()); }

    // A returning player who completed these tutorials and won the first `won` levels in English.
    static string Player(int won, params string[] tutorials)
    {
        // The short run lets the host write ProfileFile.dat, which the edit below then reads and
        // changes.
        string data = HostRun.NewDataFolder();
        HostRun.Run(data, "wait 8\n");
        EditProfile(data, p =>
        {
            // Replaces the completed-tutorial list outright rather than adding to it, so any
            // tutorial not passed in counts as not done.
            p["_TutorialsCompleted"] = new JsonArray(tutorials.Select(t => (JsonNode)t).ToArray());
            // Writes one won, non-aborted English history entry for each level ID from 1 to won.
            // For example, Player(1, ...) writes only level 1, so the next level played is 2, and
            // won = 0 writes an empty history.
            p["history_EN"] = new JsonArray(Enumerable.Range(1, won).Select(id => (JsonNode)new JsonObject
            {
                ["Beated"] = 1, ["LevelAborted"] = false, ["Parameters"] = new JsonObject { ["_ID"] = id, ["_SceneName"] = "Game" },
            }).ToArray());
        });
        return data;
    }

    /// <summary>
    /// First throws if no line starts with the TopBar Money path, so a screen dump without the
    /// money counter fails the test at this point.
    /// </summary>
    static string Money(List<string> screen) { return screen.First(l => l.StartsWith("Canvas/TopBar/Money ")); }
    /// <summary>
    /// part is put into the pattern as it stands, and it must be followed by "/" or a space. So
    /// "ShareTutorial" matches "Canvas/Tutorials/ShareTutorial/Focus ..." but not a sibling whose
    /// name merely begins with it.
    /// </summary>
    static bool Shows(List<string> screen, string part) { return screen.Any(l => Regex.IsMatch(l, "^Canvas/Tutorials/" + part + "[/ ]")); }

    // The quest screen's slates, one "title progress [collect]" a quest.
    static List<string> Quests(LiveHost host)
    {
        // Opens the quest screen, dumps it and closes it again, so the game is back where it was
        // before the call.
        List<string> screen = host.Do("tap QuestButton\nwait 1\nshow\ntap CloseQuestsButton");
        var slates = new List<string>();
        foreach (string l in screen)
        {
            // A Title line starts a new slate, and the Progress and CollectQuest lines after it
            // are appended to that last slate. For example, "Word hunter", then "3/3", then a
            // collect button gives "Word hunter 3/3 collect". This depends on a slate's Title
            // coming before its other lines, since an append on an empty list throws.
            Match m = Regex.Match(l, "QuestList/QuestSlate(\\d+)/(Title|Progress) text=\"(.*)\"$");
            if (m.Success && m.Groups[2].Value == "Title") slates.Add(m.Groups[3].Value);
            else if (m.Success) slates[slates.Count - 1] += " " + m.Groups[3].Value;
            else if (Regex.IsMatch(l, "QuestSlate\\d+/CollectQuest\\d+ ")) slates[slates.Count - 1] += " collect";
        }
        return slates;
    }

    [Fact]
    public void NewProfile_GetsTheStartingQuestsOfTheDatabase_ShownOnTheQuestScreen()
    {
        using LiveHost host = new LiveHost(HostRun.NewDataFolder());
        // Starts from an empty data folder, so the profile is new and tapping OkButton is part of
        // its first run.
        List<string> screen = host.Do("wait 8\ntap OkButton\ntap PlayButton\nwait 3\ntap QuestButton\nwait 1\nshow");
        Assert.Contains(screen, l => l.EndsWith("QuestList/QuestSlate3/Description text=\"Share the game 1 time\""));
        // An empty Progress text still adds its space, which is why two slates end in a space.
        Assert.Equal(new[] { "Little help 0/1", "Word hunter 0/3", "Tell a friend ", "Shopper " }, Quests(host)); // Shopper: the game uses the store
    }

    [Fact]
    public void MarketQuests_OnlyWhenTheGameUsesTheStore()
    {
        // The program in a folder of its own, whose settings say the game uses no store.
        string from = AppContext.BaseDirectory, bin = HostRun.NewDataFolder(), data = HostRun.NewDataFolder();
        // Files named Host.* are copied and everything else is symbolically linked, so this
        // program folder can get its own settings without changing the shared build output.
        foreach (string f in Directory.GetFiles(from).Append(Path.Combine(from, "runtimes")))
            if (Path.GetFileName(f).StartsWith("Host.")) File.Copy(f, Path.Combine(bin, Path.GetFileName(f)));
            else File.CreateSymbolicLink(Path.Combine(bin, Path.GetFileName(f)), f);
        // Every file under Data is copied to the same relative path, creating folders as needed.
        // Because they are copies, the edit below stays in this folder.
        foreach (string f in Directory.GetFiles(Path.Combine(from, "Data"), "*", SearchOption.AllDirectories))
            File.Copy(f, Path.Combine(Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(bin, Path.GetRelativePath(from, f)))).FullName, Path.GetFileName(f)));
        string economy = Path.Combine(bin, "Data", "Resources", "EconomySettings.json");
        // A plain text replace only takes effect if the JSON holds exactly "\"UseIAP\": true".
        // Otherwise the file is unchanged and the assertion below fails.
        File.WriteAllText(economy, File.ReadAllText(economy).Replace("\"UseIAP\": true", "\"UseIAP\": false"));
        using (LiveHost host = new LiveHost(data, bin)) host.Do("wait 8");
        // Only quests 1 to 3 become active. The fourth starting quest shown on a store-using build
        // ("Shopper") is left out.
        Assert.Equal(new[] { 1, 2, 3 }, Profile(data)["Quests"]["_ActiveQuestList"].AsArray().Select(q => (int)q["_ID"]));
    }

    [Fact]
    public void HintQuest_CompletesOnTheHint_TheQuestTutorialsLeadToCollect_WhichPaysOnce()
    {
        // One level won and the first tutorials done, so Play opens level 2 with its hint
        // tutorial.
        string data = Player(1, "Tutorial0", "Tutorial1", "ShareTutorial");
        using (LiveHost host = new LiveHost(data))
        {
            host.Do("wait 8\ntap PlayButton\nwait 3"); // level 2, its hint tutorial
            List<string> screen = host.Do("tap HintButton\nwait 3\nshow");
            Assert.True(Shows(screen, "TutorialQuest1_Portrait/Arrow"));
            // Money stays at the starting 100, because the hint taken during the tutorial costs
            // nothing.
            Assert.Contains("\"100\"", Money(screen)); // the tutorial's hint is free

            screen = host.Do("tap QuestButton\nwait 2\nshow");
            Assert.False(Shows(screen, "TutorialQuest1_Portrait"));
            Assert.True(Shows(screen, "TutorialQuest2_Portrait/Arrow"));
            Assert.Contains(screen, l => l.EndsWith("QuestSlate1/CollectQuest1 sprite=CollectButton"));
            Assert.Contains(screen, l => l.EndsWith("QuestSlate5/Title text=\"On your own\"")); // the quest that follows it

            // Collect is tapped twice, but the balance rises only once, from 100 to 125. After
            // collecting, no collect button remains on any slate.
            screen = host.Do("tap CollectQuest1\nwait 2\ntap CollectQuest1\nwait 2\nshow");
            Assert.Contains("\"125\"", Money(screen));
            Assert.False(Shows(screen, "TutorialQuest2_Portrait"));
            Assert.DoesNotContain(screen, l => l.Contains("/CollectQuest"));
        }
        using LiveHost again = new LiveHost(data);
        // A new host on the same folder shows that both the payout and the collected state were
        // saved.
        Assert.Contains("\"125\"", Money(again.Do("wait 8\ntap PlayButton\nwait 4\nshow")));
        Assert.DoesNotContain(Quests(again), q => q.EndsWith("collect")); // collected for good
    }

    [Fact]
    public void Conditions_AreValidatedOnTheirGameFlowEvents_AndShowTheirProgress()
    {
        // All tutorials are marked done and no level is won, so no tutorial overlay gets in the
        // way of the taps and the game starts from level 1.
        string data = Player(0, "Tutorial0", "Tutorial1", "TutorialHint", "TutorialQuest1", "TutorialQuest2", "ShareTutorial");
        using (LiveHost host = new LiveHost(data))
        {
            host.Do("wait 8\ntap PlayButton\nwait 3");
            Solve(host, "SUNFLOWER");
            host.Do("tap HintButton\nwait 2"); // level 2: the hint quest opens "On your own"
            Solve(host, "RAINBOW");
            Solve(host, "APPLE");
            // Three levels are won here, the second of them with a hint. That is why "On your own"
            // shows 1/2 rather than 2/2.
            List<string> quests = Quests(host); // level 4 started: 3 levels won
            Assert.Contains("Word hunter 3/3 collect", quests); // LEVELS, on session start
            Assert.Contains("On your own 1/2", quests); // NOHINTLEVELS, before the finish: level 2 had a hint
            Assert.Contains("Daily player 1/2", quests); // PLAY, validated when its quest opened
            Solve(host, "HOUSE");
            quests = Quests(host);
            Assert.Contains("On your own 2/2 collect", quests);
            Assert.Contains("Explorer 4/6", quests); // TILE, the level reached
            Assert.Contains("Polyglot 0/1", quests);
        }
        // Moves the saved last-played day to a different day of the year. Day 100 becomes 101, day
        // 365 becomes 1 and day 366 becomes 2, so it never equals today and the next menu load
        // counts as a new day.
        EditProfile(data, p => p["Quests"]["list_play"][0]["LastDayOfTheYearPlayed"] = DateTime.Now.DayOfYear % 365 + 1);
        using (LiveHost host = new LiveHost(data))
        {
            host.Do("wait 8\ntap PlayButton\nwait 3"); // the menu on another day
            List<string> quests = Quests(host);
            Assert.Contains("Daily player 2/2 collect", quests);
            // The current Speedy count depends on timing, so it is read here instead of fixed in
            // the test.
            string rush = quests.Single(q => q.StartsWith("Speedy "));
            Solve(host, "WATER"); // level 6 opens with the rate and tired-of-ads popups
            quests = Quests(host);
            Assert.Contains("Explorer 5/6", quests);
            // Substring(7, 1) is the single digit after "Speedy ". For example, "Speedy 1/3" gives
            // 1, so "Speedy 2/3" is expected. A count of ten or more would not parse correctly
            // here.
            Assert.Contains("Speedy " + (int.Parse(rush.Substring(7, 1)) + 1) + "/3", quests); // RUSH, before the finish

            // Dismisses the two popups, switches the language to Spanish in Settings and starts
            // the next level in that language.
            host.Do("tap NoButton\nwait 1\ntap CloseButton\nwait 1\ntap SettingsButton\nwait 1\ntap Lang_ES\nwait 2\ntap BackButton\nwait 4\ntap PlayButton\nwait 4");
            Solve(host, "GIRASOL"); // a level in a second language
            Assert.Contains("Políglota 1/1 collect", Quests(host));
        }
    }

    [Fact]
    public void Level1_RunsTutorial0ThenTutorial1_Level2TheHintTutorial_NoneShownAgainOnceCompleted()
    {
        string data = HostRun.NewDataFolder();
        using (LiveHost host = new LiveHost(data))
        {
            // On a new profile, level 1 opens with Tutorial0 alone. Tutorial1 appears only after
            // Tutorial0 is finished.
            List<string> screen = host.Do("wait 8\ntap OkButton\ntap PlayButton\nwait 3\nshow");
            Assert.True(Shows(screen, "Tutorial0_Portrait/FinishPanel/FinishTutorial") && !Shows(screen, "Tutorial1_Portrait"));
            screen = host.Do("tap FinishTutorial\nwait 2\nshow");
            Assert.True(Shows(screen, "Tutorial1_Portrait/FinishPanel/FinishTutorial") && !Shows(screen, "Tutorial0_Portrait"));
        }
        // The first run ended before Tutorial1 was finished. So on a new run Tutorial0 is skipped
        // as completed, and Tutorial1 is shown again.
        using (LiveHost host = new LiveHost(data))
        {
            List<string> screen = host.Do("wait 8\ntap PlayButton\nwait 2\nshow");
            Assert.True(Shows(screen, "Tutorial1_Portrait") && !Shows(screen, "Tutorial0_Portrait"));
            host.Do("tap FinishTutorial\nwait 1");
            Solve(host, "SUNFLOWER");
            screen = host.Do("show");
            Assert.True(Shows(screen, "TutorialHint_Portrait/Arrow") && !Shows(screen, "Tutorial1_Portrait"));
            screen = host.Do("tap HintButton\nwait 2\nshow");
            Assert.False(Shows(screen, "TutorialHint_Portrait"));
            // 105 is the starting 100 plus the coins of level 1, unchanged by the hint.
            Assert.Contains("\"105\"", Money(screen)); // 100 and the level's coins: the hint was free
        }
    }

    [Fact]
    public void ShareTutorial_StartsAfter3Seconds_AndIsMarkedCompletedWhenItEnds()
    {
        string data = Player(0, "Tutorial0", "Tutorial1");
        using (LiveHost host = new LiveHost(data))
        {
            // No share tutorial at 2 seconds after Play, but it is there at 3.5 seconds, which
            // brackets its 3-second start.
            Assert.False(Shows(host.Do("wait 8\ntap PlayButton\nwait 2\nshow"), "ShareTutorial"));
            Assert.True(Shows(host.Do("wait 1.5\nshow"), "ShareTutorial/Focus/TutorialShareButton"));
            Assert.False(Shows(host.Do("tap FinishTutorial\nwait 2\nshow"), "ShareTutorial"));
        }
        // Finishing the tutorial records it in the saved _TutorialsCompleted list, which is what
        // keeps it from showing on the later run below.
        Assert.Contains("ShareTutorial", Profile(data)["_TutorialsCompleted"].AsArray().Select(t => (string)t));
        using (LiveHost host = new LiveHost(data))
            Assert.False(Shows(host.Do("wait 8\ntap PlayButton\nwait 5\nshow"), "ShareTutorial"));
    }

    [Fact]
    public void TurningTheScreen_RestartsTheTutorialInTheOtherOrientation()
    {
        using LiveHost host = new LiveHost(HostRun.NewDataFolder());
        Assert.True(Shows(host.Do("wait 8\ntap OkButton\ntap PlayButton\nwait 3\nshow"), "Tutorial0_Portrait"));
        // After turning the screen, the portrait tutorial is replaced by the landscape one at its
        // same step. A second turn after finishing it brings back portrait for Tutorial1.
        List<string> screen = host.Do("turn\nwait 2\nshow");
        Assert.True(Shows(screen, "Tutorial0_Landscape/FinishPanel/FinishTutorial") && !Shows(screen, "Tutorial0_Portrait"));
        screen = host.Do("tap FinishTutorial\nwait 2\nturn\nwait 2\nshow");
        Assert.True(Shows(screen, "Tutorial1_Portrait/FinishPanel/FinishTutorial") && !Shows(screen, "Tutorial1_Landscape"));
    }

    // The rules in-process: conditions of a quest of their own, as the database gives them.
    static T Condition<T>(string type, int p1, int p2 = 0) where T : QuestCondition, new()
    {
        // Each condition gets a fresh quest with ID 1, so conditions do not share progress. The
        // first parameter passed is the condition's target.
        Quest quest = new Quest(1, "OPTIONAL", 0, "", "", 0, 10);
        T c = new T();
        c.SET_QuestCondition(1, "1_x", type, quest, "", "", p1, p2);
        // The condition is attached to its quest only after SET_QuestCondition has given it its
        // quest and parameters.
        quest._DefineQuestConditions(new List<QuestCondition> { c });
        return c;
    }

    /// <summary>
    /// Any parameter left out is zero, false or the empty string.
    /// </summary>
    static ValidateParameters P(int int1 = 0, bool bool1 = false, bool bool2 = false, string string1 = "")
    { return new ValidateParameters { ParameterInt1 = int1, ParameterBool1 = bool1, ParameterBool2 = bool2, ParameterString1 = string1 }; }

    // Validates c with p, then checks its progress and whether it is completed.
    static void Check(QuestCondition c, ValidateParameters p, int progress, bool completed)
    {
        c.Validate(p);
        // The failure message carries the condition type and its actual progress, so a failing
        // step shows which condition and value went wrong.
        Assert.True(c.GetIntCurrent() == progress && c.isCompleted == completed, c.Type + " " + c.GetIntCurrent());
    }

    [Fact]
    public void EachCondition_ValidatesByItsParameters()
    {
        var hint = Condition<QuestCondition_Hint>("HINT", 2);
        Check(hint, P(), 1, false);
        Check(hint, P(), 2, true);

        var levels = Condition<QuestCondition_Levels>("LEVELS", 3); // distinct levels won
        // Not won, so the level count passed is not used. A win sets progress to the given count,
        // so 2 and then 3 reach the target of 3.
        Check(levels, P(5, false), 0, false); // no count given
        Check(levels, P(2, true), 2, false);
        Check(levels, P(3, true), 3, true);

        var tile = Condition<QuestCondition_Tile>("TILE", 6); // the level reached, won
        // Progress takes the level number even when it is not a win and is past the target of 6.
        // It completes only on a win at level 6, and level 0 leaves progress at 7.
        Check(tile, P(7, false), 7, false);
        Check(tile, P(0, true), 7, false); // a random level: no progress
        Check(tile, P(6, true), 6, true);

        var noHint = Condition<QuestCondition_NoHintLevels>("NOHINTLEVELS", 2);
        // Only a win without hints counts, one at a time, until the target of 2.
        Check(noHint, P(bool1: true, bool2: true), 0, false); // won with hints
        Check(noHint, P(bool1: false), 0, false); // not won
        Check(noHint, P(bool1: true), 1, false);
        Check(noHint, P(bool1: true), 2, true);

        var play = Condition<QuestCondition_Play>("PLAY", 2);
        Check(play, P(), 1, false);
        Check(play, P(), 1, false); // the same day counts once
        // The same day counts once. Moving the stored day off today lets the next validation count
        // again.
        play.LastDayOfTheYearPlayed = DateTime.Now.DayOfYear % 365 + 1;
        Check(play, P(), 2, true);

        var rush = Condition<QuestCondition_Rush>("RUSH", 3); // levels won in 24 hours
        // One stored win is two days old and one is an hour old. A loss leaves both counted (2).
        // The first win drops the old one and adds itself (still 2), and the next win reaches 3.
        rush.HoraDeNivelesPasados.AddRange(new[] { DateTime.Now.AddDays(-2), DateTime.Now.AddHours(-1) });
        Check(rush, P(bool1: false), 2, false);
        Check(rush, P(bool1: true), 2, false); // the old one dropped
        Check(rush, P(bool1: true), 3, true);

        var languages = Condition<QuestCondition_2LanguageLevels>("2LANGLEVELS", 2); // levels won in each of two languages
        // Three English wins give no progress, and a Spanish loss gives none either. The two
        // Spanish wins then count 1 and 2.
        for (int n = 0; n < 3; n++) Check(languages, P(bool1: true, string1: "EN"), 0, false);
        Check(languages, P(bool1: false, string1: "ES"), 0, false);
        Check(languages, P(bool1: true, string1: "ES"), 1, false);
        Check(languages, P(bool1: true, string1: "ES"), 2, true);

        var share = Condition<QuestCondition_Share>("SHARE", 1);
        Check(share, P(bool1: false), 0, false);
        // A share completes the condition while its reported progress stays 0.
        Check(share, P(bool1: true), 0, true);
    }

    [Fact]
    public void ValidateQuest_WaitsForPriorityConditions_IgnoresNotRequiredOnes_AndCollectsOnce()
    {
        Quest quest = new Quest(5, "OPTIONAL", 0, "", "", 0, 40);
        var sword = new QuestCondition_HasSwordEquipped(); // priority, not required, revalidable
        var share = new QuestCondition_Share();
        var levels = new QuestCondition_Levels { isConditionNotRequiredCondition = true };
        var all = new List<QuestCondition> { sword, share, levels };
        // Every condition gets target 1 and reports completion to quest.ValidateQuest, which is
        // how completing a condition can complete the quest.
        all.ForEach(c => { c.SET_QuestCondition(5, "5_x", c.GetType().Name, quest, "", "", 1, 0); c.OnConditionCompleted += quest.ValidateQuest; });
        quest._DefineQuestConditions(all);
        int completed = 0, collected = 0;
        quest.OnQuestComplete += q => completed++;
        quest.OnQuestCollected += q => collected++;

        share.Validate(P(bool1: true));
        // A share validated while the priority condition is unmet is not kept, so share must be
        // validated again after the sword.
        Assert.False(share.isCompleted); // the priority condition comes first
        sword.Validate(P(bool1: true));
        Assert.False(quest.isCompleted);
        quest.Collect();
        // Collect on a quest that is not completed raises nothing.
        Assert.Equal(0, collected); // not completed: nothing to collect

        share.Validate(P(bool1: true));
        // The quest completes once sword and share are met, while the not-required levels
        // condition is still open. Only one completion event fires.
        Assert.True(quest.isCompleted && !levels.isCompleted && completed == 1);
        quest.Collect();
        quest.Collect();
        // Of the two Collect calls, only the first raises OnQuestCollected.
        Assert.True(quest.isCollected && collected == 1);
    }

    class QuestOf : Quest_Template
    {
        /// <summary>
        /// Passes the conditions to the Quest_Template constructor, so the quest owns them from the
        /// start instead of through _DefineQuestConditions.
        /// </summary>
        public QuestOf(List<QuestCondition> conditions) : base(7, "OPTIONAL", 0, "", "", 10, 0, conditions) { }
    }

    [Fact]
    public void AQuestGivenItsConditions_CompletesOnThem_AndAResetStartsThemAgain()
    {
        var kill = new QuestCondition_KillEnemies();
        kill._Re_Set_Parameters(2, 0);
        QuestOf quest = new QuestOf(new List<QuestCondition> { kill });
        // ValidateNoEvent fires no completion event, so the quest is checked by the explicit
        // ValidateQuest call.
        kill.ValidateNoEvent(P(2));
        quest.ValidateQuest(kill);
        Assert.True(quest.isCompleted);
        // After ResetQuest, validating again leaves the quest and the condition not completed,
        // with progress back to 0.
        quest.ResetQuest();
        quest.ValidateQuest(kill);
        Assert.True(!quest.isCompleted && !kill.isCompleted && kill.GetIntCurrent() == 0);
    }

    [Fact]
    public void UniqueIds_TieEachConditionToItsQuest_AcrossSaveAndLoad()
    {
        // Both quests have database ID 1. Their unique IDs still differ, and each begins with
        // "1_".
        Quest first = new Quest(1, "OPTIONAL", 0, "", "", 0, 25), second = new Quest(1, "OPTIONAL", 0, "", "", 0, 25);
        first.UniqueID = QuestManager_Template.GenerateUniqueID(first);
        second.UniqueID = QuestManager_Template.GenerateUniqueID(second);
        Assert.True(first.UniqueID.StartsWith("1_") && first.UniqueID != second.UniqueID);

        QuestProfile profile = new QuestProfile { ActiveQuestList = new List<Quest> { first, second } };
        // Reads the private list_hint field, the list the profile holds its hint conditions in, so
        // the test can add conditions to it.
        var hints = (List<QuestCondition_Hint>)typeof(QuestProfile).GetField("list_hint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(profile);
        foreach (Quest q in new[] { first, second })
        {
            var c = new QuestCondition_Hint();
            // Each condition takes its quest's unique ID, with target 1 for the first quest and 3
            // for the second. Only the second gets one validation.
            c.SET_QuestCondition(1, q.UniqueID, "HINT", q, "", "", q == first ? 1 : 3, 0);
            hints.Add(c);
            q._DefineQuestConditions(new List<QuestCondition> { c });
        }
        hints[1].Validate(P(bool1: true));

        QuestProfile loaded = new QuestProfile();
        // After the JSON round trip, each condition is found again under the quest it was tied to,
        // with its own target and progress.
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(profile), loaded); // what the profile's Save writes and Load reads
        QuestCondition ofFirst = loaded.GetMyListOfConditions(loaded.ActiveQuestList[0]).Single();
        QuestCondition ofSecond = loaded.GetMyListOfConditions(loaded.ActiveQuestList[1]).Single();
        Assert.True(ofFirst.GetIntMax() == 1 && ofFirst.GetIntCurrent() == 0 && ofSecond.GetIntMax() == 3 && ofSecond.GetIntCurrent() == 1);
    }

    // Types a word on the shuffled keyboard (LiveHost, one command at a time) and continues.
    static void Solve(LiveHost host, string word)
    {
        // The loop taps at most one key per letter. Each pass finds the first empty preview box
        // and stops early if none is left.
        for (int left = word.Length; left > 0; left--)
        {
            List<string> screen = host.Do("show");
            int box = screen.Where(l => Regex.IsMatch(l, "^Canvas/Preview/Box\\d+ ")).ToList().FindIndex(l => l.EndsWith("empty_box"));
            if (box < 0) break;
            // The key is the one whose back sprite has one of the prefixes g, p, o or b followed
            // by the letter for that box. If no key matches, the exception carries the word and
            // the whole screen.
            Match key = screen.Select(l => Regex.Match(l, "^Canvas/Keyboard/(Key\\d+)/Back sprite=[gpob]_" + word[box] + "$")).FirstOrDefault(m => m.Success) ?? throw new Exception(word + ": " + string.Join("\n", screen));
            host.Do("tap " + key.Groups[1].Value + "\nwait 0.7");
        }
        // After the last letter, waits, taps Continue and waits again, so the caller is on the
        // next level.
        host.Do("wait 3\ntap ContinueButton\nwait 4");
    }
}

// In-process on the engine's static state: runs alone.
[CollectionDefinition("QuestsEngine", DisableParallelization = true)]
public class QuestsEngineCollection { }

/// <summary>
/// Starts the engine in this process and changes its static state, so it is kept out of parallel
/// runs.
/// </summary>
[Collection("QuestsEngine")]
public class QuestManagerRuleTests
{
    [Fact]
    public void Conditions_AreResetAndValidatedOnTheGameFlowEventsTheirFlagsName()
    {
        string data = HostRun.NewDataFolder();
        // The host run creates and saves a profile that Profile.Load can read in-process.
        HostRun.Run(data, "wait 8\ntap OkButton\nquit\n");
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), data);
        GameObject go = new GameObject("GameFlow");
        go.SetActive(false);
        GameFlow gf = go.AddComponent<GameFlow>();
        GameFlow_Template.i = gf;
        gf.Profile = new Profile(0).Load();
        // Keeps only quest ID 1, whose single condition is the hint condition checked below.
        gf.Profile.Quests.ActiveQuestList.RemoveAll(q => q.ID != 1); // the hint quest alone
        QuestCondition hint = gf.Profile.Quests.ActiveQuestList.Single().Conditions.Single();
        hint._Re_Set_Parameters(3, 0);
        // Two direct validations take progress to 2 out of a target of 3.
        QuestManager_Template.i.ValidateAllConditions("HINT");
        QuestManager_Template.i.ValidateAllConditions("HINT");
        gf.FireOnMenuSceneLoaded();
        gf.FireOnStartSession();
        // With both flags off, neither the menu-load event nor the session-start event changes
        // progress.
        Assert.Equal(2, hint.GetIntCurrent()); // no flags: neither validated nor reset
        hint.isConditionResetOnSessionStart = true;
        gf.FireOnStartSession();
        // isConditionResetOnSessionStart lets a session start clear progress.
        // isConditionValidateOnMenuLoad then lets a menu load add one.
        Assert.Equal(0, hint.GetIntCurrent());
        hint.isConditionValidateOnMenuLoad = true;
        gf.FireOnMenuSceneLoaded();
        Assert.Equal(1, hint.GetIntCurrent());
    }

    /// <summary>
    /// Runs whole frames while the accumulated frame time is below seconds, so a wait of zero or
    /// less runs no frame.
    /// </summary>
    static void Wait(float seconds) { for (float t = 0; t < seconds; t += Engine.FrameTime) Engine.RunFrame(); }

    [Fact]
    public void QuestTutorial2_OnALaterLevel_IsNotStartedAgainOnceItEnds()
    {
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), HostRun.NewDataFolder());
        GameObject go = new GameObject("GameFlow");
        go.SetActive(false);
        GameFlow gf = go.AddComponent<GameFlow>();
        GameFlow_Template.i = gf;
        gf.Profile = new Profile(0);
        // With the earlier tutorials completed and a session on level ID 3, only TutorialQuest2 is
        // left to start.
        foreach (string t in new[] { "Tutorial0", "Tutorial1", "TutorialHint", "TutorialQuest1" }) gf.Profile.CompleteTutorial(t);
        gf.CurrentSession = new LevelSession(false, false, false, new LevelParameters { ID = 3 }, 1, 1);
        Tutorial second = new GameObject("TutorialQuest2_Portrait").AddComponent<Tutorial>();
        TutorialManager tm = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        // The CollectQuest1 transform stands in for the button the tutorial points at.
        tm.ActivateQuest2Tutorial((RectTransform)new GameObject("CollectQuest1", typeof(RectTransform)).transform, null, null);
        Wait(0.5f);
        Assert.True(second.isActive);
        second.FinishTutorial(); // as a finish button does
        Wait(1);
        // After finishing, one more second of frames must not start the tutorial again.
        Assert.False(second.isActive);
    }

    [Fact]
    public void TutorialArrow_ComesInToItsOwnAlphaAndScale_AndIsLeftSoEachTimeItRuns()
    {
        Engine.Start(Path.Combine(AppContext.BaseDirectory, "Data"), HostRun.NewDataFolder());
        GameObject arrow = new GameObject("Arrow", typeof(RectTransform));
        arrow.transform.SetParent(new GameObject("ArrowTutorial", typeof(RectTransform)).transform, false);
        TutorialComponent_Arrow part = arrow.AddComponent<TutorialComponent_Arrow>();
        part.Arrow_CG = arrow.AddComponent<CanvasGroup>();
        part.Arrow_RT = (RectTransform)arrow.transform;
        part._UsePointing = false;
        Tutorial tutorial = arrow.transform.parent.gameObject.AddComponent<Tutorial>();
        // Two runs check that the arrow reaches alpha 1 and unit scale on the second start too,
        // not only the first.
        for (int run = 1; run <= 2; run++)
        {
            tutorial.StartTutorial();
            Wait(1);
            Assert.True(part.Arrow_CG.alpha == 1 && part.Arrow_RT.localScale == Vector3.one, "run " + run);
            tutorial.FinishTutorial();
            Wait(1);
        }
    }
}
