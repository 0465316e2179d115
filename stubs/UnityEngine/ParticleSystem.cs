// Stand-in for the engine's ParticleSystem: no simulation; it counts the particles emitted (the host may set the
// count) and keeps its playing state and emission rate over distance.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private MinMaxCurve m_RateOverDistance = new MinMaxCurve(0f);

        public int particleCount { get; set; }
        public bool isPlaying { get; private set; }
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>
        /// Emit only adds to the count here and no particle is simulated or dies, while Unity's
        /// particles expire when their lifetime ends.
        /// </summary>
        public void Emit(int count) { particleCount += count; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => each(withChildren, p => p.isPlaying = true);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => each(withChildren, p => p.isPlaying = false);

        private void each(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverDistance { get { return system.m_RateOverDistance; } set { system.m_RateOverDistance = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }
}
