// Stand-in for the engine's ParticleSystem: no simulation; it counts the particles emitted (the host may set the
// count) and keeps its playing state and emission rates.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
        private MinMaxCurve m_RateOverDistance = new MinMaxCurve(0f);
        private bool m_EmissionEnabled = true;

        public int particleCount { get; set; }
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public bool isEmitting => isPlaying && m_EmissionEnabled;
        public EmissionModule emission => new EmissionModule(this);

        public void Emit(int count) { particleCount += count; }

        public void Play() => Play(true);
        public void Play(bool withChildren) => each(withChildren, p => p.isPlaying = true);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => each(withChildren, p => p.isPlaying = false);
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) => each(withChildren, p => p.particleCount = 0);

        private void each(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.m_EmissionEnabled; } set { system.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.m_RateOverTime; } set { system.m_RateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return system.m_RateOverDistance; } set { system.m_RateOverDistance = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public float Evaluate(float time) => constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
