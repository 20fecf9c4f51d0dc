// Stand-in for UnityEngine.ParticleSystem: a plain stand-in, no particles are drawn and nothing reads
// whether a system plays, so Play has nothing to do.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }
}
