using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
    const string Template = "KEY,EN,ES,FR\nHELLO,Hello,Hola,\nBYE,Bye,Adios,Au revoir\nCOINS,You have #1# coins,Tienes #1# monedas,\n";
    const string Child = "KEY,EN,ES\nBYE,Goodbye,Chao\n";

    [Fact]
    public void Parser_ReadsHeaderLanguagesAndFillsEmptyCellsWithEnglish()
    {
        Dictionary<string, Dictionary<SystemLanguage, string>> dict = null;
        List<SystemLanguage> languages = null;
        LoadCSVLoader.CalculateDictAndLanguages(Template, (d, l) => { dict = d; languages = l; });

        Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.Spanish, SystemLanguage.French }, languages);
        Assert.Equal("Hola", dict["HELLO"][SystemLanguage.Spanish]);
        Assert.Equal("Hello", dict["HELLO"][SystemLanguage.French]);
        Assert.Equal("Au revoir", dict["BYE"][SystemLanguage.French]);
    }

    [Fact]
    public void Translate_ChildRowsWin_SubstitutesValues_AndAnswersUnknownKeys()
    {
        LocalizationPrefs prefs = ScriptableObject.CreateInstance<LocalizationPrefs>();
        prefs.selectedLanguage = SystemLanguage.Spanish;
        Localization.Initialize(prefs, new TextAsset(Template), new TextAsset(Child));

        Assert.Equal("Chao", Localization.Translate("BYE"));
        // The child's row replaces the template's whole row: a language it lacks falls back to English.
        Assert.Equal("Goodbye", Localization.Translate("BYE", SystemLanguage.French));
        Assert.Equal("Tienes 7 monedas", Localization.Translate("COINS", "7"));
        Assert.Equal("[er2]", Localization.Translate("NOPE"));
        Assert.Contains(SystemLanguage.French, Localization.GetAllSystemLanguages());
    }
}
