// Stand-in for Unity's runtime services (UnityEngine): Time, Input, Screen, Application, Debug,
// PlayerPrefs kept in a file, JsonUtility on fields, Resources.Load of JSON assets, Handheld,
// the Android Java bridge (a device: each call is printed) and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    /// <summary>
    /// Unity's KeyCode has a member for every key; this stub has only A and Escape.
    /// </summary>
    public enum KeyCode { A, Escape }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public static class Input {
        internal static Touch[] touches = new Touch[0];
        internal static bool held, wasHeld;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static GameObject target;
        static bool down, up;

        public static bool touchSupported { get; internal set; }
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void BeginFrame() {
            down = held && !wasHeld;
            up = !held && wasHeld;
        }

        internal static void EndFrame() {
            wasHeld = held;
            down = up = false;
            keysDown.Clear();
            keysUp.Clear();
        }
    }

    public static class Screen {
        /// <summary>
        /// Unity reports the real screen size; this stub starts at 1080 by 1920 unless the runner
        /// sets it.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class Application {
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        // Outside the working folder even where the user's data folder is unknown (no HOME).
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) is { Length: > 0 } folder ? folder : Path.GetTempPath(),
            "Assembly-CSharp");
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        internal static void RaiseQuitting() => quitting?.Invoke();
        internal static void RaiseFocus(bool focus) => focusChanged?.Invoke(focus);
        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    public static class Handheld {
        /// <summary>
        /// Only prints, unlike Unity, which makes the device vibrate.
        /// </summary>
        public static void Vibrate() => Console.WriteLine("[Vibrate]");
    }

    public static class PlayerPrefs {
        static Dictionary<string, string> values;
        static string file;

        static Dictionary<string, string> Values {
            get {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || path != file) {
                    file = path;
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }

    public static class Resources {
        /// <summary>
        /// Only JSON files in a Resources folder beside the program are read, filled through
        /// JsonUtility; Unity loads built assets of any kind, such as prefabs and textures.
        /// </summary>
        public static T Load<T>(string path) where T : Object {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            Engine.InitSerializedLists(asset);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }
    }

    /// <summary>Fields only, as Unity's: public and [SerializeField] fields, enums as numbers.</summary>
    public static class JsonUtility {
        public static string ToJson(object obj) => Write(obj, obj.GetType())?.ToJsonString();
        public static void FromJsonOverwrite(string json, object target) => Read(JsonNode.Parse(json), target.GetType(), target);

        static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ItemType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        static bool IsSceneObject(Type t) => typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t);

        static JsonNode Write(object value, Type type) {
            if (value == null || IsSceneObject(type)) return null;
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt32(value));
            if (type.IsPrimitive || value is string) return JsonValue.Create(value);
            if (IsList(type)) return new JsonArray(((IEnumerable)value).Cast<object>().Select(v => Write(v, ItemType(type))).ToArray());
            var node = new JsonObject();
            if (value is Object o && !(value is ScriptableObject)) node["name"] = o.name;
            foreach (var f in Engine.SerializedFields(type)) node[f.Name] = Write(f.GetValue(value), f.FieldType);
            return node;
        }

        static object Read(JsonNode node, Type type, object target) {
            if (node == null || IsSceneObject(type)) return null;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type == typeof(string)) return node.GetValue<string>();
            if (type.IsPrimitive) return node.AsValue().Deserialize(type);
            if (IsList(type)) {
                var items = node.AsArray().Select(n => Read(n, ItemType(type), null)).ToList();
                var list = type.IsArray ? System.Array.CreateInstance(ItemType(type), items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++) {
                    if (type.IsArray) list[i] = items[i]; else list.Add(items[i]);
                }
                return list;
            }
            target ??= type.IsValueType || type.GetConstructor(System.Type.EmptyTypes) != null
                ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            var obj = node.AsObject();
            if (target is Object o && obj["name"] != null) o.name = obj["name"].GetValue<string>();
            foreach (var f in Engine.SerializedFields(type))
                if (obj.ContainsKey(f.Name)) f.SetValue(target, Read(obj[f.Name], f.FieldType, null));
            return target;
        }
    }

    public class AndroidJavaObject {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) : this(className, true) {
            Console.WriteLine($"[Android] new {className}({string.Join(", ", args)})");
        }
        protected AndroidJavaObject(string className, bool quiet = true) { this.className = className; }

        T Answer<T>(string call, string name, object[] args) {
            Console.WriteLine($"[Android] {className}.{name}({string.Join(", ", args)})");
            // Nothing reaches Java: each call is printed, and it gives a new stub object when an
            // AndroidJavaObject is asked for, or default otherwise, unlike Unity, which calls
            // through JNI.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject($"{className}.{name}()", true) : default;
        }
        public void Call(string methodName, params object[] args) => Answer<object>("call", methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer<T>("call", methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>("static", methodName, args);
        public T GetStatic<T>(string fieldName) {
            // Gives the class and field name joined with a dot instead of the Java field's value.
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName, true) : default;
        }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.EventSystems { }
namespace UnityEngine.Playables { }
namespace UnityEngine.U2D { }
