// Blank placeholder art and the small helpers the scenes are built with.
using UnityEngine;

public static class Art
{
    /// <summary>
    /// Sprite multiplies unit sizes by this and passes it to Sprite.Create, so a 1.4 x 0.2 sprite
    /// takes a 140 x 20 pixel region and spans 1.4 x 0.2 world units.
    /// </summary>
    public const float PIXELS_PER_UNIT = 100f;
    /// <summary>
    /// Textures by name, so sprites made under one name share one texture.
    /// </summary>
    private static readonly Dictionary<string, Texture2D> s_textures = new Dictionary<string, Texture2D>();

    public static Font Font = new Font("Placeholder");

    public static Texture2D Texture(string name, int width = 64, int height = 64)
    {
        Texture2D texture;
        // A cached texture is reused only if neither side is smaller than asked; otherwise it is
        // replaced by one of exactly the asked size, so 140 x 20 after 64 x 64 leaves 140 x 20,
        // and a later 64 x 64 replaces it again.
        if (!s_textures.TryGetValue(name, out texture) || texture.width < width || texture.height < height)
        {
            texture = new Texture2D(width, height) { name = name };
            s_textures[name] = texture;
        }
        return texture;
    }

    // A sprite of w x h units; the pivot is its centre unless given (0..1).
    public static Sprite Sprite(string name, float w, float h, float pivotX = 0.5f, float pivotY = 0.5f)
    {
        // The casts truncate, so 0.333 units gives 33 pixels; the rect takes the bottom-left part
        // of a cached texture that may be larger.
        int pw = (int)(w * PIXELS_PER_UNIT), ph = (int)(h * PIXELS_PER_UNIT);
        return UnityEngine.Sprite.Create(Texture(name, pw, ph), new Rect(0, 0, pw, ph), new Vector2(pivotX, pivotY), PIXELS_PER_UNIT);
    }

    /// <summary>
    /// 44100 samples of one channel at 44100 Hz, so each clip lasts one second.
    /// </summary>
    public static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false, false); }

    public static List<AudioClip> Clips(params string[] names) { return names.Select(Clip).ToList(); }

    public static GameObject Object(string name, Transform parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    public static SpriteRenderer Sprite(GameObject go, Sprite sprite)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        return sr;
    }

    // A solid (or trigger) box the size of the object's sprite.
    public static BoxCollider2D Box(GameObject go, bool isTrigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = isTrigger;
        return box;
    }

    public static AudioSource Source(GameObject go, AudioClip clip, bool loop, bool playOnAwake)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.playOnAwake = playOnAwake;
        return source;
    }

    public static GameObject Camera(float x, float y, float size)
    {
        GameObject go = Object("Main Camera", null, x, y);
        go.tag = "MainCamera";
        // z is set to -10 after Object placed the camera at 0, keeping it in front of sprites at z
        // 0; the MainCamera tag is what Camera.main looks for.
        go.transform.position = new Vector3(x, y, -10f);
        go.AddComponent<Camera>().orthographicSize = size;
        return go;
    }
}
