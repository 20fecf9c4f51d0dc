/*
 * The loading screen: a lasting overlay (the Loading scene, which GameFlow loads additively at its
 * start) that covers the screen while the next scene loads asynchronously, and stays while an
 * interstitial holds it (WaitInterstitial). Opens the Loading scene itself when it is not there.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenManager_Template : MonoBehaviour
{
    /// <summary>
    /// True mientras un intersticial retiene la pantalla de carga.
    /// </summary>
    public static bool WaitInterstitial = false;

    static LoadingScreenManager_Template instance;

    [SerializeField] protected GameObject LoadingPanel;

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        LoadingPanel.SetActive(false);
    }

    public static void LoadScene(string loadingScene, string scene, Action callback = null)
    {
        GameFlow_Template.i.StartCoroutine(_load(loadingScene, () => SceneManager.LoadSceneAsync(scene), callback));
    }

    public static void LoadScene(string loadingScene, int sceneIndex, Action callback = null)
    {
        GameFlow_Template.i.StartCoroutine(_load(loadingScene, () => SceneManager.LoadSceneAsync(sceneIndex), callback));
    }

    static IEnumerator _load(string loadingScene, Func<AsyncOperation> load, Action callback)
    {
        if (instance == null)
            SceneManager.LoadScene(loadingScene, LoadSceneMode.Additive);
        while (instance == null)
            yield return null;

        instance.LoadingPanel.SetActive(true);
        yield return null;

        AsyncOperation op = load();
        while (!op.isDone)
            yield return null;

        // La scene nueva arranca; si lanza un intersticial, la pantalla de carga espera a que se cierre.
        yield return null;
        while (WaitInterstitial)
            yield return null;

        instance.LoadingPanel.SetActive(false);
        if (callback != null)
            callback();
    }
}
