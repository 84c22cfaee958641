// Stand-in for the Unity engine (UnityEngine): assets, sprites, the camera, sound and particles.
// Nothing is drawn or heard: sprites have bounds, sounds print "sound: <clip>" to the host's output.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    /// <summary>
    /// Unlike Unity, whose Material constructors need a shader or material, this Material is made
    /// without one, and its renderQueue starts at a fixed 2000.
    /// </summary>
    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        private Vector2 m_pivot;

        // Local bounds: pivot is normalized (0..1), the sprite is rect size / pixelsPerUnit wide.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((0.5f - m_pivot.x) * size.x, (0.5f - m_pivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, m_pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Renderer : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;
        [field: SerializeField]
        public Material[] materials { get; set; } = { new Material() };
        /// <summary>
        /// In this stub the base bounds is a zero-size box at the transform position, whereas
        /// Unity's covers the rendered geometry.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
        [field: SerializeField]
        public Color color { get; set; } = Color.white;

        // Axis-aligned: from the sprite's size, the position and the scale.
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 scale = transform.lossyScale;
                Bounds local = sprite.bounds;
                Vector3 size = Vector3.Scale(local.size, scale);
                size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
                return new Bounds(transform.position + Vector3.Scale(local.center, scale), size);
            }
        }
    }

    public class Camera : Behaviour
    {
        [field: SerializeField]
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera");
            }
        }

        /// <summary>
        /// The camera is always treated as orthographic and unrotated, whereas Unity uses the
        /// camera's projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 pos = transform.position;
            return new Vector3(pos.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                pos.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, pos.z + p.z);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// This stub ignores the length, channel, frequency, 3D and stream arguments; in Unity they
        /// set the clip's samples, channels and frequency.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField]
        public AudioClip clip { get; set; }
        [field: SerializeField]
        public bool loop { get; set; }
        [field: SerializeField]
        public float volume { get; set; } = 1f;
        [field: SerializeField]
        public float pitch { get; set; } = 1f;
        [field: SerializeField]
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        internal override void EngineAwake()
        {
            if (playOnAwake && enabled && clip != null) Play();
        }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Player.Print("sound: " + clip.name);
        }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Player.Print("sound: " + oneShot.name);
        }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        [field: SerializeField]
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
