// Stand-in for the Unity player's core loop (not a Unity API): the one small class through which the
// host registers scenes, sets the input and the platform, and steps frames. It keeps the world of
// objects and runs Unity's lifecycle on them: Awake, OnEnable, Start, Update, OnDisable, OnDestroy,
// Invoke, coroutines, trigger enter and exit from overlapping collider bounds (no dynamics), end of
// frame destruction and scene loads followed by OnLevelWasLoaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Components = new List<Component>();
        private static readonly List<Object> ToDestroy = new List<Object>();
        private static readonly List<Invocation> Invocations = new List<Invocation>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, KeyValuePair<int, Action>> Scenes = new Dictionary<string, KeyValuePair<int, Action>>();
        private static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        private static HashSet<Tuple<Collider2D, Collider2D>> _overlaps = new HashSet<Tuple<Collider2D, Collider2D>>();
        private static int _suspended;
        private static string _pendingScene;

        /// <summary>Scene loads, Debug.Log and OpenURL lines and script exceptions, as they happen.</summary>
        public static event Action<string> Printed;

        /// <summary>Exceptions thrown by the scripts' messages; as in Unity they are reported and the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            Scenes[name] = new KeyValuePair<int, Action>(buildIndex, build);
        }

        /// <summary>Reads the saved preferences from this file; PlayerPrefs.Save writes them back to it.</summary>
        public static void UsePrefsFile(string path)
        {
            PlayerPrefs.FilePath = path;
            if (File.Exists(path))
                PlayerPrefs.Load(File.ReadAllText(path));
        }

        public static void SetPlatform(bool mobile)
        {
            Application.isMobilePlatform = mobile;
        }

        public static void PointerDown(Vector2 pixels)
        {
            Input.Press(pixels);
        }

        public static void PointerMove(Vector2 pixels)
        {
            Input.Move(pixels);
        }

        public static void PointerUp()
        {
            Input.Release();
        }

        public static void KeyUp(KeyCode key)
        {
            Input.KeysUp.Add(key);
        }

        /// <summary>Loads a scene at once (the host's first scene, or a test's).</summary>
        public static void LoadScene(string name)
        {
            _pendingScene = null;
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.Persistent).ToList())
                DestroyNow(go);
            KeyValuePair<int, Action> scene = Scenes[name];
            Application.loadedLevelName = name;
            Print("Scene " + name);
            int first = Objects.Count;
            _suspended++;
            try
            {
                scene.Value();
            }
            finally
            {
                _suspended--;
            }
            foreach (GameObject go in Objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                RefreshActive(go);
            foreach (Component component in Components.ToList())
                if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
                    Send(behaviour, "OnLevelWasLoaded", scene.Key);
        }

        /// <summary>Marks a hierarchy as an asset (a prefab): it has no lifecycle and no Find call sees it.</summary>
        public static void MakeAsset(GameObject root)
        {
            foreach (GameObject go in root.Tree())
            {
                go.IsAsset = true;
                Objects.Remove(go);
                Components.RemoveAll(c => c.Owner == go);
            }
        }

        /// <summary>Runs one frame of realDelta seconds (scaled by Time.timeScale for the game).</summary>
        public static void Step(float realDelta = FrameTime)
        {
            FrameCount++;
            Time.Advance(realDelta);
            foreach (Component component in Components.ToList())
                if (component is MonoBehaviour behaviour && !behaviour.Started && behaviour.Awoken && !behaviour.Destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.Started = true;
                    Send(behaviour, "Start");
                }
            SendTriggers();
            // Only Start and Update reach the scripts each frame; Unity also sends FixedUpdate and
            // LateUpdate, which are never called here.
            foreach (Component component in Components.ToList())
                if (component is MonoBehaviour behaviour && behaviour.Started && !behaviour.Destroyed && behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");
            RunInvocations();
            RunCoroutines();
            foreach (Object obj in ToDestroy.ToList())
                DestroyNow(obj);
            ToDestroy.Clear();
            if (_pendingScene != null)
                LoadScene(_pendingScene);
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
                Step();
        }

        /// <summary>Quits the player: OnApplicationQuit reaches every active script, then the preferences are saved.</summary>
        public static void Quit()
        {
            foreach (Component component in Components.ToList())
                if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
                    Send(behaviour, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Ends every object, persistent ones too, and every timer: a new start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            ToDestroy.Clear();
            Invocations.Clear();
            Coroutines.Clear();
            _overlaps.Clear();
            _pendingScene = null;
            Errors.Clear();
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            Application.loadedLevelName = null;
        }

        internal static void Print(string line)
        {
            Printed?.Invoke(line);
        }

        internal static void RequestScene(string name)
        {
            _pendingScene = name;
        }

        internal static string SceneName(int buildIndex)
        {
            return Scenes.First(s => s.Value.Key == buildIndex).Key;
        }

        internal static void Register(GameObject go)
        {
            go.WasActive = _suspended == 0;
            Objects.Add(go);
        }

        internal static void Added(Component component)
        {
            if (component.Owner.IsAsset)
                return;
            Components.Add(component);
            if (_suspended == 0 && component.Owner.WasActive)
                Activate(component);
        }

        internal static IEnumerable<T> Find<T>()
        {
            return Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>());
        }

        /// <summary>Sends Awake / OnEnable or OnDisable to the objects whose active state in the hierarchy changed.</summary>
        internal static void RefreshActive(GameObject root)
        {
            if (_suspended > 0 || root.IsAsset)
                return;
            foreach (GameObject go in root.Tree())
            {
                bool active = go.activeInHierarchy && !go.Destroyed;
                if (active == go.WasActive)
                    continue;
                go.WasActive = active;
                foreach (Component component in go.Components.ToList())
                {
                    if (active)
                        Activate(component);
                    else
                        Deactivate(component);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (_suspended > 0 || !behaviour.Awoken || !behaviour.Owner.WasActive)
                return;
            if (behaviour.enabled)
                Activate(behaviour);
            else
                Deactivate(behaviour);
        }

        private static void Activate(Component component)
        {
            if (!component.Awoken)
            {
                component.Awoken = true;
                Send(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && !behaviour.EnableSent && behaviour.Owner.activeInHierarchy)
            {
                behaviour.EnableSent = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(Component component)
        {
            if (component.EnableSent)
            {
                component.EnableSent = false;
                Send(component, "OnDisable");
            }
            // Coroutines end on any deactivation, including a script merely being disabled,
            // whereas Unity keeps a disabled script's coroutines running and stops them only when
            // its object is deactivated or destroyed.
            Coroutines.RemoveAll(c => c.Owner == component);
        }

        internal static void Destroy(Object obj)
        {
            if (!ToDestroy.Contains(obj))
                ToDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.Destroyed)
                return;
            var go = obj as GameObject;
            List<Component> ending = go != null ? go.Tree().SelectMany(o => o.Components).ToList() : new List<Component> { (Component)obj };
            foreach (Component component in ending)
                Deactivate(component);
            foreach (Component component in ending.Where(c => c.Awoken))
                Send(component, "OnDestroy");
            foreach (Component component in ending)
            {
                component.Destroyed = true;
                component.Owner.Components.Remove(component);
                Components.Remove(component);
            }
            Invocations.RemoveAll(i => i.Owner.Destroyed);
            if (go == null)
                return;
            go.transform.parent?.Children.Remove(go.transform);
            foreach (GameObject o in go.Tree().ToList())
            {
                o.Destroyed = true;
                Objects.Remove(o);
            }
        }

        /// <summary>
        /// Clones a hierarchy with its components. Public fields (and every field of the engine's own
        /// components) are copied; references into the original hierarchy point into the clone.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            _suspended++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue)
                    copy.transform.position = position.Value;
            }
            finally
            {
                _suspended--;
            }
            RefreshActive(copy);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.SetActiveRaw(source.activeSelf);
            if (parent != null)
            {
                go.transform.SetParentRaw(parent);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component component in source.Components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(clone);
                Added(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.Children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of script classes are skipped even when marked
                    // [SerializeField], although Unity's Instantiate copies them.
                    if ((field.Attributes & FieldAttributes.NotSerialized) != 0 || (!engineType && !field.IsPublic) || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Other values, such as instances of plain [Serializable] classes or dictionaries, end
            // up shared with the original; Unity gives the clone its own serialized copy of such a
            // class and does not copy a dictionary at all.
            return value;
        }

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (Messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (found != null)
                    break;
            }
            return Messages[key] = found;
        }

        /// <summary>Calls a message on a script if its class has it, public or private.</summary>
        internal static void Send(Component component, string message, params object[] args)
        {
            if (!(component is MonoBehaviour))
                return;
            MethodInfo method = FindMessage(component.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(component, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        private static void SendTriggers()
        {
            // Pairs are found from axis-aligned bounds alone, with no Rigidbody2D needed, no
            // OnTriggerStay2D and no collision messages for non-trigger contacts; Unity needs a
            // rigidbody on one side and tests the real shapes.
            List<Collider2D> colliders = Components.OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
            var overlaps = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!colliders[i].isTrigger)
                    continue;
                Bounds trigger = colliders[i].bounds;
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (i == j || (colliders[j].isTrigger && j < i) || !Overlap(trigger, colliders[j].bounds))
                        continue;
                    overlaps.Add(Tuple.Create(colliders[i], colliders[j]));
                }
            }
            foreach (Tuple<Collider2D, Collider2D> pair in _overlaps.Where(p => !overlaps.Contains(p)).ToList())
                SendTrigger(pair, "OnTriggerExit2D");
            foreach (Tuple<Collider2D, Collider2D> pair in overlaps.Where(p => !_overlaps.Contains(p)).ToList())
                SendTrigger(pair, "OnTriggerEnter2D");
            _overlaps = overlaps;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
        }

        private static void SendTrigger(Tuple<Collider2D, Collider2D> pair, string message)
        {
            foreach (var side in new[] { Tuple.Create(pair.Item1, pair.Item2), Tuple.Create(pair.Item2, pair.Item1) })
            {
                if (side.Item1.Destroyed || !side.Item1.gameObject.activeInHierarchy)
                    continue;
                foreach (Component component in side.Item1.gameObject.Components.ToList())
                    Send(component, message, side.Item2);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.Now + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Invocations.RemoveAll(i => i.Owner == owner && i.Method == method);
        }

        private static void RunInvocations()
        {
            while (true)
            {
                Invocation due = Invocations.Where(i => i.Time <= Time.Now).OrderBy(i => i.Time).FirstOrDefault();
                if (due == null)
                    return;
                Invocations.Remove(due);
                if (!due.Owner.Destroyed)
                    Send(due.Owner, due.Method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine, Name = name };
            Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine coroutine in Coroutines.Where(c => c.Owner == owner && c.Name == name))
                coroutine.Stopped = true;
            Coroutines.RemoveAll(c => c.Stopped);
        }

        private static void Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.Routine.MoveNext())
                {
                    coroutine.Stopped = true;
                    Coroutines.Remove(coroutine);
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                Coroutines.Remove(coroutine);
                return;
            }
            coroutine.ResumeFrame = FrameCount + 1;
            // Any yielded value other than WaitForSeconds, a nested coroutine or IEnumerator
            // included, just resumes the next frame, whereas Unity waits for a nested coroutine to
            // finish.
            coroutine.ResumeTime = coroutine.Routine.Current is WaitForSeconds wait ? Time.Now + wait.Seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in Coroutines.ToList())
                if (!coroutine.Stopped && FrameCount >= coroutine.ResumeFrame && Time.Now >= coroutine.ResumeTime)
                    Advance(coroutine);
        }

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
        }
    }
}
