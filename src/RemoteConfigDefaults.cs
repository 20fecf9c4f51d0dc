/*
 * The remote configuration's default values, a settings asset (Resources/RemoteConfigDefaults.json):
 * one integer a key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoteConfigDefaults : ScriptableObject
{
    public List<RemoteConfigValue> Values;
}

[Serializable]
public class RemoteConfigValue
{
    public string Key;
    public int Value;
}
