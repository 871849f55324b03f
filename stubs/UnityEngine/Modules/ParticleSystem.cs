// Stand-in for UnityEngine.ParticleSystem: play state and module values are kept; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float duration = 5f;
        Color startColor = Color.white;
        Vector3 shapeScale = Vector3.one, shapePosition;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Clear does nothing here, while Unity's Clear removes every live particle.
        /// </summary>
        public void Clear() { }

        // Like Unity's module structs, these write through to their system.
        public struct MainModule
        {
            readonly ParticleSystem ps;

            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            /// <summary>
            /// duration is read-only in this stub, while Unity's can be set while the system is
            /// stopped.
            /// </summary>
            public float duration => ps.duration;
            public Color startColor { get => ps.startColor; set => ps.startColor = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
            public Vector3 position { get => ps.shapePosition; set => ps.shapePosition = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
