/*
 * Asset holding the sound and music entry lists, which are serialized but hidden from the default
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundStoreSettings : ScriptableObject
{
    [SerializeField]
    [HideInInspector]
    public List<SoundParity> Sounds;

    [SerializeField]
    [HideInInspector]
    public List<MusicParity> Musics;
}
