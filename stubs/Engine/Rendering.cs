// Stand-in for the Unity engine's rendering side: sprites, renderers, lines, curves, particles,
// animators, fonts and an orthographic camera. Nothing is drawn; the state is kept for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public partial class Material : Object
    {
    }

    public partial class Font : Object
    {
        [field: SerializeField] public Material material { get; set; }
    }

    public partial class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public Material sharedMaterial { get; set; }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public partial class LineRenderer : Renderer
    {
        [field: SerializeField] public Gradient colorGradient { get; set; }
        public Vector3[] Positions { get; private set; } = new Vector3[0];

        /// <summary>
        /// The whole array becomes the point list, so its length sets the count, whereas Unity's
        /// SetPositions leaves positionCount as it is and uses only that many points.
        /// </summary>
        public void SetPositions(Vector3[] positions) => Positions = (Vector3[])positions.Clone();
    }

    [Serializable]
    public partial class Gradient
    {
        /// <summary>
        /// A single colour stands for the whole gradient, whereas Unity's Gradient blends colour
        /// and alpha keys along the line.
        /// </summary>
        public Color color = Color.white;
    }

    [Serializable]
    public partial struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Linear between keys, clamped at both ends.</summary>
        public float Evaluate(float time)
        {
            // Between keys the value is a straight-line blend, unlike Unity, which follows each
            // key's tangents.
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>Keeps its parameters; a trigger stays set until the host reads it.</summary>
    public partial class Animator : Behaviour
    {
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetTrigger(string name) => Parameters[name] = "trigger";
    }

    public partial class ParticleSystem : Component
    {
        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public partial struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float value) => new MinMaxCurve { constant = value };
        }

        public partial struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value.constant; }
            public float rateOverTimeMultiplier { get => system.rate; set => system.rate = value; }
        }

        public partial struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startLifetime { get => system.lifetime; set => system.lifetime = value.constant; }
        }

        [SerializeField] internal bool emissionEnabled = true;
        [SerializeField] internal float rate = 10;
        [SerializeField] internal float lifetime = 1;
        private float toEmit;
        private readonly List<Particle> particles = new List<Particle>();

        /// <summary>
        /// A system starts stopped and emits only after Play is called, whereas in Unity
        /// playOnAwake is on by default and the system starts by itself.
        /// </summary>
        public bool isPlaying { get; private set; }
        public float time { get; private set; }
        public int particleCount => particles.Count;
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };

        public void Play()
        {
            isPlaying = true;
            time = 0;
        }

        public void Stop() => isPlaying = false;

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            particles.AddRange(buffer.Take(size));
        }

        /// <summary>Ages the particles and, while playing, emits at the rate from the system's position.</summary>
        private void Update()
        {
            float dt = Time.deltaTime;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                var p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0) particles.RemoveAt(i);
                else particles[i] = p;
            }
            if (!isPlaying) return;
            time += dt;
            if (!emissionEnabled) return;
            for (toEmit += rate * dt; toEmit >= 1; toEmit--)
            {
                particles.Add(new Particle { position = transform.position, remainingLifetime = lifetime, startLifetime = lifetime });
            }
        }
    }

    public enum TextAnchor
    {
        MiddleCenter = 4,
    }

    [RequireComponent(typeof(MeshRenderer))]
    public partial class TextMesh : Component
    {
        [field: SerializeField] public string text { get; set; }
        [field: SerializeField] public Font font { get; set; }
        [field: SerializeField] public TextAnchor anchor { get; set; }
        [field: SerializeField] public int fontSize { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    /// <summary>Orthographic, looking down +z; screen (0,0) is the bottom left.</summary>
    public partial class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// The screen size is a fixed value that can be set here, not read from the display as
        /// Unity's read-only pixelWidth and pixelHeight are.
        /// </summary>
        [field: SerializeField] public int pixelWidth { get; set; } = 1080;
        [field: SerializeField] public int pixelHeight { get; set; } = 1920;

        /// <summary>
        /// The first enabled camera counts as main, whereas Unity picks the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        private float UnitsPerPixel => orthographicSize * 2 / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3((s.x - pixelWidth / 2f) * UnitsPerPixel + c.x, (s.y - pixelHeight / 2f) * UnitsPerPixel + c.y, c.z + s.z);
        }

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward);
    }
}
