// Stand-in for Unity: ParticleSystem with its main and shape modules. No particles are made; the
// settings are kept and a system counts as playing from Play until Stop or its duration ends.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        MinMaxGradient startColor = Color.white;
        MinMaxCurve startLifetime = new MinMaxCurve(5f);
        MinMaxCurve startSpeed = new MinMaxCurve(5f);
        MinMaxCurve startSize = new MinMaxCurve(1f);
        Mesh shapeMesh;
        Vector3 shapePosition;
        Vector3 shapeScale = new Vector3(1f, 1f, 1f);

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float playTime;

        public MainModule main { get { return new MainModule(this); } }

        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play()
        {
            playing = true;
            playTime = 0f;
        }

        public void Stop() { playing = false; }

        internal override void EngineAwake()
        {
            base.EngineAwake();
            if (playOnAwake) Play();
        }

        internal override void EngineUpdate()
        {
            if (!playing) return;
            playTime += Time.deltaTime;
            if (!loop && playTime >= duration + startLifetime.constantMax) playing = false;
        }

        // Like Unity's, a module is a handle: setting its members changes the system.
        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            /// <summary>
            /// In this stub, playOnAwake and the startLifetime setter below are internal, while
            /// Unity lets scripts set both.
            /// </summary>
            internal bool playOnAwake { get { return ps.playOnAwake; } set { ps.playOnAwake = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } internal set { ps.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public float startSpeedMultiplier { get { return ps.startSpeed.constantMax; } set { ps.startSpeed.constantMax = value; } }
            public float startSizeMultiplier { get { return ps.startSize.constantMax; } set { ps.startSize.constantMax = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public Mesh mesh { get { return ps.shapeMesh; } set { ps.shapeMesh = value; } }
            public Vector3 position { get { return ps.shapePosition; } set { ps.shapePosition = value; } }
            public Vector3 scale { get { return ps.shapeScale; } set { ps.shapeScale = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            /// <summary>
            /// Here constantMax is internal and constant below has no setter, while in Unity both
            /// are public and can be set.
            /// </summary>
            internal float constantMax;

            internal MinMaxCurve(float constant)
            {
                constantMin = 0f;
                constantMax = constant;
            }

            public float constant { get { return constantMax; } }
        }

        public struct MinMaxGradient
        {
            internal Color colorMax;

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient { colorMax = color }; }
        }
    }
}
