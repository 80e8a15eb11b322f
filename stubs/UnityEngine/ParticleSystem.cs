// Stand-in for UnityEngine.ParticleSystem: a play/pause/stop state machine on the game clock; no particle is
// simulated. Playing runs for `duration` (forever when looping); what it emitted stays alive `startLifetime`
// longer, so IsAlive() turns false after a stop (or a finished non-looping run) once that time has passed, or at
// once after Clear(). It starts by itself when its object becomes active if playOnAwake is set.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public sealed class ParticleSystem : Component
    {
        private enum State
        {
            Stopped,
            Playing,
            Paused
        }

        private State m_State = State.Stopped;
        private float m_TimeAtResume;      // playback time when it last started or resumed
        private float m_ResumedAt;         // game time of that moment
        private float m_PausedTime;
        private bool m_AliveAtPause;
        private float m_ParticlesUntil = float.NegativeInfinity;   // game time the last emitted particles die

        /// <summary>
        /// Settable here at any time; Unity's ParticleSystem.duration is read-only, and its main
        /// module only takes a new duration while the system is stopped.
        /// </summary>
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;

        private float Elapsed
        {
            get
            {
                if (m_State == State.Playing) return m_TimeAtResume + (Time.time - m_ResumedAt) * playbackSpeed;
                if (m_State == State.Paused) return m_PausedTime;
                return 0f;
            }
        }

        public float time
        {
            get
            {
                float t = Elapsed;
                return loop && duration > 0f ? t % duration : Math.Min(t, duration);
            }
            set
            {
                if (m_State == State.Paused) m_PausedTime = value;
                else
                {
                    m_TimeAtResume = value;
                    m_ResumedAt = Time.time;
                }
            }
        }

        private bool RunAlive
        {
            get { return loop || Elapsed < duration + startLifetime; }
        }

        public bool isPlaying { get { return m_State == State.Playing && RunAlive; } }
        public bool isPaused { get { return m_State == State.Paused; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (m_State == State.Paused)
            {
                m_TimeAtResume = m_PausedTime;
            }
            else if (m_State != State.Playing || !RunAlive)
            {
                m_TimeAtResume = 0f;
            }
            else
            {
                ForChildren(withChildren, p => p.Play(false));
                return;
            }
            m_ResumedAt = Time.time;
            m_State = State.Playing;
            ForChildren(withChildren, p => p.Play(false));
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            if (m_State != State.Stopped)
            {
                float t = Elapsed;
                float emittedUntil = loop ? t : Math.Min(t, duration);
                float left = emittedUntil + startLifetime - t;
                if (left > 0f) m_ParticlesUntil = Math.Max(m_ParticlesUntil, Time.time + left / Math.Max(playbackSpeed, 1e-6f));
            }
            m_State = State.Stopped;
            ForChildren(withChildren, p => p.Stop(false));
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            if (m_State == State.Playing)
            {
                m_AliveAtPause = RunAlive;
                m_PausedTime = Elapsed;
                m_State = State.Paused;
            }
            ForChildren(withChildren, p => p.Pause(false));
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            m_ParticlesUntil = float.NegativeInfinity;
            if (m_State == State.Paused) m_AliveAtPause = false;
            ForChildren(withChildren, p => p.Clear(false));
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            bool alive;
            if (m_State == State.Playing) alive = RunAlive;
            else if (m_State == State.Paused) alive = m_AliveAtPause;
            else alive = false;
            if (!alive) alive = Time.time < m_ParticlesUntil;
            if (!alive && withChildren)
            {
                foreach (ParticleSystem p in Children()) if (p.IsAlive(false)) return true;
            }
            return alive;
        }

        private ParticleSystem[] Children()
        {
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        private void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) return;
            foreach (ParticleSystem p in Children()) if (p != this) action(p);
        }

        internal override void EngineActivated()
        {
            if (playOnAwake && m_State != State.Playing) Play(false);
        }

        internal override void EngineDeactivated()
        {
            m_State = State.Stopped;
            m_ParticlesUntil = float.NegativeInfinity;
        }

        // ---- modules (views onto this system) ----

        public CollisionModule collision { get { return new CollisionModule(this); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

        internal bool m_CollisionEnabled;
        internal MinMaxCurve m_Bounce = new MinMaxCurve(1f);
        internal MinMaxCurve m_Dampen = new MinMaxCurve(0f);
        internal Transform[] m_Planes = new Transform[6];
        internal bool m_ForceEnabled;
        internal MinMaxCurve m_ForceX, m_ForceY, m_ForceZ;

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
                curveMultiplier = 1f;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constant = max;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 1f;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem ps;

            internal CollisionModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled { get { return ps.m_CollisionEnabled; } set { ps.m_CollisionEnabled = value; } }
            public MinMaxCurve bounce { get { return ps.m_Bounce; } set { ps.m_Bounce = value; } }
            public MinMaxCurve dampen { get { return ps.m_Dampen; } set { ps.m_Dampen = value; } }

            public void SetPlane(int index, Transform transform) { ps.m_Planes[index] = transform; }
        }

        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem ps;

            internal ForceOverLifetimeModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public bool enabled { get { return ps.m_ForceEnabled; } set { ps.m_ForceEnabled = value; } }
            public MinMaxCurve x { get { return ps.m_ForceX; } set { ps.m_ForceX = value; } }
            public MinMaxCurve y { get { return ps.m_ForceY; } set { ps.m_ForceY = value; } }
            public MinMaxCurve z { get { return ps.m_ForceZ; } set { ps.m_ForceZ = value; } }
        }
    }
}
