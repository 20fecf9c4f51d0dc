using System.Collections.Generic;
using System.Linq;
using Xunit;

// Issue 11: the menu's version label and localized title, and the underline of the settings'
// Privacy label, through the host.
public class ScreenTests
{
    const string Privacy = "PopUp/AdvancedPopUps/SettingsPopUp/Panel/PrivacyButton/Label";

    static int Underlines(List<string> screen) { return screen.Count(l => l.StartsWith(Privacy + "/Underline")); }

    [Fact]
    public void Menu_ShowsVersionAndTitleOfTheLanguage_AndPrivacyIsUnderlinedLineByLine()
    {
        using var host = new LiveHost(HostRun.NewDataFolder(), null, "--country", "ES");
        List<string> menu = host.Do("wait 8\ntap YesButton\nwait 8\nshow");
        Assert.Contains("MenuCanvas/Version text=\"v 1.3\"", menu);
        Assert.Contains("MenuCanvas/Title sprite=title_English", menu);

        List<string> settings = host.Do("tap OkButton\nwait 1\ntap PlayButton\nwait 3\ntap FinishTutorial\nwait 1\ntap SettingsButton\nwait 2\nshow");
        Assert.Contains(Privacy + " text=\"Privacy\"", settings);
        Assert.Equal(1, Underlines(settings));

        // "Конфиденциальность" takes two lines of the label: the underlines are made again, one a line.
        settings = host.Do("tap Lang_RU\nwait 3\ntap SettingsButton\nwait 2\nshow");
        Assert.Contains(Privacy + " text=\"Конфиденциальность\"", settings);
        Assert.Equal(new[] { "Underline0", "Underline1" }, settings.Where(l => l.StartsWith(Privacy + "/")).Select(l => l.Split(' ')[0].Split('/').Last()));

        List<string> back = host.Do("tap Lang_ES\nwait 3\ntap BackButton\nwait 5\nshow");
        Assert.Contains("MenuCanvas/Title sprite=title_Spanish", back);
    }
}
