/*
 * Stores the toast types as a ScriptableObject asset and keeps their aliases usable as lookup
 * keys. CheckDoubleNames_Prefabs renames entries in place so that only default entries keep the
 * alias Default and repeated aliases get numeric suffixes. CheckPrefabName proposes a suffixed
 * name before one is assigned, and GetPrefab returns the first exact alias match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ToastSettings : ScriptableObject
{
    [SerializeField, HideInInspector] public List<ToastPrefab> Prefabs;
    
    public ToastSettings()
    {
        Prefabs = new List<ToastPrefab>();
    }

    public string[] GetAllPrefabAlias()
    {
        var strs = new string[Prefabs.Count];
        for (int i = 0; i < Prefabs.Count; i++)
        {
            strs[i] = Prefabs[i].Alias;
        }

        return strs;
    }

    /// <summary>
    /// A method to change the name of any prefab if it's repeated with "CannotBeDefault" (If isn't Default) and so on (if shared with others)
    /// </summary>
    public void CheckDoubleNames_Prefabs()
    {
        for (int i = 0; i < Prefabs.Count; i++)
        {
            // Runs before the duplicate pass, so that pass sees Default only on entries marked as
            // default.
            if (Prefabs[i].IsDefault == false && Prefabs[i].Alias == "Default")
            {
                Prefabs[i].Alias = "CannotBeDefault";
            }
        }

        for (int i = 0; i < Prefabs.Count; i++)
        {
            var name = Prefabs[i].Alias;
            if (i < Prefabs.Count - 1)
            {
                var add = 1;
                // Later copies get rising suffixes: three entries named Pop become Pop, Pop1 and
                // Pop2.
                for (int j = i + 1; j < Prefabs.Count; j++)
                {
                    if (name == Prefabs[j].Alias)
                    {
                        Prefabs[j].Alias = (Prefabs[j].Alias + add);
                        add++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the prefab with the alias requested
    /// </summary>
    public ToastPrefab GetPrefab(string alias)
    {
        // Returns null when the list is missing or nothing matches; the comparison is exact and
        // case-sensitive.
        if (Prefabs == null) return null;
        ToastPrefab pup = null;
        for (int i = 0; i < Prefabs.Count; i++)
        {
            if (Prefabs[i].Alias == alias)
            {
                pup = Prefabs[i];
                break;
            }
        }
        return pup;
    }

    /// <summary>
    /// Returns if there's a default prefab defined already
    /// </summary>
    public bool IsDefaultInPrefabs()
    {
        // Tests the alias only, not IsDefault.
        for (int i = 0; i < Prefabs.Count; i++)
        {
            if (Prefabs[i].Alias == "Default")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts other entries whose alias matches newName once trailing digits are stripped from
    /// both, then appends the count. With Pop and Pop1 in the list, renaming a third entry to Pop
    /// yields Pop2.
    /// </summary>
    public string CheckPrefabName(int index, string newName)
    {
        var add = 0;
        for (int j = 0; j < Prefabs.Count; j++)
        {
            if (index >= 0 && Prefabs[index] == Prefabs[j]) continue;
            string a = RemoveNumbers(newName);
            string b = RemoveNumbers(Prefabs[j].Alias);
            if (a == b)
            {
                add++;
            }
        }

        if (add > 0)
            newName += add;

        return newName;
    }

    private string RemoveNumbers(string s)
    {
        string pattern = @"\d+$";
        var r = new System.Text.RegularExpressions.Regex(pattern);
        return r.Replace(s, string.Empty);
    }
}
