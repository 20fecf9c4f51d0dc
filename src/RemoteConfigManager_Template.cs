/*
 * The game's remote configuration. There is no remote service here, so the values are the defaults
 * of the settings asset (Resources/RemoteConfigDefaults.json); a key the asset lacks reads as 0, a
 * static value. When the component starts, the values are in: OnUpdated is raised.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteConfigManager_Template : MonoBehaviour
{
    public static event GenericHandler OnUpdated;

    static Dictionary<string, int> values;
    static Dictionary<string, RCValueSource_ex> sources;

    protected virtual void Start()
    {
        LoadDefaults();
        foreach (KeyValuePair<string, int> v in values)
            Trace.Log("RemoteConfig: " + v.Key + " = " + v.Value + " (" + sources[v.Key] + ")");
        if (OnUpdated != null)
            OnUpdated();
    }

    static void LoadDefaults()
    {
        values = new Dictionary<string, int>();
        sources = new Dictionary<string, RCValueSource_ex>();
        RemoteConfigDefaults defaults = Resources.Load<RemoteConfigDefaults>("RemoteConfigDefaults");
        if (defaults == null)
        {
            Trace.LogError("RemoteConfig: no se encuentra RemoteConfigDefaults");
            return;
        }
        foreach (RemoteConfigValue v in defaults.Values)
        {
            values[v.Key] = v.Value;
            sources[v.Key] = RCValueSource_ex.DefaultValue;
        }
    }

    /// <summary>
    /// De dónde viene el valor de la clave.
    /// </summary>
    public static RCValueSource_ex Source(string key)
    {
        GetInt(key);
        return sources[key];
    }

    protected static int GetInt(string key)
    {
        if (values == null) LoadDefaults();
        int value;
        if (values.TryGetValue(key, out value)) return value;

        sources[key] = RCValueSource_ex.StaticValue;
        return 0;
    }
}
