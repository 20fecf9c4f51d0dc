/*
 * Base of everything the game keeps on disk (the profile, the current session). Save writes this
 * object as JSON (JsonUtility's rules) to persistentDataPath/SAVE_FILE when it is saveable; Load
 * overwrites this object from that file when it exists. FirstSave tells whether it was ever written
 * or read back from its file.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public abstract class Data<T> where T : Data<T>
{
    [NonSerialized] public bool Saveable;
    [NonSerialized] bool _firstSave;

    public abstract string SAVE_FILE { get; }

    public bool FirstSave
    {
        get { return _firstSave; }
    }

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SAVE_FILE); }
    }

    public Data() : this(true) { }

    public Data(bool saveable)
    {
        Saveable = saveable;
    }

    public Data(Data<T> other)
    {
        Saveable = other.Saveable;
        _firstSave = other._firstSave;
    }

    public void Save()
    {
        if (!Saveable) return;
        File.WriteAllText(SavePath, JsonUtility.ToJson(this));
        _firstSave = true;
    }

    public T Load()
    {
        if (CheckIfFileExists())
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), this);
            _firstSave = true;
        }
        return (T)this;
    }

    public bool CheckIfFileExists()
    {
        return File.Exists(SavePath);
    }
}
