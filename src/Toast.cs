/*
 * Short messages over the screen. Initialize builds a pool of each ToastSettings prefab (as PopUp
 * pools its popups); ShowToast puts the text in a free copy of the asked prefab (the default one when
 * none is named), shows it for a while and returns it to the pool. A Unique prefab shows one text at
 * a time and queues the others, skipping a text that is already shown or waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    private const float ShowSeconds = 2f;

    public static bool initializated = false;
    private static ToastSettings Settings;
    private static Toast pool;
    private static Dictionary<string, List<GameObject>> Pools;

    public static void Initialize(ToastSettings settings)
    {
        if (initializated && pool != null) return;
        Settings = settings != null ? settings : Resources.Load<ToastSettings>("ToastSettings");
        pool = new GameObject("ToastPool").AddComponent<Toast>();
        DontDestroyOnLoad(pool.gameObject);
        Pools = new Dictionary<string, List<GameObject>>();
        if (Settings == null) Debug.LogError("Toast Initialization Failed: Settings couldnt be loaded");
        else
            foreach (ToastPrefab prefab in Settings.Prefabs)
            {
                if (prefab.Prefab == null) { Debug.LogError("Toast: the prefab setting " + prefab.Alias + " has no prefab"); continue; }
                prefab.Queue = new List<string>();
                Pools[prefab.Alias] = new List<GameObject>();
                for (int n = 0; n < prefab.ToastToInitialize; n++) Spawn(prefab);
            }
        initializated = true;
    }

    private static GameObject Spawn(ToastPrefab prefab)
    {
        GameObject toast = Instantiate(prefab.Prefab, pool.transform);
        toast.name = prefab.Alias + "_Toast_" + (Pools[prefab.Alias].Count + 1);
        toast.SetActive(false);
        Pools[prefab.Alias].Add(toast);
        return toast;
    }

    public static void ShowToast(string text, string alias = null)
    {
        ToastPrefab prefab = Settings == null ? null : alias == null ? Settings.Prefabs.Find(p => p.IsDefault) : Settings.GetPrefab(alias);
        if (prefab == null || !Pools.ContainsKey(prefab.Alias)) { Debug.LogError("Toast: no prefab with alias " + (alias ?? "Default")); return; }
        List<GameObject> copies = Pools[prefab.Alias];
        GameObject shown = copies.Find(t => t.activeSelf);
        if (prefab.Unique && shown != null)
        {
            if (shown.GetComponentInChildren<Text>(true).text != text && !prefab.Queue.Contains(text)) prefab.Queue.Add(text);
            return;
        }
        GameObject toast = copies.Find(t => !t.activeSelf) ?? Spawn(prefab);
        toast.GetComponentInChildren<Text>(true).text = text;
        toast.transform.SetAsLastSibling();
        toast.SetActive(true);
        Trace.Log("Toast: " + text);
        pool.StartCoroutine(HideLater(prefab, toast));
    }

    private static IEnumerator HideLater(ToastPrefab prefab, GameObject toast)
    {
        yield return new WaitForSecondsRealtime(ShowSeconds);
        toast.SetActive(false);
        if (prefab.Queue.Count == 0) yield break;
        string next = prefab.Queue[0];
        prefab.Queue.RemoveAt(0);
        ShowToast(next, prefab.Alias);
    }
}
