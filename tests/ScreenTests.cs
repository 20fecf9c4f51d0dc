/*
 * Drives the game in two ways. ScreenTests keeps one LiveHost process open with a country argument
 * and feeds it scripts of wait, tap and show commands, then matches the printed object lines.
 * ScreenRuleTests builds GameObjects in-process, writes their private fields by reflection and
 * advances the static Engine frame by frame with Wait. It belongs to the SettingsEngine
 * collection, so it never runs in parallel with the other in-process tests on that engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 11: the menu's version label and localized title, and the underline of the settings'
// Privacy label, through the host.
public class ScreenTests
{
    /// <summary>
    /// The privacy label's path as show prints it; its underline objects are printed beneath it
    /// under this prefix.
    /// </summary>
    const string Privacy = "PopUp/AdvancedPopUps/SettingsPopUp/Panel/PrivacyButton/Label";

    /// <summary>
    /// Counts lines under the label whose last segment starts with Underline, so a plain Underline
    /// and numbered ones like Underline0 all count. A label whose text fits one line gives 1.
    /// </summary>
    static int Underlines(List<string> screen) { return screen.Count(l => l.StartsWith(Privacy + "/Underline")); }

    [Fact]
    public void Menu_ShowsVersionAndTitleOfTheLanguage_AndPrivacyIsUnderlinedLineByLine()
    {
        // One host serves the whole test, and each later Do continues from the screen the previous
        // one left, so the scripts must run in this order. The ES country is what puts the privacy
        // label into settings later on.
        using var host = new LiveHost(HostRun.NewDataFolder(), null, "--country", "ES");
        // Returns the lines printed by show, each an object path followed by its attributes, which
        // Contains must match exactly.
        List<string> menu = host.Do("wait 8\ntap YesButton\nwait 8\nshow");
        Assert.Contains("MenuCanvas/Version text=\"v 1.3\"", menu);
        // The title follows the chosen language, still English here despite the ES country.
        Assert.Contains("MenuCanvas/Title sprite=title_English", menu);

        // OkButton closes the first popup and FinishTutorial ends level 1's tutorial before
        // SettingsButton is tapped.
        List<string> settings = host.Do("tap OkButton\nwait 1\ntap PlayButton\nwait 3\ntap FinishTutorial\nwait 1\ntap SettingsButton\nwait 2\nshow");
        Assert.Contains(Privacy + " text=\"Privacy\"", settings);
        // In English the label fits one line, so exactly one underline exists.
        Assert.Equal(1, Underlines(settings));

        // "Конфиденциальность" takes two lines of the label: the underlines are made again, one a line.
        settings = host.Do("tap Lang_RU\nwait 3\ntap SettingsButton\nwait 2\nshow");
        Assert.Contains(Privacy + " text=\"Конфиденциальность\"", settings);
        // Keeps each line under the label, cuts it at the first space and takes the last path
        // segment. The result must be exactly Underline0 then Underline1, so any leftover single
        // Underline would make the sequence differ.
        Assert.Equal(new[] { "Underline0", "Underline1" }, settings.Where(l => l.StartsWith(Privacy + "/")).Select(l => l.Split(' ')[0].Split('/').Last()));

        // Back in the menu after choosing Spanish, the title sprite must have followed the
        // language.
        List<string> back = host.Do("tap Lang_ES\nwait 3\ntap BackButton\nwait 5\nshow");
        Assert.Contains("MenuCanvas/Title sprite=title_Spanish", back);
    }
}

// Issue 17: the stars, the standard popup and the toast names, in-process (the engine's static state).
[Collection("SettingsEngine")]
public class ScreenRuleTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so Engine.Start runs before every test, with one
    /// temp folder passed as both arguments.
    /// </summary>
    public ScreenRuleTests()
    {
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "screen-rules");
        System.IO.Directory.CreateDirectory(dir);
        Engine.Start(dir, dir);
    }

    /// <summary>
    /// Writes a private instance field by name. A misspelled name makes GetField return null and
    /// the call throw, so the test fails instead of silently running without that setup.
    /// </summary>
    static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value); }
    /// <summary>
    /// Runs whole frames until the summed FrameTime reaches seconds. For example, with a 0.1 s
    /// frame, Wait(.25f) runs frames at t = 0, .1 and .2, which is three frames.
    /// </summary>
    static void Wait(float seconds) { for (float t = 0; t < seconds; t += Engine.FrameTime) Engine.RunFrame(); }

    [Fact]
    public void Stars_StartedAgainWhileTwinkling_StopAllStillFreezesThem()
    {
        GameObject star = new GameObject("Star");
        // Kept inactive until its animator and steps are set, so the components start with them in
        // place.
        star.SetActive(false);
        Animator animator = star.AddComponent<Animator>();
        StarAnimatorController stars = star.AddComponent<StarAnimatorController>();
        Set(stars, "myAnimator", animator);
        Set(stars, "steps", new List<float> { -.5f, .5f });
        star.SetActive(true);
        // Starts the stars and stops them at once, while they would still be twinkling. After 2.5
        // s of frames the speed must still be 0, so nothing StartAllStars scheduled may restart
        // the animator.
        StarAnimatorController.StartAllStars();
        StarAnimatorController.StopAllStars();
        Wait(2.5f);
        Assert.Equal(0, animator.speed);
        star.SetActive(false);
    }

    // The standard popup with its required parts; the optional title and content panels as given.
    static PopUpObject PopUp(GameObject title, GameObject content, out GameObject main)
    {
        // Builds a popup with only the panels the tests need, each wired to the private field of
        // the same name.
        GameObject go = new GameObject("PopUp");
        PopUpObject popUp = go.AddComponent<PopUpObject>();
        main = new GameObject("MainPanel");
        main.transform.SetParent(go.transform);
        // MainPanel starts inactive; the tests read its activeSelf to tell whether Show opened the
        // popup or a close hid it.
        main.SetActive(false);
        foreach (string panel in new[] { "BackgroundPanel", "YesNoPanel", "OkPanel" })
        {
            GameObject p = new GameObject(panel);
            p.transform.SetParent(main.transform);
            Set(popUp, panel, p);
        }
        Set(popUp, "MainPanel", main);
        // Title and content may be null, which tests the popup without its optional panels.
        Set(popUp, "_TitlePanel", title);
        Set(popUp, "_ContentPanel", content);
        return popUp;
    }

    static PopUpPreset Preset(Action<PopUpResponse> answer)
    {
        // Every test uses these fixed texts and flags, and only the response callback differs.
        return new PopUpPreset { TitleText = "Title", ContentText = "Text", AutoTranslate = false, StopTime = false, DisableBackButton = true, ResponseCallback = answer };
    }

    [Fact]
    public void PopUp_WithoutItsOptionalTitleAndContentPanels_Shows()
    {
        // Even with null title and content panels, Show must still activate MainPanel.
        PopUpObject popUp = PopUp(null, null, out GameObject main);
        popUp.Show(Preset(r => { }));
        Assert.True(main.activeSelf);
    }

    [Fact]
    public void PopUp_ReusedAfterAnAnimatedClose_AnswersItsButtonsAgain()
    {
        PopUpObject popUp = PopUp(new GameObject("Title"), new GameObject("Content"), out GameObject main);
        // With an Animator and its control bool, the close runs through the animator, so frames
        // have to pass before main is checked.
        Set(popUp, "Animator", popUp.gameObject.AddComponent<Animator>());
        Set(popUp, "AnimatorControlBool", "open");
        GameObject flow = new GameObject("GameFlow");
        flow.SetActive(false); // Close unhooks the back key from it
        // GameFlow_Template.i is static; the finally clears it so no other test sees this inactive
        // GameFlow.
        GameFlow_Template.i = flow.AddComponent<GameFlow>();
        var answers = new List<PopUpResponse>();
        try
        {
            // Two rounds: after the first animated close, the second Show must still route OK to
            // the callback. Each round adds one answer.
            for (int shown = 0; shown < 2; shown++)
            {
                // answers.Add is the callback, so each button press appends one PopUpResponse.
                popUp.Show(Preset(answers.Add));
                popUp.ButtonOK();
                Wait(.1f);
                Assert.False(main.activeSelf);
            }
        }
        finally { GameFlow_Template.i = null; }
        Assert.Equal(new[] { PopUpResponse.Ok, PopUpResponse.Ok }, answers);
    }

    [Fact]
    public void ToastSettings_RenamingTheFirstEntryToItsOwnName_AddsNoNumber()
    {
        // Entry 0 renamed to its own alias Pop collides only with itself and keeps Pop. Entry 1
        // renamed to Pop collides with entry 0 and gets the suffix 1.
        ToastSettings toasts = ScriptableObject.CreateInstance<ToastSettings>();
        toasts.Prefabs = new List<ToastPrefab> { new ToastPrefab { Alias = "Pop" }, new ToastPrefab { Alias = "Info" } };
        Assert.Equal("Pop", toasts.CheckPrefabName(0, "Pop"));
        Assert.Equal("Pop1", toasts.CheckPrefabName(1, "Pop"));
    }
}
