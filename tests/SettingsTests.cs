/*
 * Tests the settings popup by running the game host once per step, with a shared data folder so
 * the ProfileFile.dat written by one run is loaded by the next. Each test then checks the printed
 * object lines, the "kind: ..." record lines and the saved JSON. SettingsRuleTests instead drives
 * SoundSource, SoundSystem and Localization in-process: it advances frames with Wait and drains
 * Engine.TakeRecords so each check sees only new records. Lines, Shows, Keys and Type parse the
 * host's text output, and Type turns a word into key taps read from an earlier screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Issue 6: the settings popup (sound, music, notifications, languages, consent) through the host,
// then the rules of SoundSource and Localization in-process.
public class SettingsTests
{
    // A new player: the welcome popup, the first level and its first tutorial done.
    const string NewPlayerInGame = "wait 8\ntap OkButton\nwait 1\ntap PlayButton\nwait 3\ntap FinishTutorial\nwait 1\n";
    /// <summary>
    /// A returning player: no welcome popup and no tutorial, so PlayButton follows the start wait
    /// directly.
    /// </summary>
    const string ReturnInGame = "wait 8\ntap PlayButton\nwait 3\n";

    /// <summary>
    /// Keeps trimmed output lines that start with prefix, in output order, so First and Last are
    /// the earliest and latest such records.
    /// </summary>
    static string[] Lines(string output, string prefix) { return output.Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith(prefix)).ToArray(); }
    /// <summary>
    /// Reads the profile a previous run saved in data; it throws if no run has written it yet.
    /// </summary>
    static JsonElement Profile(string data) { return JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "ProfileFile.dat"))).RootElement; }

    [Fact]
    public void SoundOff_MutesClipsAcrossARestart_AndSoundOnBringsThemBack()
    {
        string data = HostRun.NewDataFolder();
        string first = HostRun.Run(data, NewPlayerInGame + "tap SettingsButton\nwait 2\ntap SoundOff\nwait 1\ntap CloseButton\nwait 2\nshow\n");
        // After sound is turned off, the last click recorded is muted.
        Assert.Equal("sound: click volume=0", Lines(first, "sound:").Last());

        // This run loads the saved profile. Its first show must have SoundOff selected and its
        // first click muted, before SoundOn brings the last click back to volume 1.
        string again = HostRun.Run(data, ReturnInGame + "tap SettingsButton\nwait 2\nshow\ntap SoundOn\nwait 1\ntap CloseButton\nwait 1\nshow\n");
        Assert.Contains("SettingsPopUp/Panel/Audio/SoundOff/Selected", again);
        string[] sounds = Lines(again, "sound:");
        Assert.Equal("sound: click volume=0", sounds.First());
        Assert.Equal("sound: click volume=1", sounds.Last());
    }

    [Fact]
    public void MusicOff_IsKeptAcrossARestart_LeavesSoundsAlone_AndMusicOnBringsItBack()
    {
        string data = HostRun.NewDataFolder();
        string first = HostRun.Run(data, NewPlayerInGame + "tap SettingsButton\nwait 2\ntap MusicOff\nwait 1\ntap CloseButton\nwait 2\nshow\n");
        Assert.Equal("sound: click volume=1", Lines(first, "sound:").Last());
        // Music off leaves clicks at volume 1 and is saved as _masterMusicVolume 0 in the
        // profile's Settings.
        Assert.Equal(0, Profile(data).GetProperty("Settings").GetProperty("_masterMusicVolume").GetSingle());

        string again = HostRun.Run(data, ReturnInGame + "tap SettingsButton\nwait 2\nshow\ntap MusicOn\nwait 1\ntap CloseButton\nwait 1\n");
        Assert.Contains("SettingsPopUp/Panel/Audio/MusicOff/Selected", again);
        Assert.Equal(1, Profile(data).GetProperty("Settings").GetProperty("_masterMusicVolume").GetSingle());
    }

    [Fact]
    public void Notifications_PauseSchedulesTheReminderOnlyWhileOn_AndResumeCancelsIt()
    {
        string data = HostRun.NewDataFolder();
        // {0} is filled with Off, then On. Each round closes settings, then pauses and resumes the
        // app.
        const string Toggle = "tap SettingsButton\nwait 2\ntap Notifications{0}\nwait 1\ntap CloseButton\nwait 2\npause\nwait 1\nresume\nwait 1\n";
        string output = HostRun.Run(data, NewPlayerInGame + string.Format(Toggle, "Off") + string.Format(Toggle, "On") + "show\n");
        // The start's OnApplicationPause(false) is ignored; only the pause with notifications on schedules.
        string[] notifications = Lines(output, "notification:");
        // In order: a cancel all, then reminder #1 with its text, scheduled by the second round's
        // pause, then its cancel on the resume that follows.
        Assert.Equal(3, notifications.Length);
        Assert.Equal("notification: cancel all", notifications[0]);
        Assert.StartsWith("notification: #1 in ", notifications[1]);
        Assert.EndsWith("New words are waiting for you!", notifications[1]);
        Assert.Equal("notification: cancel #1", notifications[2]);
    }

    [Fact]
    public void LangES_DropsTheLevel_TurnsTheScreenSpanish_AndPlaysTheSpanishHistoryAndWords()
    {
        string data = HostRun.NewDataFolder();
        // The first run only shows level 1, so Type can read its keyboard. The second run's taps
        // rely on the same key layout when the level is replayed.
        string first = HostRun.Run(data, NewPlayerInGame + "show\n");
        // Solves level 1, continues to level 2, chooses Spanish, chooses Spanish again once it is
        // already chosen, then closes, goes back and plays.
        string output = HostRun.Run(data, ReturnInGame + "tap FinishTutorial\nwait 1\n" + Type(first, "SUNFLOWER") + "wait 6\ntap ContinueButton\nwait 5\n" +
            "tap SettingsButton\nwait 2\ntap Lang_ES\nwait 3\nshow\ntap SettingsButton\nwait 2\ntap Lang_ES\nwait 2\nshow\n" +
            "tap CloseButton\nwait 2\ntap BackButton\nwait 5\ntap PlayButton\nwait 5\nshow\n");

        // Lang_ES closes the panel; again, the language already chosen, it leaves the reopened panel open, in Spanish.
        string[] shows = Shows(output);
        Assert.DoesNotContain("SettingsPopUp", shows[0]);
        Assert.Contains("SettingsPopUp/Panel/Title text=\"Ajustes\"", shows[1]);
        Assert.Contains("SoundOn/Label text=\"Sonido\"", shows[1]);
        // The settings popup is never printed with its English title anywhere in this run.
        Assert.DoesNotContain("text=\"Settings\"", output);

        JsonElement profile = Profile(data);
        // ChosenLanguage is saved as the SystemLanguage enum's integer value.
        Assert.Equal((int)SystemLanguage.Spanish, profile.GetProperty("Settings").GetProperty("ChosenLanguage").GetInt32());
        // The English history keeps both levels played: level 1 won, level 2 left when the
        // language changed.
        JsonElement[] english = profile.GetProperty("history_EN").EnumerateArray().ToArray();
        Assert.Equal(2, english.Length);
        Assert.Equal(1, english[0].GetProperty("Beated").GetSingle());
        Assert.True(english[1].GetProperty("LevelAborted").GetBoolean()); // level 2, dropped unwon
        Assert.Equal(0, english[1].GetProperty("Beated").GetSingle());

        // The next level comes from the Spanish history (level 1 again) with its WORD_ES, GIRASOL.
        string last = shows[2];
        Assert.Contains("Picture1 sprite=sun", last);
        // Box6 present and Box7 absent mean exactly seven boxes, numbered from 0, which is the
        // length of GIRASOL.
        Assert.Contains("Preview/Box6 ", last);
        Assert.DoesNotContain("Preview/Box7 ", last);
        // The keyboard may hold extra letters, so the test only checks that every letter of the
        // word appears on some key.
        string keys = string.Concat(Keys(last));
        Assert.All("GIRASOL", c => Assert.Contains(c, keys));
    }

    [Fact]
    public void PrivacyButton_OnlyForAnEuPlayer_AsksAgain_KeepsTheAnswer_AndTellsTheMediation()
    {
        // With the US country, settings shows its CloseButton but no PrivacyButton.
        string other = HostRun.Run(HostRun.NewDataFolder(), NewPlayerInGame + "tap SettingsButton\nwait 2\nshow\n", "--country", "US");
        Assert.Contains("SettingsPopUp/Panel/CloseButton", other);
        Assert.DoesNotContain("PrivacyButton", other);

        string data = HostRun.NewDataFolder();
        // With ES, a question with a YesButton comes first and is answered Yes. The rest of
        // NewPlayerInGame follows, with its leading wait 8 cut off because it was already waited.
        string eu = HostRun.Run(data, "wait 8\ntap YesButton\nwait 2\n" + NewPlayerInGame.Substring("wait 8\n".Length) +
            "tap SettingsButton\nwait 2\nshow\ntap PrivacyButton\nwait 2\ntap NoButton\nwait 2\nshow\n", "--country", "ES");
        Assert.Contains("SettingsPopUp/Panel/PrivacyButton sprite=", eu);
        // GDPRAnswer is saved as the enum's integer value.
        Assert.Equal((int)GDPRAnswerEnum.AnswerNo, Profile(data).GetProperty("GDPRAnswer").GetInt32());
        // The last five consent records follow the No answer, one per ad network in this order.
        // Taking them from the end skips the ones sent after the earlier Yes.
        string[] consent = Lines(eu, "ad: consent");
        Assert.Equal(new[] { "ad: consent AppLovin has user consent=False", "ad: consent IronSource consent=False",
            "ad: consent Tapjoy subject to GDPR=True", "ad: consent Tapjoy user consent=0", "ad: consent UnityAds GDPR consent=False" },
            consent.Skip(consent.Length - 5));
        Assert.Contains("ad: consent UnityAds GDPR consent=True", consent); // the first answer, Yes
    }

    // What each `show` printed: its objects, then its records ("kind: ...").
    static string[] Shows(string output)
    {
        var shows = new List<string>();
        // Starts true, so the first object line opens the first show.
        bool records = true;
        foreach (string line in output.Split('\n', StringSplitOptions.RemoveEmptyEntries))
        {
            // A line whose first word ends in ':' is a record, such as "sound: click volume=1".
            bool record = line.Split(' ')[0].EndsWith(":");
            if (record && shows.Count == 0) continue; // a tap's complaint before the first show
            // An object line after records starts a new show. For example, the lines a, "sound:
            // x", b give two entries: "a\nsound: x\n" and "b\n".
            if (records && !record) shows.Add("");
            shows[shows.Count - 1] += line + "\n";
            records = record;
        }
        return shows.ToArray();
    }

    // The letters of the keyboard on a screen, by key index.
    static List<string> Keys(string screen)
    {
        var keys = new List<string>();
        // The key's letter is the sprite name after one lowercase letter and an underscore; for
        // example, Key3/Back sprite=k_S puts S at index 3.
        foreach (Match m in Regex.Matches(screen, @"Canvas/Keyboard/Key(\d+)/Back sprite=[a-z]_(\S+)"))
        {
            int i = int.Parse(m.Groups[1].Value);
            while (keys.Count <= i) keys.Add(null);
            keys[i] = m.Groups[2].Value;
        }
        return keys;
    }

    // The taps that type word on the keyboard of screen, each key once.
    static string Type(string screen, string word)
    {
        List<string> keys = Keys(screen);
        string taps = "";
        foreach (char c in word)
        {
            // Takes the first key still holding the letter and clears it, so a repeated letter
            // uses another key. A letter that is on no key gives -1, the indexer throws, and the
            // test fails.
            int i = keys.IndexOf(c.ToString());
            keys[i] = null;
            taps += "tap Key" + i + "\n";
        }
        return taps;
    }
}

// The in-process rules share the engine's and the localization's static state: they run alone.
[CollectionDefinition("SettingsEngine", DisableParallelization = true)]
public class SettingsEngineCollection { }

[Collection("SettingsEngine")]
public class SettingsRuleTests
{
    /// <summary>
    /// Runs before each test: the engine starts on one temp folder, passed as both arguments.
    /// </summary>
    public SettingsRuleTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "settings-rules");
        Directory.CreateDirectory(dir);
        Engine.Start(dir, dir);
    }

    static SoundSource Channel(QueueBehaviour byDefault)
    {
        // Builds one channel on its own AudioSource at volume 1. byDefault is returned to the
        // channel as the default queue behaviour.
        GameObject go = new GameObject("Channel");
        SoundSystem.ChangeVolumeHandler volume = null;
        SoundSource channel = go.AddComponent<SoundSource>();
        channel.Initialize(go.AddComponent<AudioSource>(), 1, ref volume, () => byDefault);
        // Drops records made during setup, so Played sees only what the test plays.
        Engine.TakeRecords();
        return channel;
    }

    static SoundConfig Clip(string name, QueueBehaviour queue, float fadeIn = 0, float fadeOut = 0, float volume = 1)
    {
        // Every clip is 1 s long, so with no new plays a channel frees up after about one second
        // of frames.
        return new SoundConfig(new AudioClip { name = name, length = 1 }, volume, 1, fadeIn, fadeOut, queue, null, name);
    }

    static void Wait(float seconds) { for (float t = 0; t < seconds; t += Engine.FrameTime) Engine.RunFrame(); }
    /// <summary>
    /// Takes and clears the records, keeping the clip name, which is the second word of "sound:
    /// name ...".
    /// </summary>
    static string[] Played() { return Engine.TakeRecords().Where(r => r.StartsWith("sound: ")).Select(r => r.Split(' ')[1]).ToArray(); }

    [Fact]
    public void SoundSource_ABusyChannelQueuesPlaysOverOrDiscards_AsTheClipOrTheDefaultSays()
    {
        // The channel's default is Discard, so the Use_Default clip is dropped along with the
        // Discard one while the first clip plays. Only the Queue clip waits.
        SoundSource channel = Channel(QueueBehaviour.Discard);
        channel.PlayClip(Clip("a", QueueBehaviour.NoQueue));
        channel.PlayClip(Clip("queued", QueueBehaviour.Queue));
        channel.PlayClip(Clip("discarded", QueueBehaviour.Discard));
        channel.PlayClip(Clip("default", QueueBehaviour.Use_Default));
        Assert.Equal(new[] { "a" }, Played());
        Assert.Single(channel.Queue);
        // 2 s remain: the playing clip's 1 s plus the queued clip's 1 s.
        Assert.Equal(2f, channel.TimeRemaining(), 1);

        Wait(1.2f); // a ends: the queued clip plays
        Assert.Equal(new[] { "queued" }, Played());
        Assert.Empty(channel.Queue);

        // NoQueue starts at once over the busy channel instead of waiting.
        channel.PlayClip(Clip("over", QueueBehaviour.NoQueue));
        Assert.Equal(new[] { "over" }, Played());
        Assert.Equal("over", channel.LastClipPlayed.Alias);
        Wait(1.2f);
        // Once over has ended the channel is free, and the empty queue starts nothing.
        Assert.False(channel.InUse);
        Assert.Empty(Played());
    }

    [Fact]
    public void SoundSource_FadesInToTheClipsVolume_OutAtItsEnd_AndStopPlayingFadesOutThenStops()
    {
        SoundSource channel = Channel(QueueBehaviour.NoQueue);
        // Fades in over 0.5 s from 0 to the clip's 0.8, which is partway at 0.25 s and full by 0.6
        // s. The fade out takes the last 0.3 s of the 1 s clip, so volume is 0 after 1.15 s in
        // all.
        channel.PlayClip(Clip("f", QueueBehaviour.NoQueue, fadeIn: .5f, fadeOut: .3f, volume: .8f));
        Assert.Equal(0, channel.AudioSource.volume);
        Wait(.25f);
        Assert.InRange(channel.AudioSource.volume, .1f, .7f);
        Wait(.35f);
        Assert.Equal(.8f, channel.AudioSource.volume, 3);
        Wait(.25f); // the fade out began at 0.7 s
        Assert.InRange(channel.AudioSource.volume, .05f, .75f);
        Wait(.3f);
        Assert.Equal(0, channel.AudioSource.volume);

        bool stopped = false;
        channel.PlayClip(Clip("g", QueueBehaviour.NoQueue, volume: .2f));
        // The second argument is the target: after the 0.2 s fade, AudioVolume holds 0.6, above
        // the clip's own 0.2.
        channel.FadeTo(.2f, .6f);
        Wait(.3f);
        Assert.Equal(.6f, channel.AudioVolume, 3);
        channel.FadeTo(.2f, .3f); // down, to the level asked
        Wait(.3f);
        Assert.Equal(.3f, channel.AudioVolume, 3);
        // Stops with a 0.2 s fade. The callback has not run at 0.1 s, and by 0.3 s it has run and
        // the channel is free and silent.
        channel.StopPlaying(.2f, () => stopped = true);
        Wait(.1f);
        Assert.False(stopped);
        Wait(.2f);
        Assert.True(stopped);
        Assert.False(channel.InUse);
        Assert.Equal(0, channel.AudioSource.volume);
    }

    [Fact]
    public void SoundSystem_ThePlayersVolumesReachTheSoundAndTheMusicChannelsApart()
    {
        GameObject go = new GameObject("SoundSystem");
        // Kept inactive until the store's clips and the SoundSystem's Settings are set.
        // SoundSystem.i is cleared before and after, so no other test sees this instance.
        go.SetActive(false);
        SoundStoreSettings clips = ScriptableObject.CreateInstance<SoundStoreSettings>();
        clips.Sounds = new List<SoundParity> { new SoundParity(new AudioClip { name = "click" }) };
        clips.Musics = new List<MusicParity> { new MusicParity(new AudioClip { name = "song" }) };
        SoundStore store = go.AddComponent<SoundStore>();
        typeof(SoundStore).GetField("SoundStoreSettings_Object", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(store, clips);
        SoundSystem.i = null;
        SoundSystem sound = go.AddComponent<SoundSystem>();
        sound.Settings = ScriptableObject.CreateInstance<SoundSettings>();
        go.SetActive(true);
        try
        {
            // Music, played with true, takes the second volume and sounds take the first. So (1,
            // 0) gives song 0 and click 1, and (0, 1) swaps them.
            sound.InitializeVolumes(1, 0);
            sound.PlayClipAlias("song", true);
            sound.PlayClipAlias("click");
            sound.InitializeVolumes(0, 1);
            sound.PlayClipAlias("song", true);
            sound.PlayClipAlias("click");
            Assert.Equal(new[] { "song volume=0", "click volume=1", "song volume=1", "click volume=0" },
                Engine.TakeRecords().Select(r => r.Substring("sound: ".Length)));
        }
        finally { SoundSystem.i = null; }
    }

    /// <summary>
    /// Loads Localization's static tables from a template CSV and a child CSV whose header rows
    /// name the language codes. The returned prefs let a test set fonts afterwards.
    /// </summary>
    static LocalizationPrefs Tables(string template, string child, SystemLanguage selected)
    {
        LocalizationPrefs prefs = ScriptableObject.CreateInstance<LocalizationPrefs>();
        prefs.selectedLanguage = selected;
        prefs.FontFormats = new fontformatWrapper[0];
        Localization.Initialize(prefs, new TextAsset(template), new TextAsset(child));
        return prefs;
    }

    [Fact]
    public void Localization_LanguageCodes_AndTheFallbacksToEnglish()
    {
        // Both tables have EN, ES and RU columns, and Russian is selected.
        Tables("KEY,EN,ES,RU\nHI,Hi,Hola,Привет\n", "KEY,EN,ES,RU\n", SystemLanguage.Russian);

        // Two- and three-letter codes name the same language. An unknown code gives Unknown and
        // the single code UNK.
        Assert.Equal(SystemLanguage.Spanish, Localization.StringToLanguage("SPA"));
        Assert.Equal(SystemLanguage.Unknown, Localization.StringToLanguage("XX"));
        Assert.Equal(new[] { "ES", "SPA" }, Localization.LanguageShortCodes("ES"));
        Assert.Equal(new[] { "UNK" }, Localization.LanguageShortCodes("XX"));
        Assert.True(Localization.AreTheseSameLanguageStrings("DE", "GER"));
        Assert.Equal(new[] { "EN", "ES", "RU" }, Localization.GetAllLanguages().OrderBy(s => s));
        // RUS counts as present because RU is a column.
        Assert.True(Localization.IsLanguagePresent("RUS"));
        Assert.False(Localization.IsLanguagePresent("IT"));

        // The child adds an ES column with ONLY_ES, and Italian, which neither table has, is
        // selected.
        Tables("KEY,EN\nHI,Hi\n", "KEY,ES\nONLY_ES,Solo\n", SystemLanguage.Italian);
        // A row with neither the language nor English: Translate answers the language error and
        // TranslateNoError the key, as it does for a missing key; a row with English gives English.
        Assert.Equal("[er1]", Localization.Translate("ONLY_ES"));
        Assert.Equal("ONLY_ES", Localization.TranslateNoError("ONLY_ES"));
        Assert.Equal("NOPE", Localization.TranslateNoError("NOPE"));
        Assert.Equal("Hi", Localization.TranslateNoError("HI"));
    }

    [Fact]
    public void Localization_LowerCaseCodesAndTraditionalChinese_FindTheirLanguageAndFont()
    {
        // Fonts keyed by language under the alias title, set on the prefs after Initialize.
        var fonts = new FontLanguage_Dictionary();
        fonts.Add(SystemLanguage.ChineseTraditional, new Font { name = "hant" });
        Tables("KEY,EN,ZH-HANT\nHI,Hi,你好\n", "KEY,EN\n", SystemLanguage.English).FontFormats =
            new[] { new fontformatWrapper { fonts = fonts, formatAlias = "title" } };

        // Lowercase codes and full English names are both accepted.
        Assert.Equal(SystemLanguage.Spanish, Localization.StringToLanguage("es"));
        Assert.Equal(SystemLanguage.English, Localization.StringToLanguage("English"));
        // zh-hant selects the ZH-HANT column, so HI gives its text.
        Localization.ChangeLanguage("zh-hant");
        Assert.Equal("你好", Localization.Translate("HI"));
        // The table's language by the code GetAllLanguages gives it.
        Assert.Equal(new[] { "EN", "ZH-T" }, Localization.GetAllLanguages());
        // Get_Font takes that ZH-T code and the alias and finds the font added for
        // ChineseTraditional.
        Assert.Equal("hant", Localization.Get_Font("ZH-T", "title").name);
    }

    [Fact]
    public void LocalizationText_WithAMissingKey_KeepsItsText_AndLogsTheError()
    {
        Tables("KEY,EN,ES\nHI,Hi,Hola\n", "KEY,EN\n", SystemLanguage.Spanish);
        GameObject go = new GameObject("Label");
        // Kept inactive until the missing key and the starting text are set, because activation is
        // when the component translates. Auto font is off, so no font is needed.
        go.SetActive(false);
        LocalizationText text = go.AddComponent<LocalizationText>();
        typeof(LocalizationText).GetField("Key", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(text, "<MISSING>");
        typeof(LocalizationText).GetField("UseAutoFont", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(text, false);
        text.text = "As built";

        // Console.Error is redirected to catch the error message and is restored in finally even
        // if activation throws.
        TextWriter stderr = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { go.SetActive(true); }
        finally { Console.SetError(stderr); }

        // A missing key leaves the text as it was set, and only the error is logged.
        Assert.Equal("As built", text.text);
        Assert.Contains("Localization Error: Key not found: <MISSING>", log.ToString());
        text.Translate("HI"); // a key that exists replaces it
        Assert.Equal("Hola", text.text);
        go.SetActive(false);
    }
}
