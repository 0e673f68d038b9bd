// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; a system holds whether it plays (from Play,
// with its child systems, until Stop, while its object is active) and its emission rate.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;
        private float emissionRate = 10f;

        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.playing = false;
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        // A handle onto the system, as Unity's modules are: setting through a copy changes the system.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float rate
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value; }
            }
        }
    }
}
