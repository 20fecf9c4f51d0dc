// Stand-in for UnityEngine's AudioClip and AudioSource and UnityEngine.Audio's AudioMixerGroup. There
// is no sound device: a sound lasts its clip's length / pitch seconds of the unscaled frame clock
// (Time.unscaledTime), and every PlayOneShot records "sound: <clip> volume=<v>" for the host.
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
        float m_ShotsEnd;

        // One-shots play over one another; the source plays while any of them does (pitch 2 plays
        // twice as fast).
        public bool isPlaying { get { return Time.unscaledTime < m_ShotsEnd; } }

        // The position in the clip: the game plays one-shots only, and they leave it at 0, as in Unity.
        public float time { get { return 0; } }

        public void PlayOneShot(AudioClip clip)
        {
            m_ShotsEnd = Math.Max(m_ShotsEnd, Time.unscaledTime + clip.length / Math.Abs(pitch));
            Record(clip, volume);
        }

        public void Stop() { m_ShotsEnd = 0; }

        static void Record(AudioClip clip, float v) { Engine.Record("sound", clip.name + " volume=" + v.ToString("0.##", CultureInfo.InvariantCulture)); }
    }
}
