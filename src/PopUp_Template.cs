/*
 * Static front end for popups. Initialize creates a persistent PopUpPool object, loads
 * PopUpSettings from Resources unless settings are given, and fills a list of PopUpObject
 * instances per prefab alias. ShowPopUp copies a preset, takes a free pooled instance or spawns
 * one, and calls Show on it. Advanced popups live in an alias dictionary on the PopUp the scene
 * provides. At startup they are switched on for one frame once IAP is ready, and every active one
 * is closed on an Android back press. The pool and the settings are static and shared by every
 * caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class AdvancedPopUpDictionary : SerializableDictionary<string, AdvancedPopUp> {}

public class PopUp_Template : MonoBehaviour
{
    /*NOTE: pooler data: 
     * So pool for popups =  all active prefabs  */

    private static PopUp _local = null;
    [SerializeField] protected AdvancedPopUpDictionary AdvancedPopUp;

    protected PopUp_Template() { }

    private static PopUp local { get { 
            // The instance is found lazily. Unity's null check treats a destroyed instance as
            // null, so the next access searches again. Initialize with an instance sets it
            // directly.
            if (_local == null) _local = FindObjectOfType<PopUp>(); 
            return _local; } }
    public static PopUp i { get { return local; } }

    public void SettingsLoader(Action<PopUpSettings> callback) =>
        StartCoroutine(_SettingsLoader(callback));

    /// <summary>
    /// The coroutine waits until the load finishes. The cast gives null when no PopUpSettings asset
    /// of that name exists, and the callback still runs.
    /// </summary>
    IEnumerator _SettingsLoader(Action<PopUpSettings> callback)
    {
        var req = Resources.LoadAsync<PopUpSettings>("PopUpSettings");
        yield return req;
        callback?.Invoke(req.asset as PopUpSettings);
    }

    static PopUpSettings Settings;
    static GameObject PoolGameObject;
    static Dictionary<string, List<PopUpObject>> PrefabsPool; //Key = Alias -> the prefab state (active/unactive)
    /// <summary>
    /// A running spawn count per alias, used only for instance names. It is never decremented, so
    /// names keep counting up.
    /// </summary>
    static Dictionary<string, int> AmountOfPrefabs;
    /// <summary>
    /// This is set when pool building stops on an error, or after the advanced popups have been
    /// recharged. Once it is true, Initialize_Pools does nothing.
    /// </summary>
    public static bool initializated = false;

    #region INITIALIZE
    private static void Initialize_Settings(Action callback) //Done Once Per Entire Game
    {
        // A PopUp component is added when missing so that there is a MonoBehaviour to run the
        // loading coroutine on.
        if (PoolGameObject == null) PoolGameObject = new GameObject("PopUpPool");
        DontDestroyOnLoad(PoolGameObject);
        PopUp inter = PoolGameObject.GetComponent<PopUp>();
        if (inter == null)
        {
            inter = PoolGameObject.AddComponent<PopUp>();
        }
        // Settings are assigned before the callback, so the pool build that follows reads them.
        // The callback runs even when loading failed.
        inter.SettingsLoader(settings => {
            Settings = settings;
            if (Settings == null) Debug.LogError("PopUp Initialization Failed: Settings couldnt be loaded");
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Get a collection in a dict for a config alias spawning
    /// </summary>
    private static List<PopUpObject> GetConfigPool(string alias)
    {
        if (PrefabsPool == null) return null;
        if (PrefabsPool.ContainsKey(alias)) return PrefabsPool[alias];
        return null;
    }

    private static void Initialize_Pools()
    {
        if (initializated) return;

        if (PoolGameObject == null)
        {
            PoolGameObject = new GameObject("PopUpPool");
            DontDestroyOnLoad(PoolGameObject);
        }

        if (PrefabsPool == null) PrefabsPool = new Dictionary<string, List<PopUpObject>>();
        if (AmountOfPrefabs == null) AmountOfPrefabs = new Dictionary<string, int>();

        List<PopUpPreset> configs = Settings.Presets;
        List<PopUpPrefab> allPrefabs = Settings.Prefabs;

        if (allPrefabs == null || configs == null)
        {
            Debug.LogError("PopUp Initialization Failed: Settings may be corrupted");
            // Errors also set the flag, so a bad configuration is reported once and later
            // Initialize calls skip pool building.
            initializated = true;
            return;
        }

        if (allPrefabs.Count == 0)
        {
            Debug.LogError("PopUp Initialization Failed: No Prebas to create");
            initializated = true;
            return;
        }
        if (configs.Count == 0)
        {
            Debug.LogError("PopUp Initialization Failed: No Presets to create");
            initializated = true;
            return;
        }

        // Each prefab entry gets one pool list keyed by its Alias, and Add throws if two entries
        // share an alias. For example, alias Default with PopUpsToInitialize 3 yields
        // Default_PopUp_1 to Default_PopUp_3.
        for (int prefabSlotIndex = 0; prefabSlotIndex < allPrefabs.Count; prefabSlotIndex++)
        {
            PopUpPrefab _prefab = allPrefabs[prefabSlotIndex];
            if (_prefab == null)
            {
                Debug.LogError("Error Inesperado");
                continue;
            }
            if (_prefab.Prefab == null)
            {
                Debug.LogError("PopUp Initialization Failed: the Prefab Setting " + _prefab.Alias + " Does not have a prefab!" +
                    "\n Ignoring this ConfigSpawning");
                continue;
            }

            List<PopUpObject> newPool = new List<PopUpObject>();

            for (int theConfigID = 0; theConfigID < _prefab.PopUpsToInitialize; theConfigID++)
            {
                //Instantiates new prefab and setup alias if have initval
                PopUpObject newInstance = SpawnASinglePrefab(_prefab);

                if (newInstance == null)
                {
                    Debug.LogError("PopUp Initialization Failed: the Prefab Setting " + _prefab.Alias +
                        " Does not have a 'PopUpObject.cs' Script attached" +
                        "\n Ignoring this ConfigSpawning");
                    // The first instance without a PopUpObject stops this entry's loop, since
                    // every copy of the same prefab would lack it too.
                    break;
                }

                newPool.Add(newInstance);
            }
            if (newPool.Count > 0) PrefabsPool.Add(_prefab.Alias, newPool);
        }


        //Setup Advanced PopUps
        if (!GameFlow_Template.isThisInstanceTest) local.StartRechargeAdvancedPopUps(() => initializated = true);
    }

    /// <summary>
    /// Hace que los botones se configuren haciendo un show de el (obligado por hacer tantos canvas)
    /// Espera a que iap se inicialice para que los botones puedan tomar precios
    /// </summary>
    void StartRechargeAdvancedPopUps(Action callback) => StartCoroutine(ReChargeAdvancedPopUps(callback));
    /// <summary>
    /// This runs only when GameFlow_Template.isThisInstanceTest is false, and its callback is what
    /// finally sets initializated. count adds scaled Time.deltaTime, so the 3-second cap does not
    /// advance while Time.timeScale is 0; the wait then lasts until IAP reports ready.
    /// </summary>
    IEnumerator ReChargeAdvancedPopUps(Action callback)
    {
        //Wait until IAP is initialized
        float count = 0; yield return new WaitUntil(() => {count += Time.deltaTime; if (count>3) return true;
            return IAPManager_Template.i.isInitialized; });
        // Every advanced popup is activated together and deactivated after the end of the frame,
        // so their OnEnable handlers run once before any of them is shown.
        var advpopups = i.AdvancedPopUp.Values.ToArray();
        for (int j = 0; j < advpopups.Length; j++)
            advpopups[j].gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();
        for (int j = 0; j < advpopups.Length; j++)
            advpopups[j].gameObject.SetActive(false);
        callback?.Invoke();
    }

    //Initialize entire config setting in the dictionnary
    private static PopUpObject SpawnASinglePrefab(PopUpPrefab prefab)
    {
        if (AmountOfPrefabs == null) AmountOfPrefabs = new Dictionary<string, int>();
        if (!AmountOfPrefabs.ContainsKey(prefab.Alias)) AmountOfPrefabs.Add(prefab.Alias, 0);

        // The count goes up before instantiating and before the component check, so a failed spawn
        // still uses a number. A fourth spawn of Default after three gives Default_PopUp_4.
        AmountOfPrefabs[prefab.Alias]++;
        GameObject newPop = GameObject.Instantiate(prefab.Prefab, PoolGameObject.transform);

        //Set instance name
        newPop.name = prefab.Alias + "_PopUp_" + AmountOfPrefabs[prefab.Alias];
        return newPop.GetComponent<PopUpObject>();
    }
    #endregion

    //Si se le coloca instance, es para hacer pruebas y usar ya un instance del popup
    public static void Initialize(PopUpSettings settings = null, PopUp instance = null)
    {
        // When an instance is given, that PopUp becomes the singleton and its GameObject becomes
        // the pool root, so pooled copies are parented to it.
        if (instance == null)
        {
            if (PoolGameObject == null) PoolGameObject = new GameObject("PopUpPool");
        }
        else
        {
            _local = instance;
            PoolGameObject = instance.gameObject;
        }

        DontDestroyOnLoad(PoolGameObject);

        if (settings == null) Initialize_Settings(()=> Initialize_Pools());
        else
        {
            Settings = settings;
            Initialize_Pools();
        }
    }

    #region AplicarMetodosDePrefabs
    public static void ShowPopUp(string alias, Action<PopUpResponse> response)
    {
        PopUpPreset pc = GetPreset(alias);
        // The preset is a copy, so the callback set here, and cleared after it fires, never
        // reaches the stored preset. A null response still takes or spawns an instance before Show
        // rejects it.
        pc.ResponseCallback = response;
        ShowPopUp(pc);
    }

    /// <summary>
    /// Epic / Lo mejor que se puede hacer para mostrar un popup
    /// No utilices Instantiate desde fuera !!!
    /// </summary>
    /// <param name="preset"></param>
    public static void ShowPopUp(PopUpPreset preset)
    {
        PopUpObject prefab = GetFreePrefab(preset.AliasOfThePrefabToUse);
        if (prefab != null) prefab.Show(preset);
    }

    /// <summary>
    /// A veces es utilizado para verificar si hay hasta un null
    /// </summary>
    public static PopUpPreset GetPreset(string alias)
    {
        if (Settings == null) return new PopUpPreset();
        return new PopUpPreset(Settings.GetPreset(alias));
    }

    //Devuelve un prefab libre del alias indicado, o spawnea uno nuevo.
    static PopUpObject GetFreePrefab(string Alias)
    {
        PopUpPrefab prefab = Settings.GetPrefab(Alias);

        if (prefab == null) { Debug.LogError("PopUp Error: Prefab with alias " + Alias + " Does not Exits."); return null; }
        if (PrefabsPool == null) { Debug.LogError("PopUp: Error Getting a free Prefab With Alias: "+Alias+". Dictionary is Empty! Something went wrong"); return null; }

        PopUpObject prefabFree = null;
        var exists = PrefabsPool.ContainsKey(Alias);
        if (exists)
        {
            var list = PrefabsPool[Alias];
            // The loop does not stop at the first match, so the last free instance in the list is
            // the one chosen.
            for (int aux_i = 0; aux_i < list.Count; aux_i++)
                if (!list[aux_i].InUse)
                    prefabFree = list[aux_i];
        }

        //Si no haba disponibilidad
        if (prefabFree == null)
        {
            // When every instance of the alias is busy, the pool grows by one, and the key is
            // created if initialization added none.
            prefabFree = SpawnASinglePrefab(prefab);
            if (prefabFree == null)
            {
                Debug.LogError("PopUp Initialization Failed: the Prefab Setting " + Alias +
                    " Does not have a 'PopUpObject.cs' Script attached" +
                    "\n Ignoring this ConfigSpawning");
                return null;
            }

            if (!exists) PrefabsPool.Add(Alias, new List<PopUpObject>());

            PrefabsPool[Alias].Add(prefabFree);
        }
        return prefabFree;
    }

    /// <summary>
    /// Shows one of the advanced popUps which has unique behaviors and complex forms 
    /// </summary>
    public static void ShowAdvancedPopUp(string alias)
    {
        if (local != null && local.AdvancedPopUp != null)
        {
            if (local.AdvancedPopUp.ContainsKey(alias))
            {
                // The popup is activated before InitializePopUp so its own setup runs on an active
                // object. An unknown alias only logs, and a missing local does nothing.
                local.AdvancedPopUp[alias].gameObject.SetActive(true);
                local.AdvancedPopUp[alias].InitializePopUp();
            }
            else Trace.LogError("PopUp: Advanced PopUp '"+alias+"' not found");
        }
    }

    //Refers to both
    public static bool IsAnyPopUpActive() { return IsStandartPopUpActive() || IsAdvancedPopUpActive(); }

    public static bool IsStandartPopUpActive()
    {  
        if (local == null) { Trace.LogError("PopUp: No hay local!, error gordo..."); return false; }

        if (PrefabsPool == null) return false;
        var theList = PrefabsPool.Values.ToList();
        foreach (var item in theList)
        { 
        //item -> PopUp
            for (int j = 0; j < item.Count; j++)
            {
                if (item[j].InUse) return true;
            }
        }
        return false;
    }
    public static bool IsAdvancedPopUpActive()
    {
        if (local == null) { Trace.LogError("PopUp: No hay local!, error gordo..."); return false; }

        //Advanced
        if(local.AdvancedPopUp == null) return false; //chapuz
        
        var theList = local.AdvancedPopUp.Values.ToList();
        if (theList.Find(x => x.gameObject.activeSelf) == null) return false;
        else return true;
    }

    public static bool IsAdvancedPopUpActive(string alias)
    {
        // alias must be a key of AdvancedPopUp, because the indexer throws KeyNotFoundException
        // otherwise.
        if (local == null) { Trace.LogError("PopUp: No hay local!, error gordo..."); return false; }

        //Advanced
        if (local.AdvancedPopUp[alias].gameObject.activeSelf) return true;
        return false;
    }

    /// <summary>
    /// This subscribes only if GameFlow_Template.i exists when the component is enabled. Each shown
    /// PopUpObject also subscribes, so one back press closes the open standard popups along with
    /// every active advanced one.
    /// </summary>
    private void OnEnable()
    { if (GameFlow_Template.i) GameFlow_Template.i.OnAndroidBackButtonPress += CloseAllAdvancedPopUps; }
    private void OnDisable()
    { if (GameFlow_Template.i) GameFlow_Template.i.OnAndroidBackButtonPress -= CloseAllAdvancedPopUps; }

    void CloseAllAdvancedPopUps(bool popUpActive)
    {
        // The bool argument is ignored. ClosePopUp is called only for advanced popups whose
        // GameObject is active.
        var theList = AdvancedPopUp.Values.ToList();
        for (int j = 0; j < theList.Count; j++)
        {

            if (theList[j].gameObject.activeSelf)
                theList[j].ClosePopUp();
        }
    }


    #endregion
}
