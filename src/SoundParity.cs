/*
 * Serializable store entry that describes one sound: its clip, lookup alias, volume, pitch and
 * queue behaviour, with useDefaults set by both non-copy constructors.
 */
using UnityEngine;

[System.Serializable]
public class SoundParity {
    public string Alias;
    public bool useDefaults;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(-3f, 3f)]
    public float pitch = 1f;
    public QueueBehaviour queue;

    public SoundParity()
    {
        clip = null;
        useDefaults = true;
        Alias = "none";
        volume = 1f;
        pitch = 1f;
        queue = QueueBehaviour.Use_Default;
    }

    public SoundParity(AudioClip newclip)
    {
        clip = newclip;
        useDefaults = true;
        // The clip's name becomes the alias, so newclip must not be null.
        Alias = newclip.name;
        volume = 1f;
        pitch = 1f;
        queue = QueueBehaviour.Use_Default;
    }

    public SoundParity(SoundParity sp)
    {
        // Copies field by field; the clip reference is shared, not duplicated.
        clip = sp.clip;
        useDefaults = sp.useDefaults;
        Alias = sp.Alias;
        volume = sp.volume;
        pitch = sp.pitch;
        queue = sp.queue;
    }
}
