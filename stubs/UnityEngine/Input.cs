// Stand-in for the Unity engine (UnityEngine): keyboard, mouse clicks, touches and the gyro, fed by Player.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Settable here; Unity's attitude is read-only and comes from the device's gyroscope.
        /// </summary>
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        private sealed class Finger
        {
            public int Id;
            public Vector2 From;
            public Vector2 To;
            public int Frames;
            public int FramesHeld;
        }

        private static readonly Dictionary<KeyCode, int> s_keyFrames = new Dictionary<KeyCode, int>();
        private static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_heldBefore = new HashSet<KeyCode>();
        private static readonly List<Finger> s_fingers = new List<Finger>();
        private static Vector2? s_pendingClick;
        internal static Vector2? s_click;
        private static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_heldBefore.Contains(key); }
        public static bool anyKeyDown { get { return s_held.Except(s_heldBefore).Any() || s_click.HasValue; } }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }

        internal static void Hold(KeyCode key, int frames)
        {
            if (frames > 0) s_keyFrames[key] = frames;
            else s_keyFrames.Remove(key);
        }

        internal static void Click(Vector2 guiPoint) { s_pendingClick = guiPoint; }

        // A finger held for some frames, sliding from one point to another.
        internal static void AddTouch(Vector2 from, Vector2 to, int frames)
        {
            int id = 0;
            while (s_fingers.Exists(f => f.Id == id)) id++;
            s_fingers.Add(new Finger { Id = id, From = from, To = to, Frames = frames });
        }

        internal static void BeginFrame()
        {
            s_heldBefore = s_held;
            s_held = new HashSet<KeyCode>(s_keyFrames.Keys);
            s_click = s_pendingClick;
            s_pendingClick = null;
            // The mouse position moves only on a click here, flipped from GUI coordinates (y down)
            // to screen ones (y up); Unity updates it whenever the pointer moves.
            if (s_click.HasValue) mousePosition = new Vector3(s_click.Value.x, Screen.height - s_click.Value.y, 0f);
            s_touches = s_fingers.Select(f => new Touch
            {
                fingerId = f.Id,
                position = Vector2.Lerp(f.From, f.To, f.Frames > 1 ? (float)f.FramesHeld / (f.Frames - 1) : 1f),
                phase = f.FramesHeld == 0 ? TouchPhase.Began : (f.FramesHeld == f.Frames - 1 ? TouchPhase.Ended
                    : (f.From == f.To ? TouchPhase.Stationary : TouchPhase.Moved))
            }).ToArray();
        }

        internal static void EndFrame()
        {
            foreach (KeyCode key in s_keyFrames.Keys.ToList())
            {
                if (--s_keyFrames[key] <= 0) s_keyFrames.Remove(key);
            }
            foreach (Finger f in s_fingers)
            {
                f.FramesHeld++;
            }
            s_fingers.RemoveAll(f => f.FramesHeld >= f.Frames);
        }

        internal static void Clear()
        {
            s_keyFrames.Clear();
            s_held.Clear();
            s_heldBefore.Clear();
            s_fingers.Clear();
            s_pendingClick = null;
            s_click = null;
            s_touches = new Touch[0];
            mousePosition = Vector3.zero;
            gyro = new Gyroscope();
        }
    }
}
