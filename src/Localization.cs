using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class Localization
{
    static readonly string pathEditor_Template = "Assets/CysazoLocalization/Resources/Localization_Template.csv";
    static readonly string pathEditor_Child = "Assets/CysazoLocalization/Resources/Localization_Child.csv";

    static readonly string path_Resources = "Localization_Template";
    static readonly string path_Child_Resources = "Localization_Child";
    public static bool Initilized = false;

    public static Action AfterInitialize;
    
    static readonly SystemLanguage defaultLanguage = SystemLanguage.English;



    static readonly string prefsPathFromResources = "LocalizationPrefs";
    static readonly string prefsPath = "Assets/CysazoLocalization/Resources/LocalizationPrefs.asset";

    //******************************************************************************************
    //Class Instance
    [SerializeField]
    LocalizationPrefs _myPrefs = null;
    public LocalizationPrefs myPreferences
    {
        get
        {
            if (_myPrefs == null)
                InitializeSelectedLanguage(() => {
                    if (loader != null)
                    {
                        GameObject.DestroyImmediate(loader.gameObject);
                        loader = null;
                    }
                });
            return _myPrefs;
        }
    }

    public static SystemLanguage SelectedLanguage
    {
        get {

            if (local == null && GameFlow_Template.i != null)
                GameFlow_Template.i.InitializeLocalization();

            if (local.myPreferences == null && GameController_Template.i != null)
                return GameController_Template.i.Test_Language;

            return local.myPreferences.selectedLanguage;
        }
    }


    Dictionary<string, Dictionary<SystemLanguage, string>> dict;

    List<SystemLanguage> AvalaibleLanguages;

    static readonly Dictionary<SystemLanguage, string[]> ToShort = new Dictionary<SystemLanguage, string[]>
    {
        {SystemLanguage.Afrikaans ,     new string[] {"AF","AFR"}},
        {SystemLanguage.Arabic,         new string[] {"AR","ARA"}},
        {SystemLanguage.Basque,         new string[] {"EU","BAQ" ,"BAS", "EUS"}},
        {SystemLanguage.Belarusian,     new string[] {"BE","BEL"}},
        {SystemLanguage.Bulgarian,      new string[] {"BG","BUL"}},
        {SystemLanguage.Catalan,        new string[] {"CA","CAT"}},
        {SystemLanguage.Chinese,        new string[] {"ZH","CHI","ZHO"}},
        {SystemLanguage.Czech,          new string[] {"CS","CZE","CZ","CES"}},
        {SystemLanguage.Danish,         new string[] {"DA","DAN"}},
        {SystemLanguage.Dutch,          new string[] {"NL","DUT","NLD"}},
        {SystemLanguage.English,        new string[] {"EN","ENG"}},
        {SystemLanguage.Estonian,       new string[] {"ET","EST"}},
        {SystemLanguage.Faroese,        new string[] {"FO","FAO"}},
        {SystemLanguage.Finnish,        new string[] {"FI","FIN" }},
        {SystemLanguage.French,         new string[] {"FR","FRE","FRA"}},
        {SystemLanguage.German,         new string[] {"DE","DEU","GER"}},
        {SystemLanguage.Greek,          new string[] {"EL","GRC","GRE","GRK","ELL"}},
        {SystemLanguage.Hebrew,         new string[] {"HE","HEB"}},
        {SystemLanguage.Hungarian,          new string[] {"HU","HUN" }},
        {SystemLanguage.Icelandic,          new string[] {"IS","ICE","ISL"  }},
        {SystemLanguage.Indonesian,         new string[] {"ID","IND"}},
        {SystemLanguage.Italian,            new string[] {"IT","ITA" }},
        {SystemLanguage.Japanese,           new string[] {"JA" , "JP","JPN" }},
        {SystemLanguage.Korean,             new string[] {"KO","KOR"}},
        {SystemLanguage.Latvian,            new string[] {"LV","LAV"}},
        {SystemLanguage.Lithuanian,         new string[] {"LT","LIT" }},
        {SystemLanguage.Norwegian,          new string[] {"NO","NOR"}},
        {SystemLanguage.Polish,             new string[] {"PL","POL"}},
        {SystemLanguage.Portuguese,         new string[] {"PT","POR"}},
        {SystemLanguage.Romanian,           new string[] {"RO","RON","RUM"}},
        {SystemLanguage.Russian,            new string[] {"RU","RUS"}},
        {SystemLanguage.SerboCroatian,      new string[] {"SH","HBS" , "SRP" , "SCC"}},
        {SystemLanguage.Slovak,             new string[] {"SK","SLK" , "SLO"}},
        {SystemLanguage.Slovenian,          new string[] {"SL","SLV"}},
        {SystemLanguage.Spanish,            new string[] {"ES","SPA"}},
        {SystemLanguage.Swedish,            new string[] {"SV","SWE"}},
        {SystemLanguage.Thai,               new string[] {"TH","THA"}},
        {SystemLanguage.Turkish,            new string[] {"TR","TUR"}},
        {SystemLanguage.Ukrainian,          new string[] {"UK","UKR"}},
        {SystemLanguage.Vietnamese,         new string[] {"VI","VIE"}},
        {SystemLanguage.ChineseSimplified,  new string[] {"ZH-S","ZH-HANS" }},
        {SystemLanguage.ChineseTraditional, new string[] {"ZH-T","ZH-HANT" }},
        {SystemLanguage.Unknown, new string[] {"UNK" } }
    };
    static readonly Dictionary<string, SystemLanguage> ToLanguage = new Dictionary<string, SystemLanguage>
    {
        {"AF" ,         SystemLanguage.Afrikaans },
        {"AFR",         SystemLanguage.Afrikaans },
        {"AR" ,         SystemLanguage.Arabic},
        {"ARA",         SystemLanguage.Arabic},
        {"EU"  ,        SystemLanguage.Basque },
        {"BAQ" ,        SystemLanguage.Basque },
        {"BAS" ,        SystemLanguage.Basque },
        {"EUS" ,        SystemLanguage.Basque },
        {"BE"  ,        SystemLanguage.Belarusian },
        {"BEL" ,        SystemLanguage.Belarusian },
        {"BG"  ,        SystemLanguage.Bulgarian },
        {"BUL" ,        SystemLanguage.Bulgarian },
        {"CA"  ,        SystemLanguage.Catalan },
        {"CAT" ,        SystemLanguage.Catalan },
        {"ZH"  ,        SystemLanguage.Chinese },
        {"CHI" ,        SystemLanguage.Chinese },
        {"ZHO" ,        SystemLanguage.Chinese },
        {"CS"  ,        SystemLanguage.Czech},
        {"CZE" ,        SystemLanguage.Czech},
        {"CZ" ,        SystemLanguage.Czech},
        {"CES" ,        SystemLanguage.Czech},
        {"DA"  ,        SystemLanguage.Danish },
        {"DAN" ,        SystemLanguage.Danish },
        {"NL"  ,        SystemLanguage.Dutch },
        {"DUT" ,        SystemLanguage.Dutch },
        {"NLD" ,        SystemLanguage.Dutch },
        {"EN"  ,        SystemLanguage.English},
        {"ENG" ,        SystemLanguage.English},
        {"ET"  ,        SystemLanguage.Estonian},
        {"EST" ,        SystemLanguage.Estonian},
        {"FO"  ,        SystemLanguage.Faroese },
        {"FAO" ,        SystemLanguage.Faroese },
        {"FI"  ,        SystemLanguage.Finnish },
        {"FIN" ,        SystemLanguage.Finnish },
        {"FR"  ,        SystemLanguage.French},
        {"FRE" ,        SystemLanguage.French},
        {"FRA" ,        SystemLanguage.French},
        {"DE"  ,        SystemLanguage.German},
        {"DEU" ,        SystemLanguage.German},
        {"GER" ,        SystemLanguage.German},
        {"EL"  ,        SystemLanguage.Greek },
        {"GRC" ,        SystemLanguage.Greek },
        {"GRE" ,        SystemLanguage.Greek },
        {"GRK" ,        SystemLanguage.Greek },
        {"ELL" ,        SystemLanguage.Greek },
        {"HE" ,         SystemLanguage.Hebrew },
        {"HEB" ,        SystemLanguage.Hebrew },
        {"HU"  ,        SystemLanguage.Hungarian },
        {"HUN" ,        SystemLanguage.Hungarian },
        {"IS"  ,        SystemLanguage.Icelandic },
        {"ICE" ,        SystemLanguage.Icelandic },
        {"ISL" ,        SystemLanguage.Icelandic },
        {"ID"  ,        SystemLanguage.Indonesian },
        {"IND" ,        SystemLanguage.Indonesian },
        {"IT"  ,        SystemLanguage.Italian },
        {"ITA" ,        SystemLanguage.Italian },
        {"JA"  ,        SystemLanguage.Japanese },
        {"JP" ,         SystemLanguage.Japanese },
        {"JPN" ,        SystemLanguage.Japanese },
        {"KO"  ,        SystemLanguage.Korean },
        {"KOR" ,        SystemLanguage.Korean },
        {"LV"  ,        SystemLanguage.Latvian },
        {"LAV" ,        SystemLanguage.Latvian },
        {"LT"  ,        SystemLanguage.Lithuanian },
        {"LIT" ,        SystemLanguage.Lithuanian },
        {"NO"  ,        SystemLanguage.Norwegian },
        {"NOR" ,        SystemLanguage.Norwegian },
        {"PL"  ,        SystemLanguage.Polish },
        {"POL" ,        SystemLanguage.Polish },
        {"PT"  ,        SystemLanguage.Portuguese },
        {"POR" ,        SystemLanguage.Portuguese },
        {"RO"  ,        SystemLanguage.Romanian },
        {"RON" ,        SystemLanguage.Romanian },
        {"RUM" ,        SystemLanguage.Romanian },
        {"RU"  ,        SystemLanguage.Russian },
        {"RUS" ,        SystemLanguage.Russian },
        {"SH"  ,        SystemLanguage.SerboCroatian},
        {"HBS" ,        SystemLanguage.SerboCroatian },
        {"SRP" ,        SystemLanguage.SerboCroatian },
        {"SCC" ,        SystemLanguage.SerboCroatian },
        {"SK"  ,        SystemLanguage.Slovak },
        {"SLK" ,        SystemLanguage.Slovak },
        {"SLO" ,        SystemLanguage.Slovak },
        {"SL"  ,        SystemLanguage.Slovenian},
        {"SLV" ,        SystemLanguage.Slovenian},
        {"ES"  ,        SystemLanguage.Spanish},
        {"SPA" ,        SystemLanguage.Spanish},
        {"SV"  ,        SystemLanguage.Swedish },
        {"SWE" ,        SystemLanguage.Swedish },
        {"TH"  ,        SystemLanguage.Thai },
        {"THA" ,        SystemLanguage.Thai },
        {"TR"  ,        SystemLanguage.Turkish },
        {"TUR" ,        SystemLanguage.Turkish },
        {"UK"  ,        SystemLanguage.Ukrainian },
        {"UKR" ,        SystemLanguage.Ukrainian },
        {"VI"  ,        SystemLanguage.Vietnamese },
        {"VIE" ,        SystemLanguage.Vietnamese },
        {"ZH-S" ,       SystemLanguage.ChineseSimplified },
        {"ZH-HANS" ,    SystemLanguage.ChineseSimplified },
        {"ZH-T" ,       SystemLanguage.ChineseTraditional },
        {"ZH-HANT" ,    SystemLanguage.ChineseTraditional },
        {"UNK" ,        SystemLanguage.Unknown },
        // FULLNAME
        {"Afrikaans" ,    SystemLanguage.Afrikaans },
        {"Arabic",        SystemLanguage.Arabic },
        {"Basque" ,       SystemLanguage.Basque },
        {"Belarusian",    SystemLanguage.Belarusian },
        {"Bulgarian" ,    SystemLanguage.Bulgarian },
        {"Catalan",       SystemLanguage.Catalan },
        {"Chinese" ,      SystemLanguage.Chinese },
        {"Czech" ,        SystemLanguage.Czech },
        {"Danish" ,       SystemLanguage.Danish },
        {"Dutch" ,        SystemLanguage.Dutch },
        {"English" ,      SystemLanguage.English },
        {"Estonian" ,     SystemLanguage.Estonian },
        {"Faroese" ,      SystemLanguage.Faroese },
        {"Finnish" ,      SystemLanguage.Finnish },
        {"French" ,       SystemLanguage.French },
        {"German" ,       SystemLanguage.German },
        {"Greek" ,        SystemLanguage.Greek },
        {"Hebrew",      SystemLanguage.Hebrew },
        {"Hugarian" ,   SystemLanguage.Hungarian },
        {"Hungarian" ,  SystemLanguage.Hungarian },
        {"Icelandic" ,  SystemLanguage.Icelandic },
        {"Indonesian" , SystemLanguage.Indonesian },
        {"Italian" ,    SystemLanguage.Italian },
        {"Japanese" ,   SystemLanguage.Japanese },
        {"Korean",      SystemLanguage.Korean },
        {"Latvian" ,    SystemLanguage.Latvian },
        {"Lithuanian" , SystemLanguage.Lithuanian },
        {"Norwegian" ,  SystemLanguage.Norwegian },
        {"Polish" ,     SystemLanguage.Polish },
        {"Portuguese" , SystemLanguage.Portuguese },
        {"Romanian" ,   SystemLanguage.Romanian },
        {"Russian",     SystemLanguage.Russian },
        {"SerboCroatian" , SystemLanguage.SerboCroatian },
        {"Slovak" ,     SystemLanguage.Slovak },
        {"Slovenian" ,  SystemLanguage.Slovenian },
        {"Spanish",     SystemLanguage.Spanish },
        {"Swedish" ,    SystemLanguage.Swedish },
        {"Thai" ,       SystemLanguage.Thai },
        {"Turkish" ,    SystemLanguage.Turkish },
        {"Ukrainian" ,  SystemLanguage.Ukrainian },
        {"Vietnamese" , SystemLanguage.Vietnamese },
        {"ChineseSimplified" , SystemLanguage.ChineseSimplified },
        {"ChineseTraditional" , SystemLanguage.ChineseTraditional },
        {"Unknown" , SystemLanguage.Unknown }
    };

    public delegate void ChangeLanguageEvent(SystemLanguage Language);
    public static event ChangeLanguageEvent OnLanguageChange;
    public static event ChangeLanguageEvent OnLanguageChange_Editor;

    public static void ClearOnLanguageChange()
    {
        OnLanguageChange = null;
    }
    //******************************************************************************************



    // Privado
    static Localization _l = null;

    private static LoadCSVLoader loader = null;
    static Localization local
    {
        get
        {
            if (_l == null)
                Initialize(() => {
                    if (loader != null)
                    {
                        GameObject.DestroyImmediate(loader.gameObject);
                        loader = null;
                    }
                });

            return _l;
        }
        set
        {
            _l = value;
        }
    }

    #region Initialize

    // Constructor
    public static void Initialize(Action callback)
    {
        Initilized = false;
        _l = new Localization();
        _l.InitializeSelectedLanguage(() => {
            _l.LoadCSV(() => {
                if (loader != null)
                {
                    GameObject.DestroyImmediate(loader.gameObject);
                    loader = null;
                }



                Initilized = true;

                if (callback != null)
                    callback();

                if (AfterInitialize != null)
                {
                    AfterInitialize();
                    AfterInitialize = null;
                }
            });
        });
    }

    // Called from editor
    public static void ReloadCSV()
    {
        if (!Application.isPlaying)
            local.LoadCSV(null);
    }


    public static void Initialize(LocalizationPrefs prefs, TextAsset CSV_Template, TextAsset CSV_Child)
    {
        
        Initilized = false;
        if (prefs == null)
            prefs = (LocalizationPrefs)Resources.Load(prefsPathFromResources);

        if (CSV_Template == null)
            CSV_Template = (TextAsset)Resources.Load(path_Resources);

        if (CSV_Child == null)
            CSV_Child = (TextAsset)Resources.Load(path_Child_Resources);


        _l = new Localization();
        
        _l._myPrefs = prefs;

        if (CSV_Template == null)
            return;

        if (CSV_Child == null)
            return;

        Dictionary<string, Dictionary<SystemLanguage, string>> dict_template = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        Dictionary<string, Dictionary<SystemLanguage, string>> dict_child = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        List<SystemLanguage> AvalaibleLanguages_tempalte = null;
        List<SystemLanguage> AvalaibleLanguages_child = null;


        LoadCSVLoader.CalculateDictAndLanguages(CSV_Template, (_dict, _ava) => { dict_template = _dict;  AvalaibleLanguages_tempalte = _ava; });
        LoadCSVLoader.CalculateDictAndLanguages(CSV_Child, (_dict, _ava) => { dict_child = _dict; AvalaibleLanguages_child = _ava; });

        _l.dict = LoadCSVLoader.MergeLocalizationDict(dict_child, dict_template);
        _l.AvalaibleLanguages = LoadCSVLoader.MergeAvalaibleLanguage(AvalaibleLanguages_child, AvalaibleLanguages_tempalte);


        Initilized = true;
    }

    static void GenerateLoader()
    {
        if (!Application.isPlaying)
            return;

        GameObject g = new GameObject("_LocLoader");
        loader = g.AddComponent<LoadCSVLoader>();

    }

    #endregion

    #region Language Selection

    void InitializeSelectedLanguage(Action callback)
    {
        // Lo del editor se hace directamente, asi que solo continuamos en modo runtime
        if (!Application.isPlaying)
        {
            if (callback != null)
                callback();
            return;
        }

        

        // Siempre viene bien tener este GO
        if (loader == null)
        {
            GenerateLoader();
        }


        // En modo runtime cargo el archivo
        if (_myPrefs != null)
        {
            if (callback != null)
                callback();
            return;
        }

        loader.LoadPrefs(prefsPathFromResources, (LocalizationPrefs p) => {
            _myPrefs = p;

            if (callback != null)
                callback();
        });
    }


    #endregion
    #region CSV

    void LoadCSV(Action callback)
    {
        if (!Application.isPlaying)
        {
            LoadDataEditor();

            if (callback != null)
                callback();
            return;
        }
        
        // Siempre viene bien tener este GO
        if (loader == null)
        {
            GenerateLoader();
        }




        loader.LoadCSV(path_Resources,path_Child_Resources, (rDict, rAva) => {
            dict = rDict;
            AvalaibleLanguages = rAva;

            if (callback != null)
                callback();
        });
    }

    #endregion


    /// <summary>
    /// Funciones de utilidad y "API" Publica
    /// </summary>
    /// <param name="LanguageString"></param>
    #region changelang

    void LoadDataEditor() // Cargando del editor
    {
        dict = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        string CSV_Template = System.IO.File.ReadAllText(pathEditor_Template);
        if (CSV_Template == null)
            return;
        string CSV_Child = System.IO.File.ReadAllText(pathEditor_Child);
        if (CSV_Child == null)
            return;
         
        Dictionary<string, Dictionary<SystemLanguage, string>> dict_template = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        Dictionary<string, Dictionary<SystemLanguage, string>> dict_child = new Dictionary<string, Dictionary<SystemLanguage, string>>();
        List<SystemLanguage> AvalaibleLanguages_tempalte = null;
        List<SystemLanguage> AvalaibleLanguages_child = null;


        LoadCSVLoader.CalculateDictAndLanguages(CSV_Template, (_dict, _ava) => { dict_template = _dict; AvalaibleLanguages_tempalte = _ava; });
        LoadCSVLoader.CalculateDictAndLanguages(CSV_Child, (_dict, _ava) => { dict_child = _dict; AvalaibleLanguages_child = _ava; });

        dict = LoadCSVLoader.MergeLocalizationDict(dict_child, dict_template);
        AvalaibleLanguages = LoadCSVLoader.MergeAvalaibleLanguage(AvalaibleLanguages_child, AvalaibleLanguages_tempalte);
    }

    #endregion


    #region changelang

    public static void ChangeLanguage(SystemLanguage Language)
    {
        Trace.Log("LOC: Cambiando Lenguaje a " + Language.ToString());

        if (local.myPreferences.selectedLanguage == Language)
            return;


        local.myPreferences.selectedLanguage = Language;

        if (Application.isPlaying)
        {
            if (OnLanguageChange != null)
                OnLanguageChange(local.myPreferences.selectedLanguage);
        }
        else
        {
            if (OnLanguageChange_Editor != null)
                OnLanguageChange_Editor(local.myPreferences.selectedLanguage);
        }
    }
    public static void ChangeLanguage(string LanguageString)
    {
        ChangeLanguage(StringToLanguage(LanguageString));
    }

    #endregion

    #region Translation

    /// <summary>
    /// Traducir un key a un lenguaje
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="ToLanguage">Lenguaje</param>
    /// <param name="list">Lista de valores que queremos sustituir, ej: si tenemos #1#, el primero de la lista se sustituye por #1#.</param>
    /// <returns></returns>
    public static string Translate(string key, SystemLanguage ToLanguage, params string[] list)
    {
        return local._Translate(key, ToLanguage, list);
    }

    /// <summary>
    /// Traducir un key al lenguaje actual
    /// </summary>
    /// <param name="key">Key</param>
    /// <param name="list">Lista de valores que queremos sustituir, ej: si tenemos #1#, el primero de la lista se sustituye por #1#.</param>
    /// <returns></returns>
    public static string Translate(string key, params string[] list)
    {
        return local._Translate(key, SystemLanguage.Unknown, list);
    }

    public static string TranslateNoError(string key)
    {
        return local._TranslateNoError(key, SystemLanguage.Unknown);
    }

    

    public static bool KeyExists(string key)
    {
        return local._KeyExists(key);
    }


    public static bool isLocReady
    {
        get
        {
            if (!Localization.Initilized)
                return false;
            if (local == null)
                return false;
            if (local.dict == null)
                return false;
            return true;
        }
    }

    //API Real
    string _Translate(string key, SystemLanguage ToLanguage = SystemLanguage.Unknown, params string[] list) {
        if (ToLanguage == SystemLanguage.Unknown)
        {
            if (myPreferences == null)
                ToLanguage = SystemLanguage.English;
            else
                ToLanguage = myPreferences.selectedLanguage;
        }

        if (dict == null)
        {
            Trace.LogError("No Dict");
            return key;
        }
        string tsr = string.Empty;

        


        if (key == null)
        {
            return "[er2]";
        }


        if (key == string.Empty)
        {
            return "[er2]";
        }

        if (dict.ContainsKey(key) == false)
        {

            return "[er2]";
        }

        if (dict[key].ContainsKey(ToLanguage) == false)
        {
            ToLanguage = defaultLanguage;
        }

        if (dict[key].ContainsKey(ToLanguage) == true)
        {
            tsr = dict[key][ToLanguage];
        }
        else
        {

            tsr = "[er1]";
        }


        tsr = tsr.Replace(';', ',');

        // Por los $n
        tsr = System.Text.RegularExpressions.Regex.Unescape(tsr);
        tsr = _Substitute(tsr, list);
        return tsr;

    }




    string _Substitute(string s, string[] list)
    {
        string tmp_string = s;
        if (list.Length > 0)
        {
            for (int i = 0; i < list.Length; i++)
            {
                string mychain = "#" + (i + 1) + "#";
                int indice = tmp_string.IndexOf(mychain);
                int longitud = mychain.Length;
                if (indice >= 0)
                    tmp_string = tmp_string.Substring(0, indice) + list[i] + tmp_string.Substring(indice + longitud);

            }
        }
        return tmp_string;
    }

    // API Real
    string _TranslateNoError(string key, SystemLanguage ToLanguage = SystemLanguage.Unknown, params string[] list)
    {
        if (ToLanguage == SystemLanguage.Unknown)
        {
            if (myPreferences == null)
                ToLanguage = SystemLanguage.English;
            else
                ToLanguage = myPreferences.selectedLanguage;
        }

        if (dict == null)
        {
            Trace.LogError("No Dict");
            return key;
        }
        string tsr = string.Empty;

        if (dict.ContainsKey(key) == false)
        {

            return key;
        }

        if (dict[key].ContainsKey(ToLanguage) == false)
        {
            ToLanguage = defaultLanguage;
        }

        if (dict[key].ContainsKey(ToLanguage) == true)
        {
            tsr = dict[key][ToLanguage];
        }
        else
        {
            tsr = key;
        }

        tsr = tsr.Replace(';', ',');

        // Por los $n
        tsr = System.Text.RegularExpressions.Regex.Unescape(tsr);
        tsr = _Substitute(tsr, list);
        return tsr;
    }

    // API Real
    bool _KeyExists(string key)
    {
        return dict.ContainsKey(key);
    }

    #endregion


    public static SystemLanguage CompareToAllLanguages(string key, string toCompare)
    {
        return local._CompareToAllLanguages(key, toCompare);
    }

    SystemLanguage _CompareToAllLanguages(string key, string toCompare)
    {
        SystemLanguage sl = SystemLanguage.Unknown;
        if (_KeyExists(key) == true)
        {
            foreach (KeyValuePair<SystemLanguage, string> entry in dict[key])
            {
                if (string.Equals(entry.Value, toCompare,StringComparison.OrdinalIgnoreCase))
                {
                    return entry.Key;
                }
            }
        }

        return sl;
    }


    /// <summary>
    /// Funciones estaticas para formatear algunos de los datos del sistema
    /// </summary>
    /// <param name="lang"></param>
    /// <returns></returns>

    #region Static Functions

    public static String LanguageToString(SystemLanguage lang)
    {
        return lang.ToString();
    }

    public static SystemLanguage StringToLanguage(string LanguageName)
    {

        LanguageName = ToLanguage.ContainsKey(LanguageName) ? LanguageName : LanguageName.ToUpper();

        if (ToLanguage.ContainsKey(LanguageName))
        {
            return ToLanguage[LanguageName];
        }
        return SystemLanguage.Unknown;
    }

    /// <summary>
    /// Obtenemos todos los Keys disponibles
    /// </summary>
    public static List<string> GetAllKeys()
    {
        return local._getAllKeys();
    }


    List<string> _getAllKeys()
    {
        List<String> keys = dict.Keys.ToList();

        return keys;
    }

    #region Get All Keys as

    public static List<string> GetAllKeysAs(string text, bool ignoreCase = true)
    {
        List<string> keys = GetAllKeys();
        List<string> AllWithStart = new List<string>();

        if (ignoreCase)
            text = text.ToUpper();

        for (int i = 0; i < keys.Count; i++)
        {
            string k = keys[i];

            if (ignoreCase)
                k = k.ToUpper();

            if (k.StartsWith(text))
            {
                AllWithStart.Add(keys[i]);
            }
        }

        return AllWithStart;
    }



    #endregion

    public static string[] LanguageShortCodes(SystemLanguage Language)
    {
        if (ToShort.ContainsKey(Language))
            return ToShort[Language];

        return new String[] { "UNK" };
    }
    public static string[] LanguageShortCodes(string Language)
    {
        SystemLanguage sl_f = StringToLanguage(Language);
        return LanguageShortCodes(sl_f);
    }

    public static void printAllLanguages()
    {
        IEnumerable values = (System.Enum.GetValues(typeof(SystemLanguage)));
        string all = string.Empty;
        foreach (SystemLanguage l in values)
        {
            all += l.ToString() + "\r\n";
        }
        StreamWriter writer = new StreamWriter("Assets/Resources/Langs.txt");
        writer.WriteLine(all);
        writer.Close();
    }

    public static string[,] GetRawKeyValue(string Key)
    {
        if (KeyExists(Key) == false)
            return null;

        string[,] sr = new string[2, local.dict[Key].Count];

        int i = -1;
        foreach (KeyValuePair<SystemLanguage, string> entry in local.dict[Key])
        {
            i++;
            sr[0, i] = LanguageShortCodes(entry.Key)[0];
            sr[1, i] = entry.Value;
        }
        return sr;
    }

    public static Dictionary<string, Dictionary<SystemLanguage, string>> GetDictionary()
    {
        return local.dict;
    }

    public static bool IsLanguagePresent(string LanguageString)
    {
        return local._isLanguagePresent(LanguageString);
    }

    public static bool IsLanguagePresent(SystemLanguage Language)
    {
        return local._isLanguagePresent(Language);
    }

    bool _isLanguagePresent(string sl)
    {
        if (ToLanguage.ContainsKey(sl))
            return _isLanguagePresent(ToLanguage[sl]);
        return false;
    }

    bool _isLanguagePresent(SystemLanguage sl)
    {
        return local.dict.First().Value.ContainsKey(sl);

    }

    public static string[] GetAllLanguages()
    {
        return local._GetAllLanguages();
    }

    public static SystemLanguage[] GetAllSystemLanguages()
    {
        return local._GetAllSystemLanguages();
    }
    string[] _GetAllLanguages()
    {
        string[] toR = new string[AvalaibleLanguages.Count];
        for (int i = 0; i < AvalaibleLanguages.Count; i++)
        {
            toR[i] = ToShort[AvalaibleLanguages[i]][0];
        }
        return toR;
    }

    SystemLanguage[] _GetAllSystemLanguages()
    {
        return AvalaibleLanguages.ToArray();
    }

    public static bool AreTheseSameLanguageStrings(string s1, string s2)
    {
        return (ToLanguage[s1] == ToLanguage[s2]);
    }

    void _SaveDictorionaryToCSV()
    {
    }

    #endregion Static Functions

    /// <summary>
    /// Fonts
    /// </summary>
    /// <param name="language"></param>
    /// 
    #region Font Functions

    Font _Get_Font_Auto(string alias)
    {
        return Get_Font(Localization.SelectedLanguage, alias);
    }

    fontformatWrapper findAlias(string alias)
    {
        return myPreferences.FontFormats.ToList().Find(x => x.formatAlias == alias);
    }
    Font _Get_Font(SystemLanguage language, string alias)
    {


        fontformatWrapper formatwrp = findAlias(alias);

        if (formatwrp == null)
        {
            return Get_Font_Default();
        }

        FontLanguage_Dictionary fld = formatwrp.fonts;



        if (fld.ContainsKey(language) == false)
        {
            if (fld.ContainsKey(SystemLanguage.Unknown))
            {
                return fld[SystemLanguage.Unknown];
            }

            return Get_Font_Default();
        }



        return fld[language];
    }

    Font _Get_Font(string language, string alias)
    {
        string[] allLang = GetAllLanguages();
        for (int i = 0; i < allLang.Length; i++)
        {
            if (AreTheseSameLanguageStrings(language, allLang[i]))
            {
                return _Get_Font(StringToLanguage(language), alias);
            }
        }

        return _Get_Font_Default();
    }

    Font _Get_Font_Default()
    {
        return myPreferences.DefaultFont;
    }

    bool _HasSpecialFont(SystemLanguage language, string alias)
    {
        fontformatWrapper formatwrp = findAlias(alias);

        if (formatwrp == null)
        {
            return false;
        }

        FontLanguage_Dictionary fld = formatwrp.fonts;

        if (fld.ContainsKey(language) == false)
            return false;

        return true;
    }

    bool _FontAliasExists(string alias)
    {
        return !(findAlias(alias) == null);
    }

    string[] _GetAllFormatAliases()
    {
        if (myPreferences.FontFormats == null)
        {
            return null;
        }

        if (myPreferences.FontFormats.Length < 1)
        {
            return new string[0];
        }

        return myPreferences.FontFormats.Select(x => x.formatAlias).ToArray();

    }

    string _GetDefaultFormatAlias()
    {
        string[] allAlias = _l._GetAllFormatAliases();
        if (allAlias == null)
            return string.Empty;
        if (allAlias.Length < 1)
            return string.Empty;

        return _l._GetAllFormatAliases()[0];
    }

    public static string[] GetAllFormatAliases()
    {
        return _l._GetAllFormatAliases();
    }

    public static string DefaultFormat
    {
        get
        {
            return _l._GetDefaultFormatAlias();
        }
    }

    /// <summary>
    /// la api real
    /// </summary>
    /// <param name="Format_Alias"></param>
    /// <param name="language"></param>
    /// <returns></returns>
    /// 

    public static bool FontFormatExists(string Format_Alias)
    {
        return _l._FontAliasExists(Format_Alias);
    }
    public static Font Get_Font_Auto(string Format_Alias)
    {
        return _l._Get_Font_Auto(Format_Alias);
    }


    public static Font Get_Font(SystemLanguage language, string Format_Alias)
    {
        return _l._Get_Font(language, Format_Alias);
    }

    public static Font Get_Font(string language, string Format_Alias)
    {
        return _l._Get_Font(language, Format_Alias);
    }

    public static Font Get_Font_Default()
    {
        return _l._Get_Font_Default();
    }

    public static bool HasSpecialFont(SystemLanguage language, string Format_Alias)
    {
        return _l._HasSpecialFont(language, Format_Alias);
    }
    #endregion


    public static string GetRandomCharacter()
    {
        string result = string.Empty;
        string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        switch (SelectedLanguage)
        {
            case SystemLanguage.English:
                letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                break;
            case SystemLanguage.French:
                letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZÇ";
                break;
            case SystemLanguage.German:
                letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÜß";
                break;
            case SystemLanguage.Portuguese:
                letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZÁÉÍÓÚÂÊÔÃÕÀÜÇ";
                break;
            case SystemLanguage.Russian:
                letters = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
                break;
            case SystemLanguage.Spanish:
                letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZÑ";
                break;
            default:
                break;
        }

        int RandIndex = UnityEngine.Random.Range(0, letters.Length);
        result = letters[RandIndex].ToString().ToUpper();
        return result;

    }

}
