/*
 * Describes one toast type as a ToastSettings asset stores it: the alias callers look it up by,
 * the prefab to spawn, how many instances to create up front, and whether it is unique or the
 * default.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ToastPrefab
{
    /// <summary>
    /// The alias with which the prefab will be called when you want to use the prefab (alias of the prefab)
    /// </summary>
    public string Alias;
        
    /// <summary>
    /// The prefab
    /// </summary>
    public GameObject Prefab;
        
    /// <summary>
    /// The quantities of components of the prefab that will be initialized automatically when initializing its "Queue"
    /// </summary>
    public int ToastToInitialize;

    /// <summary>
    /// Is this Toast going to be Unique? (aka, NO duplicates allowed)
    /// </summary>
    public bool Unique;

    /// <summary>
    /// Is it default?
    /// </summary>
    public bool IsDefault;

    /// <summary>
    /// the queue of prefabs of this type
    /// </summary>
    [NonSerialized]
    public List<string> Queue;

    /// <summary>
    /// Builds a plain new entry. No constructor sets Queue, so it stays null until other code
    /// assigns it, and NonSerialized keeps it out of saved data.
    /// </summary>
    public ToastPrefab()
    {
        Alias = "New Prefab";
        Prefab = null;
        Unique = false;
        ToastToInitialize = 2;
        IsDefault = false;
    }

    /// <summary>
    /// Builds the default entry, loading the prefab named ToastDefaultPrefab from a Resources
    /// folder. Unique follows isDefault, so passing false gives an entry that is still named
    /// Default but is neither default nor unique.
    /// </summary>
    public ToastPrefab(bool isDefault)
    {
        Alias = "Default";
        Prefab = (GameObject) (Resources.Load("ToastDefaultPrefab"));
        Unique = isDefault;
        ToastToInitialize = 2;
        IsDefault = isDefault;
    }

    /// <summary>
    /// Copies field values only, so both entries share the same Prefab reference and the copy
    /// starts with a null Queue.
    /// </summary>
    public ToastPrefab(ToastPrefab pup) : this(pup.Alias, pup.Prefab, pup.ToastToInitialize, pup.IsDefault, pup.Unique)
    {
    }

    public ToastPrefab(string alias, GameObject prefab, int toastToInitialize, bool isDefault, bool unique)
    {
        Unique = unique;
        Alias = alias;
        Prefab = prefab;
        ToastToInitialize = toastToInitialize;
        IsDefault = isDefault;
    }
}
