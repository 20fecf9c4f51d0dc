/*
 * One entry of the profile's level history: how far the level was beaten, whether it was left
 * unfinished, when it started and finished, its parameters and its place (level in tile, tile).
 * The times are kept through their binary form, as JsonUtility cannot write a DateTime. Two entries
 * of the same level are equal, so a Distinct() over the history counts levels.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelProfile : ISerializationCallbackReceiver
{
    [SerializeField] public float Beated;
    [SerializeField] public bool LevelAborted;
    [NonSerialized] public DateTime LevelStarted;
    [NonSerialized] public DateTime LevelFinished;
    [SerializeField] public LevelParameters Parameters;
    [SerializeField] public int Level;
    [SerializeField] public int Tile;

    [HideInInspector]
    [SerializeField]
    long _levelStarted_binary, _levelFinished_binary;

    public LevelProfile()
    {
        LevelStarted = DateTime.Now;
        LevelFinished = DateTime.Now;
    }

    public LevelProfile(LevelSession session)
    {
        Beated = session.Beated;
        LevelAborted = !session.FinishedSession;
        LevelStarted = session.LevelStarted;
        LevelFinished = session.LevelFinished;
        Parameters = new LevelParameters(session.Parameters);
        Level = session.Level;
        Tile = session.Tile;
    }

    public LevelProfile(LevelProfile lp)
    {
        Beated = lp.Beated;
        LevelAborted = lp.LevelAborted;
        LevelStarted = lp.LevelStarted;
        LevelFinished = lp.LevelFinished;
        Parameters = lp.Parameters == null ? null : new LevelParameters(lp.Parameters);
        Level = lp.Level;
        Tile = lp.Tile;
    }

    public LevelProfile(float beated, LevelParameters parameters, int level, int tile) : this()
    {
        Beated = beated;
        Parameters = parameters;
        Level = level;
        Tile = tile;
    }

    int LevelID
    {
        get { return Parameters == null ? -1 : Parameters.ID; }
    }

    public override bool Equals(object obj)
    {
        LevelProfile other = obj as LevelProfile;
        return other != null && other.LevelID == LevelID;
    }

    public override int GetHashCode()
    {
        return LevelID;
    }

    public void OnBeforeSerialize()
    {
        _levelStarted_binary = LevelStarted.ToBinary();
        _levelFinished_binary = LevelFinished.ToBinary();
    }

    public void OnAfterDeserialize()
    {
        LevelStarted = DateTime.FromBinary(_levelStarted_binary);
        LevelFinished = DateTime.FromBinary(_levelFinished_binary);
    }
}
