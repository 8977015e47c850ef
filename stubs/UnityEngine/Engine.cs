// Stand-in for the Unity engine's player loop (UnityEngine): messages, coroutines, deferred destroy
// and scene loads, plus the host side (Host) that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    internal static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int quiet, frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name) {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethod);
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args) {
            var m = Find(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try {
                if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            } catch (TargetInvocationException e) {
                Fail(e.InnerException);
            }
        }

        /// <summary>
        /// Prints the exception to standard output and lets the loop carry on; Unity logs it as an
        /// error in its console and also carries on.
        /// </summary>
        internal static void Fail(Exception e) {
            Console.WriteLine("Exception: " + e);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void Wake(MonoBehaviour mb) {
            if (quiet > 0) return;
            if (!mb.awoken) {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (Live(mb)) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject go) {
            if (quiet > 0 || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go) {
            if (quiet > 0) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) {
                coroutines.ForEach(c => c.done |= c.owner == mb);
                if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj, float delay) {
            if (!(obj is null)) doomed.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj) {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) Remove(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            } else if (obj is Component c) {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Remove(c);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void Remove(Component c) {
            if (c is MonoBehaviour mb) {
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                coroutines.ForEach(x => x.done |= x.owner == mb);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c) {
            while (!c.done) {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); } catch (Exception e) { Fail(e); c.done = true; return; }
                if (!moved) { c.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.until = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                c.frame = frame;
                return;
            }
        }

        static void Step(bool endOfFrame) {
            foreach (var c in coroutines.ToList()) {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if ((c.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && c.frame == frame) || Time.time < c.until) continue;
                Advance(c);
            }
        }

        /// <summary>
        /// Takes any field type; Unity also leaves out fields whose type it cannot serialize, such
        /// as dictionaries or interfaces.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        internal static void InitSerializedLists(Object obj) {
            foreach (var f in SerializedFields(obj.GetType()))
                if (f.GetValue(obj) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(obj, f.FieldType.IsArray ? System.Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map) {
            quiet++;
            var go = new GameObject(source.name, source.transform.GetType()) { activeSelf_ = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed)) {
                map[c] = go.Add(c.GetType());
                if (c is Behaviour b) ((Behaviour)map[c]).enabled = b.enabled;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, map).transform.SetParent(go.transform, false);
            quiet--;
            return go;
        }

        internal static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map) {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(copy, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (value is System.Array array) {
                var result = System.Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) result.Add(Remap(item, map));
                return result;
            }
            // Other values, serializable class instances included, are shared with the source
            // here, while Unity's Instantiate gives the clone its own copies of them.
            return value;
        }

        internal static void Frame(float dt) {
            frame++;
            // Not capped by Time.maximumDeltaTime as in Unity, so a large dt advances scaled time
            // by the full amount.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            // Real time here is simulated and advances by dt each frame, not by the wall clock as
            // in Unity.
            Time.realtimeSinceStartup += dt;
            Input.BeginFrame();
            // Only button 0 raises OnMouseDown and OnMouseUp, and only on the object whose
            // BoxCollider the camera's pick hits; Unity also raises OnMouseEnter, OnMouseOver,
            // OnMouseExit and OnMouseDrag.
            if (Input.GetMouseButtonDown(0)) {
                Input.target = Camera.main != null ? Camera.main.Pick(Input.mousePosition) : null;
                SendAll(Input.target, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0)) {
                SendAll(Input.target, "OnMouseUp");
                Input.target = null;
            }
            foreach (var mb in behaviours.ToList())
                if (mb.awoken && !mb.started && Live(mb)) {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in behaviours.ToList())
                if (mb.started && Live(mb)) Send(mb, "Update");
            Step(false);
            // Behaviours get no FixedUpdate or LateUpdate message here, unlike Unity; only the
            // host's lateUpdate event runs at this point.
            Host.RaiseLateUpdate();
            Step(true);
            foreach (var d in doomed.ToList())
                if (d.due <= Time.time) {
                    doomed.Remove(d);
                    DestroyNow(d.obj);
                }
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            if (pendingScene != null) {
                var scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        static void SendAll(GameObject go, string message) {
            if (go == null) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (Live(mb)) Send(mb, message);
        }

        internal static void LoadScene(string name) {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
            doomed.RemoveAll(d => d.obj.destroyed);
            quiet++;
            // A name that was never registered throws KeyNotFoundException after the old scene is
            // already gone; Unity logs an error for a scene it cannot load.
            try { scenes[name](); } finally { quiet--; }
            foreach (var go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList()) Wake(mb);
        }
    }

    /// <summary>The host's side of the engine: what the example and the tests drive.</summary>
    public static class Host {
        public static event Action lateUpdate;
        internal static void RaiseLateUpdate() => lateUpdate?.Invoke();

        public static void RegisterScene(string name, Action builder) => Engine.scenes[name] = builder;
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static void Frame(float dt = 1 / 60f) => Engine.Frame(dt);
        public static void Run(float seconds, float dt = 1 / 60f) {
            for (float t = 0; t < seconds; t += dt) Engine.Frame(dt);
        }

        /// <summary>Marks a GameObject as an asset (a prefab): outside any scene, it gets no messages.</summary>
        public static T MakeAsset<T>(T obj) where T : Object {
            var go = obj is Component c ? c.gameObject : obj as GameObject;
            go.asset = true;
            foreach (var g in go.SelfAndChildren()) {
                Engine.objects.Remove(g);
                Engine.behaviours.RemoveAll(b => b.gameObject == g);
            }
            return obj;
        }

        public static void SetMouse(Vector2 position, bool held) {
            Input.mousePosition = position;
            Input.held = held;
        }
        public static void SetTouches(params Touch[] touches) => Input.touches = touches;
        public static void SetKey(KeyCode key, bool down) => (down ? Input.keysDown : Input.keysUp).Add(key);
        public static void SetTouchSupported(bool supported) => Input.touchSupported = supported;
        public static void SetScreen(int width, int height) {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Pause(bool paused) {
            foreach (var mb in Engine.behaviours.ToList())
                if (mb.awoken && !mb.destroyed) Engine.Send(mb, "OnApplicationPause", paused);
            Application.RaiseFocus(!paused);
        }

        public static void Quit() {
            Application.RaiseQuitting();
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object, kept ones too, and clears the loop's state.</summary>
        public static void Reset() {
            foreach (var go in Engine.objects.Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(go);
            Engine.coroutines.Clear();
            Engine.doomed.Clear();
            Engine.pendingScene = null;
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            Input.held = false;
        }

        static IEnumerable<GameObject> SelfAndChildren(this GameObject go) =>
            new[] { go }.Concat(go.transform.children.SelectMany(c => c.gameObject.SelfAndChildren()));
    }
}
