// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; a system plays (with its child
// systems, as Play does by default) for its duration on the scaled frame clock.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float m_Start = float.NegativeInfinity;

        // Seconds one cycle of emission lasts (Unity's main.duration, 5 by default).
        public float duration = 5f;
        public bool isPlaying { get { return Time.time - m_Start < duration; } }

        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Start = Time.time;
        }
    }
}
