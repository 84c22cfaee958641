// Stand-in for the Unity engine (UnityEngine): Time, Screen, Application, PlayerPrefs, Resources, Debug
// and the attributes scripts put on their code (they do nothing here).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        private static double s_realtime;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// This is fixed at the frame time and cannot be set, whereas in Unity fixedDeltaTime can
        /// be assigned.
        /// </summary>
        public static float fixedDeltaTime { get { return Player.FRAME_TIME; } }
        /// <summary>
        /// This grows only by the frame time in Advance, whereas Unity's follows wall-clock time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Player.FRAME_TIME * timeScale;
            s_time += deltaTime;
            s_realtime += Player.FRAME_TIME;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_realtime = 0;
            timeScale = 1f;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1136 by 640 here, whereas Unity reports the actual display or
        /// window size.
        /// </summary>
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static bool showCursor { get; set; } = true;
    }

    public static class Application
    {
        internal static int s_loadedLevel = -1;

        public static int targetFrameRate { get; set; }
        public static int loadedLevel { get { return s_loadedLevel; } }
        public static string loadedLevelName { get { return s_loadedLevel < 0 ? "" : Player.SceneName(s_loadedLevel); } }

        // The level loads at the end of the frame.
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Player.SceneCount)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Player.RequestLoad(index);
        }

        public static void LoadLevel(string name)
        {
            int index = Player.SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Player.RequestLoad(index);
        }

        public static void Quit()
        {
            Player.HasQuit = true;
            Player.Print("quit");
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return s_values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }
        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void DeleteAll() { s_values.Clear(); }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Player.Resources(path).OfType<T>().ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Player.Print("debug: " + message); }
        public static void LogWarning(object message) { Player.Print("warning: " + message); }
        public static void LogError(object message)
        {
            Player.Errors.Add(message.ToString());
            Player.Print("error: " + message);
        }
        public static void LogException(Exception exception)
        {
            Player.Errors.Add(exception.ToString());
            Player.Print("exception: " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
