/*
 * One level as the levels database describes it: its ID, the scene that plays it, the tile (levels
 * menu page) it belongs to, the word in the selected language, the keys of its two pictures, how
 * many letters of the word start placed (FreeChars) and how many extra random letters the keyboard
 * gets (RandomChars).
 */
using System;
using UnityEngine;

[Serializable]
public class LevelParameters
{
    [SerializeField] int _ID;
    [SerializeField] string _SceneName;
    [SerializeField] int _ParentLevel;
    [SerializeField] string _Word;
    [SerializeField] string _Image1;
    [SerializeField] string _Image2;
    [SerializeField] int _FreeChars;
    [SerializeField] int _RandomChars;

    public LevelParameters() : this(0, string.Empty, 0, string.Empty, string.Empty, string.Empty, 0, 0) { }

    public LevelParameters(LevelParameters p)
        : this(p._ID, p._SceneName, p._ParentLevel, p._Word, p._Image1, p._Image2, p._FreeChars, p._RandomChars) { }

    public LevelParameters(int id, string sceneName, int parentLevel, string word, string image1, string image2, int freeChars, int randomChars)
    {
        _ID = id;
        _SceneName = sceneName;
        _ParentLevel = parentLevel;
        _Word = word;
        _Image1 = image1;
        _Image2 = image2;
        _FreeChars = freeChars;
        _RandomChars = randomChars;
    }

    public int ID
    {
        get { return _ID; }
        set { _ID = value; }
    }
    public string SceneName { get { return _SceneName; } }
    public int ParentLevel { get { return _ParentLevel; } }
    public string Word { get { return _Word; } }
    public string Image1 { get { return _Image1; } }
    public string Image2 { get { return _Image2; } }
    public int FreeChars
    {
        get { return _FreeChars; }
        set { _FreeChars = value; }
    }
    public int RandomChars
    {
        get { return _RandomChars; }
        set { _RandomChars = value; }
    }
}
