// Stand-in for UnityEngine's AudioClip and AudioSource and UnityEngine.Audio's AudioMixerGroup. There
// is no sound device: a sound lasts its clip's length / pitch seconds of the unscaled frame clock
// (Time.unscaledTime), and every Play/PlayOneShot records "sound: <clip> volume=<v>" for the host.
using System;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Seconds; a placeholder clip made by name lasts one second unless the host sets it.
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public AudioMixerGroup outputAudioMixerGroup;
        float m_Start = -1, m_ShotsEnd;

        // Seconds of clip played since Play (-1 start: not playing); pitch 2 plays twice as fast.
        float Played { get { return (Time.unscaledTime - m_Start) * Math.Abs(pitch); } }
        bool ClipPlaying { get { return m_Start >= 0 && clip != null && Played < clip.length; } }

        // One-shots play over one another and over the clip; the source plays while any of them does.
        public bool isPlaying { get { return ClipPlaying || Time.unscaledTime < m_ShotsEnd; } }

        // The position in the clip started with Play; one-shots leave it at 0, as in Unity.
        public float time { get { return ClipPlaying ? Played : 0; } }

        public void Play()
        {
            if (clip == null) return;
            m_Start = Time.unscaledTime;
            Record(clip, volume);
        }

        public void PlayOneShot(AudioClip clip)
        {
            m_ShotsEnd = Math.Max(m_ShotsEnd, Time.unscaledTime + clip.length / Math.Abs(pitch));
            Record(clip, volume);
        }

        public void Stop() { m_Start = -1; m_ShotsEnd = 0; }

        static void Record(AudioClip clip, float v) { Engine.Record("sound", clip.name + " volume=" + v.ToString("0.##", CultureInfo.InvariantCulture)); }
    }
}
