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

    protected virtual void Start()
    {
        LoadDefaults();
        foreach (KeyValuePair<string, int> v in values)
            Trace.Log("RemoteConfig: " + v.Key + " = " + v.Value + " (" + RCValueSource_ex.DefaultValue + ")");
        if (OnUpdated != null)
            OnUpdated();
    }

    static void LoadDefaults()
    {
        values = new Dictionary<string, int>();
        RemoteConfigDefaults defaults = Resources.Load<RemoteConfigDefaults>("RemoteConfigDefaults");
        if (defaults == null)
        {
            Trace.LogError("RemoteConfig: no se encuentra RemoteConfigDefaults");
            return;
        }
        foreach (RemoteConfigValue v in defaults.Values)
            values[v.Key] = v.Value;
    }


    protected static int GetInt(string key)
    {
        if (values == null) LoadDefaults();
        int value;
        return values.TryGetValue(key, out value) ? value : 0;
    }
}
