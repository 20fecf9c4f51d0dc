/*
 * Watches the screen's shape: ScreenOrientation is Portrait or Landscape by width and height, and
 * OnAfterScreenModeChanged is raised when the screen turns. Lasts across scenes.
 */
using System;
using UnityEngine;

public class ResolutionChecker : MonoBehaviour
{
    static ResolutionChecker _i;
    public static ResolutionChecker i
    {
        get
        {
            if (_i == null) InitializeResChecker();
            return _i;
        }
    }

    public event Action<Orientation> OnAfterScreenModeChanged;
    Orientation lastOrientation;

    public static void InitializeResChecker()
    {
        if (_i != null) return;
        GameObject go = new GameObject("ResolutionChecker");
        DontDestroyOnLoad(go);
        _i = go.AddComponent<ResolutionChecker>();
        _i.lastOrientation = _i.ScreenOrientation;
    }

    public Orientation ScreenOrientation
    {
        get { return Screen.width > Screen.height ? Orientation.Landscape : Orientation.Portrait; }
    }

    void Update()
    {
        Orientation o = ScreenOrientation;
        if (o == lastOrientation) return;

        lastOrientation = o;
        Trace.Log("ResolutionChecker: la pantalla gira a " + o);
        if (OnAfterScreenModeChanged != null)
            OnAfterScreenModeChanged(o);
    }
}
