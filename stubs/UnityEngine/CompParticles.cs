// Stand-in for the Unity engine's ParticleSystem: play state only, no particles are simulated.
namespace UnityEngine
{
    /// <summary>Emitting after Play until Stop; Play and Stop also act on the child systems, as the engine's do by default.</summary>
    public class ParticleSystem : Component
    {
        bool emitting;
        public bool isPlaying => emitting;
        public bool isEmitting => emitting;
        public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.emitting = true; }
        public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.emitting = false; }
    }
}
