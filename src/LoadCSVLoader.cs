/*
 * Loads localization tables from Resources and turns them into maps from key to language to
 * string. LoadCSV starts a coroutine that loads a main and a child text asset, one after the
 * other, and parses each with CalculateDictAndLanguages. It then merges the two so child rows win
 * on duplicate keys, takes the union of their languages with the child's first, and calls back
 * once. The parser reads language columns from the header row, and each later row as a key
 * followed by one value per language. LoadPrefs loads a LocalizationPrefs asset through the same
 * coroutine pattern.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class LoadCSVLoader : MonoBehaviour
{
    /// <summary>
    /// Returns at once; callback runs after both assets have loaded. Both paths must resolve to
    /// text assets: a missing one yields null results, and the merge helpers need non-null inputs.
    /// </summary>
    public void LoadCSV(string path, string path_child , 
        Action<Dictionary<string, Dictionary<SystemLanguage, string>>,List<SystemLanguage>> callback)
    {
        Dictionary<string, Dictionary<SystemLanguage, string>> dict =
            new Dictionary<string, Dictionary<SystemLanguage, string>>();

        Dictionary<string, Dictionary<SystemLanguage, string>> dict_child =
            new Dictionary<string, Dictionary<SystemLanguage, string>>();

        List<SystemLanguage> AvalaibleLanguages = null;
        List<SystemLanguage> AvalaibleLanguages_child = null;

        StartCoroutine(_loadCSV(path,path_child,
            (data,data_child)=>
            {
                // CalculateDictAndLanguages invokes its callback synchronously, so dict and the
                // language list are already assigned when the merge below runs.
                CalculateDictAndLanguages(data, (_dict,_ava)=>{ 
                    dict = _dict;
                    AvalaibleLanguages = _ava;
                });

                CalculateDictAndLanguages(data_child, (_dict, _ava) => {
                    dict_child = _dict;
                    AvalaibleLanguages_child = _ava;
                });

                dict = MergeLocalizationDict(dict_child, dict);
                AvalaibleLanguages = MergeAvalaibleLanguage(AvalaibleLanguages_child, AvalaibleLanguages);

                if (callback != null) { callback(dict,AvalaibleLanguages); }
            }));
    }


    /// <summary>
    /// Loads the two assets in sequence; the callback gets null for one that is missing or not a
    /// TextAsset.
    /// </summary>
    IEnumerator _loadCSV(string path,string path_child ,Action<TextAsset, TextAsset> callback) {
        ResourceRequest req = Resources.LoadAsync<TextAsset>(path);
        yield return req;

        ResourceRequest req_child = Resources.LoadAsync<TextAsset>(path_child);
        yield return req_child;

        if (callback != null) { callback(req.asset as TextAsset, req_child.asset as TextAsset) ; }
    }

    /// <summary>
    /// Skips cell 0, the key column. Each header cell that names a language adds that language in
    /// column order, and unrecognised cells add nothing. The parser reads values by position k+1,
    /// so every header cell after the first must be a distinct recognised language for the columns
    /// to line up.
    /// </summary>
    public static List<SystemLanguage> GetLanguages(string[] line)
    {
        List<SystemLanguage> languages = new List<SystemLanguage>();

        var values = Enum.GetValues(typeof(SystemLanguage));

        for (int i = 1; i < line.Length; i++)
        {
            foreach (SystemLanguage l in values)
            {
                SystemLanguage lang = Localization.StringToLanguage(line[i]);

                if (lang != SystemLanguage.Unknown && lang == l)
                { languages.Add(l); }                
            }
        }

        return languages;
    }

    /// <summary>
    /// The callback receives null if no LocalizationPrefs asset exists at the path.
    /// </summary>
    public void LoadPrefs(string path, System.Action<LocalizationPrefs> callback)
    {
        StartCoroutine(_loadPrefs(path, callback));
    }

    IEnumerator _loadPrefs(string PrefsPath, Action<LocalizationPrefs> call)
    {
        ResourceRequest req = Resources.LoadAsync<LocalizationPrefs>(PrefsPath);
        yield return req;

        if (call != null) { call((LocalizationPrefs)req.asset); }
    }
    /// <summary>
    /// Keeps the order of one and appends the entries of two that are not yet present. Example: one
    /// = [English, Spanish] and two = [Spanish, French] gives [English, Spanish, French].
    /// </summary>
    public static List<SystemLanguage> MergeAvalaibleLanguage(List<SystemLanguage> one, List<SystemLanguage> two)
    {
        List<SystemLanguage> output = new List<SystemLanguage>(one);
        for (int i = 0; i < two.Count; i++) {
            if (!output.Contains(two[i])) {
                output.Add(two[i]);
            }
        }
        return output;
    }
    /// <summary>
    /// Entries of one win. A key present in both keeps one's whole inner dictionary, with no
    /// per-language blending. Inner dictionaries are shared with the inputs rather than copied.
    /// </summary>
    public static Dictionary<string, Dictionary<SystemLanguage, string>> MergeLocalizationDict(Dictionary<string, Dictionary<SystemLanguage, string>> one, Dictionary<string, Dictionary<SystemLanguage, string>> two)
    {
        Dictionary<string, Dictionary<SystemLanguage, string>> output = new Dictionary<string, Dictionary<SystemLanguage, string>>(one);
        List<string> keys_child = two.Keys.ToList();
        for (int i = 0; i < keys_child.Count; i++)
        {
            if (!output.ContainsKey(keys_child[i]))
            {
                output.Add(keys_child[i], two[keys_child[i]]);
            }
        }
        return output;
    }
    public static void CalculateDictAndLanguages(TextAsset data,
    Action<Dictionary<string, Dictionary<SystemLanguage, string>>, List<SystemLanguage>> callback){
        if (data == null) {
            if (callback != null) { callback(null, null); }
            return;
        }
        string fileData = data.text;
        CalculateDictAndLanguages(fileData,callback);
    }

    public static void CalculateDictAndLanguages(string fileData, 
        Action<Dictionary<string, Dictionary<SystemLanguage, string>>, List<SystemLanguage>> callback) {
        if (fileData == null) {
            if (callback != null) { callback(null, null); }
            return;
        }
        // Splits on '\n' only; Trim then strips any trailing '\r' before the comma split.
        string[] lines = fileData.Split("\n"[0]);
        string[] tokens = lines[0].Trim().Split(","[0]);

        List<SystemLanguage> languages = GetLanguages(tokens);

        Dictionary<string, Dictionary<SystemLanguage, string>> variables
            = new Dictionary<string, Dictionary<SystemLanguage, string>>();

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i] == string.Empty) continue;

            // Plain comma split with no quoting, so a value that needs a comma is written with ';'
            // and restored below.
            tokens = lines[i].Trim().Split(","[0]);
            Dictionary<SystemLanguage, string> var = new Dictionary<SystemLanguage, string>();

            for (int k = 0; k < languages.Count; k++)
            {
                //PAARA SYSTEM LANGUAGE
                string new_text = string.Empty;
                // Short rows get empty values for the columns they lack.
                if (k + 1 < tokens.Length)
                {
                    new_text = tokens[k + 1];
                    new_text = new_text.Replace(';', ',');
                }

                // An empty cell takes the English value if English was already filled for this
                // row, or else a value already stored; the first column stays empty if blank.
                // Example: header "key,English,Spanish" and row "hello,Hi," give Spanish = "Hi".
                if (new_text == string.Empty && var.ContainsKey(SystemLanguage.English))
                {
                    new_text = var[SystemLanguage.English];
                }

                if (new_text == string.Empty && var.Values.Count > 0)
                {
                    new_text = var.Values.ToList()[0];
                }

                var.Add(languages[k], new_text);
            }

            // var is empty only when the header had no languages. A later row with the same key
            // replaces the earlier one.
            if (var.Count != 0)
            {
                if (variables.ContainsKey(tokens[0]))
                {
                    variables.Remove(tokens[0]);
                }

                variables.Add(tokens[0], var);
            }
        }

        if (callback != null) { callback(variables, languages); }
    }


    public static void WriteCSV_DEBUG(Dictionary<string, Dictionary<SystemLanguage, string>> dict, List<SystemLanguage> ava) {

    }
}
