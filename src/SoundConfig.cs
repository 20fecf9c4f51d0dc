/*
 * Describes how one clip should play: the clip, volume, pitch, fade times, queue behaviour, alias
 * and a callback for when it finishes. The constructors fill it from explicit values, from the
 * SoundSystem.i defaults, from a SoundParity, or by copying another config. FireOnClipFinish
 * invokes the callback when one is set.
 */
using System;
using UnityEngine;

/// <summary>
/// Clase Configurable de audio. 
/// </summary>
public class SoundConfig
{
    #region Public Variables

    public AudioClip Clip;
    public float FadeInTime;
    public float FadeOutTime;
    public System.Action OnClipFinish;
    public QueueBehaviour Queue;
    #endregion

    #region Private Variables

    public string Alias = string.Empty;
    public float Volume = 1;
    public float Pitch = 1;
    #endregion

    #region Main Methods
    /// <summary>
    /// Gives volume and pitch 1, no fades and Use_Default queue, with a null clip, callback and
    /// alias.
    /// </summary>
    public SoundConfig() : this(null, 1, 1, 0, 0, QueueBehaviour.Use_Default, null, null)
    {
    }

    public SoundConfig(AudioClip clip)
    {
        // With no SoundSystem.i, only the field initializers apply: volume and pitch 1, an empty
        // alias, and the Clip left null.
        if (SoundSystem.i == null) { return; }
        Volume = SoundSystem.i.defaultVolume;
        Pitch = SoundSystem.i.defaultPitch;
        FadeInTime = 0.0f;
        FadeOutTime = 0.0f;
        Clip = clip;
        OnClipFinish = null;
        Queue = QueueBehaviour.Use_Default;
    }

    public SoundConfig(SoundParity soundParity)
    {
        Clip = soundParity.clip;
        FadeInTime = 0.0f;
        FadeOutTime = 0.0f;
        OnClipFinish = null;

        // With useDefaults, volume and pitch come from SoundSystem.i and the queue from
        // Use_Default, and the parity's own values are ignored; the alias is copied in both cases.
        if (soundParity.useDefaults)
        {
            Volume = SoundSystem.i.defaultVolume;
            Pitch = SoundSystem.i.defaultPitch;
            Queue = QueueBehaviour.Use_Default;
        }
        else
        {
            Volume = soundParity.volume;
            Pitch = soundParity.pitch;
            Queue = soundParity.queue;
        }
        Alias = soundParity.Alias;
    }

    public SoundConfig(AudioClip clip, float volume, float pitch, float fadeInTime, float fadeOutTime, QueueBehaviour queue, System.Action onClipFinish, string alias)
    {
        Clip = clip;
        Volume = volume;
        Pitch = pitch;
        FadeInTime = fadeInTime;
        FadeOutTime = fadeOutTime;
        Queue = queue;
        OnClipFinish = onClipFinish;
        Alias = alias;
    }

    /// <summary>
    /// A shallow copy: the clip and the callback are the same references as in the source config.
    /// </summary>
    public SoundConfig(SoundConfig sc) : this(sc.Clip, sc.Volume, sc.Pitch, sc.FadeInTime, sc.FadeOutTime, sc.Queue, sc.OnClipFinish, sc.Alias)
    {
    }

    public void FireOnClipFinish()
    {
        // Does nothing when no callback is set.
        if (OnClipFinish != null)
        {
            OnClipFinish();
        }
    }
    #endregion
}
