/*
 * Builds the playback settings for one music clip: a SoundConfig plus a Loop flag that is resolved
 * when the config is built. A LoopBehaviour of Use_Default reads SoundSystem.i.defaultMusicLoop.
 * The constructors accept raw values, another MusicConfig, a plain SoundConfig or a serialized
 * MusicParity entry.
 */
using System;
using UnityEngine;

public class MusicConfig : SoundConfig
{
    public bool Loop;

    /// <summary>
    /// Passes zero fades and the default queue and loop, so SoundSystem.i must exist to resolve the
    /// loop.
    /// </summary>
    public MusicConfig() : this(null, 1f, 1f, 0, 0, QueueBehaviour.Use_Default, null, LoopBehaviour.Use_Default, null) { }

    public MusicConfig(AudioClip clip, float volume, float pitch, float fadein, float fadeout, QueueBehaviour queue,Action onClipFinish, LoopBehaviour loop,string alias) : base(clip,volume,pitch,fadein,fadeout,queue,onClipFinish,alias)
    {
        switch (loop)
        {
            case LoopBehaviour.Use_Default: Loop = SoundSystem.i.defaultMusicLoop; break;
            case LoopBehaviour.Loop: Loop = true; break;
            case LoopBehaviour.NoLoop: Loop = false; break;
        }
    }

    /// <summary>
    /// The resolved Loop is turned back into an explicit Loop or NoLoop, so the copy keeps the
    /// source's value even if the default loop setting has changed since.
    /// </summary>
    public MusicConfig(MusicConfig mc) : this(mc.Clip, mc.Volume, mc.Pitch, mc.FadeInTime, mc.FadeOutTime, mc.Queue, mc.OnClipFinish, mc.Loop ? LoopBehaviour.Loop : LoopBehaviour.NoLoop, mc.Alias) { }

    public MusicConfig(SoundConfig sc) : this(sc.Clip, sc.Volume, sc.Pitch, sc.FadeInTime, sc.FadeOutTime, sc.Queue,  sc.OnClipFinish, LoopBehaviour.Use_Default,sc.Alias) { }

    public MusicConfig(AudioClip clip)
    {
        // Without a SoundSystem instance, none of the fields below are set.
        if (SoundSystem.i == null)
            return;

        Volume = SoundSystem.i.defaultVolume;
        Pitch = SoundSystem.i.defaultPitch;
        FadeInTime = 0;
        FadeOutTime = 0;

        Clip = clip;
        Queue = QueueBehaviour.Use_Default;

        Loop = SoundSystem.i.defaultMusicLoop;
    }

    public MusicConfig(MusicParity soundParity) : base(soundParity)
    {
        // An entry marked useDefaults ignores its own loop choice.
        if (soundParity.useDefaults)
        {
            Loop = SoundSystem.i.defaultMusicLoop;
        }
        else
        {
            switch (soundParity.loop)
            {
                case LoopBehaviour.Use_Default: Loop = SoundSystem.i.defaultMusicLoop; break;
                case LoopBehaviour.Loop: Loop = true; break;
                case LoopBehaviour.NoLoop: Loop = false; break;
            }
        }
        
        Alias = soundParity.Alias;
    }
}
