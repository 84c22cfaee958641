// Stand-in for the Unity engine: the host's own calls (not Unity API). The example and the tests drive
// the engine through Player: scenes and prefabs, the frame loop with Unity's message order, input,
// the screen that OnGUI drew, and the output where the host prints what happens.
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Player
    {
        public const float FRAME_TIME = 1f / 60f;

        private static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly Dictionary<string, List<Object>> s_resources = new Dictionary<string, List<Object>>();
        private static readonly List<Component> s_pendingWake = new List<Component>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static int s_building;
        private static int s_pendingLoad = -1;
        private static List<string> s_screen = new List<string>();
        internal static List<string> s_drawing;

        public static TextWriter Output { get; set; }
        public static bool HasQuit { get; internal set; }
        public static List<string> Screen { get { return s_screen; } }
        // Errors and exceptions the game logged, as Unity's console would show them.
        public static List<string> Errors { get; } = new List<string>();

        internal static void Print(string line)
        {
            if (Output != null) Output.WriteLine(line);
        }

        #region Scenes, prefabs and resources
        public static void AddScene(string name, Action build)
        {
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.Key == name); }
        internal static string SceneName(int index) { return s_scenes[index].Key; }
        internal static int SceneCount { get { return s_scenes.Count; } }
        internal static void RequestLoad(int index) { s_pendingLoad = index; }

        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            MakePrefab(go);
            return go;
        }

        internal static void MakePrefab(GameObject go)
        {
            go.m_isPrefab = true;
            s_objects.Remove(go);
            s_pendingWake.RemoveAll(c => ReferenceEquals(c.m_gameObject, go));
            foreach (Transform child in go.transform.m_children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void AddResource(string folder, Object asset)
        {
            folder = folder.Trim('/');
            if (!s_resources.ContainsKey(folder)) s_resources[folder] = new List<Object>();
            s_resources[folder].Add(asset);
        }

        // Like Unity, a folder's assets include those of its subfolders.
        internal static IEnumerable<Object> Resources(string path)
        {
            path = path.Trim('/');
            return s_resources.Where(r => r.Key == path || r.Key.StartsWith(path + "/")).SelectMany(r => r.Value);
        }
        #endregion

        #region World
        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(go => !go.m_destroyed); }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c.m_gameObject.m_isPrefab) return;
            if (s_building > 0) s_pendingWake.Add(c);
            else Wake(c);
        }

        private static void Wake(Component c)
        {
            GameObject go = c.m_gameObject;
            if (c.m_destroyed || go.m_isPrefab || !go.activeInHierarchy) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                c.EngineAwake();
                return;
            }
            if (mb.m_awoken) return;
            mb.m_awoken = true;
            Messages.Send(mb, "Awake");
            if (mb.enabled && !mb.m_destroyed && go.activeInHierarchy) Messages.Send(mb, "OnEnable");
        }

        private static void WakePending()
        {
            if (s_building > 0) return;
            while (s_pendingWake.Count > 0)
            {
                Component c = s_pendingWake[0];
                s_pendingWake.RemoveAt(0);
                Wake(c);
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.m_isPrefab) return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (active && (mb == null || !mb.m_awoken)) Wake(c);
                else if (mb != null && mb.enabled && mb.m_awoken) Messages.Send(mb, active ? "OnEnable" : "OnDisable");
                if (!active && mb != null) Coroutines.Stop(mb, null);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb.m_awoken && !b.m_gameObject.m_isPrefab && b.m_gameObject.activeInHierarchy)
            {
                Messages.Send(mb, b.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            if (immediate) DestroyNow(obj);
            else if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                Retire(c, c.m_gameObject.activeInHierarchy);
                c.m_gameObject.m_components.Remove(c);
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.m_components.ToArray())
            {
                Retire(c, active);
            }
            go.m_destroyed = true;
            go.transform.SetParentLocal(null);
            s_objects.Remove(go);
        }

        private static void Retire(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_awoken && !c.m_gameObject.m_isPrefab)
            {
                if (active && mb.enabled) Messages.Send(mb, "OnDisable");
                Messages.Send(mb, "OnDestroy");
                Coroutines.Stop(mb, null);
            }
            c.m_destroyed = true;
        }

        private static void DestroyPending()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }
        #endregion

        #region Instantiate
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            s_building++;
            try
            {
                GameObject copy = CopyObject(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                s_building--;
            }
            WakePending();
            return map[original];
        }

        private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.m_activeSelf = source.m_activeSelf;
            go.transform.SetParentLocal(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed) map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.m_children)
            {
                CopyObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static readonly object NotSerialized = new object();

        // Unity's serialization rule: public or [SerializeField] fields of serializable types are copied,
        // references into the copied hierarchy point at the copies.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object value = CloneValue(f.GetValue(source), map);
                    if (value != NotSerialized) f.SetValue(target, value);
                }
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object asset = value as Object;
            if (!ReferenceEquals(asset, null))
            {
                Object mapped;
                return map.TryGetValue(asset, out mapped) ? mapped : asset;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CloneValue(item, map));
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return NotSerialized;
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, instance, map);
            return instance;
        }
        #endregion

        #region Frame loop
        public static void Frame()
        {
            if (HasQuit) return;
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_started && mb.m_awoken)
                {
                    mb.m_started = true;
                    Messages.Send(mb, "Start");
                }
            }
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the physics step run exactly once a frame, with a step of
                // FRAME_TIME times timeScale. Unity may run them zero or several times in a frame,
                // stepping by fixedDeltaTime each time.
                Broadcast("FixedUpdate");
                Physics2DWorld.Step(FRAME_TIME * Time.timeScale);
            }
            // No LateUpdate is broadcast. Unity sends it every frame after Update and after
            // coroutines that yielded null have resumed.
            Broadcast("Update");
            Coroutines.Run();
            DestroyPending();
            s_drawing = new List<string>();
            GUI.Reset();
            // OnGUI is sent once a frame here. Unity calls it at least twice a frame, once for
            // layout and once for repaint, and again for each input event.
            Broadcast("OnGUI");
            if (!s_drawing.SequenceEqual(s_screen)) Print("screen: " + string.Join(" | ", s_drawing));
            s_screen = s_drawing;
            s_drawing = null;
            DestroyPending();
            if (s_pendingLoad >= 0) LoadNow();
            Input.EndFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++) Frame();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.enabled && !mb.m_destroyed && go.activeInHierarchy) yield return mb;
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_started) Messages.Send(mb, message);
            }
        }

        private static void LoadNow()
        {
            int index = s_pendingLoad;
            s_pendingLoad = -1;
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
            }
            Application.s_loadedLevel = index;
            Print("scene: " + s_scenes[index].Key);
            s_building++;
            try
            {
                s_scenes[index].Value();
            }
            finally
            {
                s_building--;
            }
            WakePending();
        }
        #endregion

        #region Input for the next frames
        public static void Press(KeyCode key) { Input.Hold(key, 1); }
        public static void Hold(KeyCode key, int frames) { Input.Hold(key, frames); }
        public static void Release(KeyCode key) { Input.Hold(key, 0); }
        // Pixels from the top left of the screen, as the GUI counts them.
        public static void Click(float x, float y) { Input.Click(new Vector2(x, y)); }
        public static void Touch(float x, float y, int frames) { Touch(x, y, frames, x, y); }
        // A finger that slides to (toX, toY) over the frames it is held.
        public static void Touch(float x, float y, int frames, float toX, float toY)
        {
            Input.AddTouch(new Vector2(x, UnityEngine.Screen.height - y), new Vector2(toX, UnityEngine.Screen.height - toY), frames);
        }
        public static void Gyro(Quaternion attitude) { Input.gyro.attitude = attitude; }
        #endregion

        // An empty world for the next test.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.transform.parent == null) DestroyNow(go);
            }
            s_objects.Clear();
            s_scenes.Clear();
            s_resources.Clear();
            s_pendingWake.Clear();
            s_pendingDestroy.Clear();
            s_pendingLoad = -1;
            s_building = 0;
            s_screen = new List<string>();
            Errors.Clear();
            HasQuit = false;
            Application.s_loadedLevel = -1;
            Coroutines.Clear();
            Physics2DWorld.Clear();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Time.Reset();
            Random.Reset();
        }
    }

    // Unity messages are found by name on the most derived type: private, protected or public, hidden ones too.
    internal static class Messages
    {
        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (!s_cache.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                s_cache[key] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    internal static class Coroutines
    {
        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public string Name;
            public Coroutine Handle = new Coroutine();
            public double ResumeAt;
            public Coroutine WaitOn;
            public int LastFrame;
        }

        private static readonly List<Routine> s_routines = new List<Routine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator body, string name)
        {
            Routine r = new Routine { Owner = owner, Body = body, Name = name };
            s_routines.Add(r);
            Step(r);
            return r.Handle;
        }

        private static void Step(Routine r)
        {
            r.LastFrame = Time.frameCount;
            bool more;
            try
            {
                more = r.Body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Finish(r);
                return;
            }
            object current = r.Body.Current;
            WaitForSeconds wait = current as WaitForSeconds;
            // Only WaitForSeconds and another Coroutine make a routine wait. Any other yielded
            // value resumes in the next frame's Run after Update, including WaitForEndOfFrame and
            // WaitForFixedUpdate, which Unity resumes at the end of the frame and after
            // FixedUpdate.
            r.ResumeAt = wait != null ? Time.s_time + wait.m_seconds : 0;
            r.WaitOn = current as Coroutine;
        }

        private static void Finish(Routine r)
        {
            r.Handle.m_done = true;
            s_routines.Remove(r);
        }

        internal static void Run()
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.Handle.m_done || r.LastFrame == Time.frameCount) continue;
                if (r.Owner == null || !r.Owner.gameObject.activeInHierarchy)
                {
                    Finish(r);
                    continue;
                }
                if ((r.WaitOn != null && !r.WaitOn.m_done) || Time.s_time < r.ResumeAt) continue;
                Step(r);
            }
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (ReferenceEquals(r.Owner, owner) && (name == null || r.Name == name)) Finish(r);
            }
        }

        internal static void Clear() { s_routines.Clear(); }
    }
}
