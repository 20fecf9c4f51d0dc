/*
 * The game's links, a settings asset (Resources/Linker.json): the store page of the game in the
 * browser, which sharing and the rate popup hand on.
 */
using UnityEngine;

public class Linker_Template : ScriptableObject
{
    static Linker_Template _i;
    public static Linker_Template i
    {
        get
        {
            if (_i == null) _i = Resources.Load<Linker_Template>("Linker");
            return _i;
        }
    }

    [SerializeField] public string AndroidBrowserURL;
}
