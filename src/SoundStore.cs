/*
 * Looks up sound and music entries by alias in a SoundStoreSettings asset assigned through a
 * serialized ScriptableObject field. The Get...Alias methods pick one match at random, so several
 * entries under one alias give variation; the GetAll... forms return every match. Both return null
 * when the list is missing or empty, logging a warning in debug mode, or when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundStore : MonoBehaviour
{
    [SerializeField]
    private ScriptableObject SoundStoreSettings_Object;

    private SoundStoreSettings _settings;
    
    public List<SoundParity> Sounds
    {
        get
        {
            return settings.Sounds;
        }
    }

    public List<MusicParity> Musics
    {
        get
        {
            return settings.Musics;
        }
    }

    /// <summary>
    /// Casts lazily so lookups work even before Awake has run; the explicit cast throws if the
    /// assigned asset is another ScriptableObject type.
    /// </summary>
    private SoundStoreSettings settings
    {
        get
        {
            if(_settings == null)
            {
                _settings = (SoundStoreSettings)SoundStoreSettings_Object;
            }
            
            return _settings;
        }
    }

    void Awake()
    {
        _settings = (SoundStoreSettings)SoundStoreSettings_Object;
    }

    private List<SoundParity> LookForAlias(string alias)
    {
        var result = new List<SoundParity>();
        for (int i = 0; i < Sounds.Count; i++)
        {
            // Plain string equality, so the match is exact and case-sensitive.
            if (Sounds[i].Alias == alias)
            {
                result.Add(Sounds[i]);
            }
        }
        return result;
    }

    private List<MusicParity> LookForAliasMusic(string alias)
    {
        var result = new List<MusicParity>();
        for (int i = 0; i < Musics.Count; i++)
        {
            if (Musics[i].Alias == alias)
            {
                result.Add(Musics[i]);
            }
        }
        return result;
    }

    public SoundParity GetAlias(string alias)
    {
        var matches = GetAllAlias(alias);
        if (matches == null)
        {
            return null;
        }
        return matches.RandomItem();
    }

    public List<SoundParity> GetAllAlias(string alias)
    {
        var gotofail = false;
        if (Sounds == null)
        {
            gotofail = true;
        }

        if (Sounds != null && Sounds.Count == 0)
        {
            gotofail = true;
        }

        if (gotofail)
        {
            if (SoundSystem.debug)
            {
                Debug.LogWarning("El Store de Sonidos esta vacío!");
            }
            return null;
        }

        var result = LookForAlias(alias);

        if (result == null)
        {
            return null;
        }

        // An empty result becomes null, so callers need only one check.
        if (result.Count == 0)
        {
            return null;
        }

        return result;
    }

    public MusicParity GetMusicAlias(string alias)
    {
        var matches = GetAllMusicAlias(alias);
        if (matches == null)
        {
            return null;
        }
        return matches.RandomItem();
    }

    /// <summary>
    /// Applies the same checks as GetAllAlias, over the music list.
    /// </summary>
    public List<MusicParity> GetAllMusicAlias(string alias)
    {
        var gotofail = false;
        if (Musics == null)
        {
            gotofail = true;
        }

        if (Musics != null && Musics.Count == 0)
        {
            gotofail = true;
        }

        if (gotofail)
        {
            if (SoundSystem.debug)
            {
                Debug.LogWarning("El Store de Música esta vacío!");
            }
            return null;
        }

        var result = LookForAliasMusic(alias);

        if (result == null)
        {
            return null;
        }

        if (result.Count == 0)
        {
            return null;
        }

        return result;
    }
}

public static class MusicExtensions
{
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index stays within 0 to
    /// Count-1; an empty list gives the type's default.
    /// </summary>
    public static T RandomItem<T>(this List<T> list)
    {
        if (list.Count == 0) return default(T);
        var index = UnityEngine.Random.Range(0, list.Count);
        return list[index];
    }
}
