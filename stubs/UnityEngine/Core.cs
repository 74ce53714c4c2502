// Stand-in for the Unity engine's services: time, input, application, player prefs, logging,
// resources, random numbers, math types and attributes. Time and input follow the frames that
// EngineHost runs; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float deltaTime { get { return EngineHost.FrameTime * timeScale; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Menu
    }

    public static partial class Input
    {
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key)
        {
            return released.Contains(key);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static partial class Application
    {
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                // The path is taken from the PERSISTENT_DATA_PATH environment variable, or else a
                // PersistentData folder under the working directory, and the folder is created on
                // each read; Unity fixes this path per platform instead.
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static partial class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Data
        {
            get
            {
                // Prefs are reread from disk whenever persistentDataPath points somewhere new, so
                // changing the environment variable switches to another PlayerPrefs.json.
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom), options) : new Store();
                }
                return store;
            }
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }
    }

    public static partial class Debug
    {
        static void Write(string line)
        {
            // Log lines go to standard output rather than to Unity's console or player log.
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write(Convert.ToString(message));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: " + exception);
        }
    }

    public partial class TextAsset : Object
    {
        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }

    public partial class Sprite : Object
    {
    }

    public partial class Collision
    {
        public GameObject gameObject { get; private set; }

        public Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public static partial class Resources
    {
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// A registered prefab, or a text asset read from the game's Resources folder; null when neither exists.
        /// </summary>
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var asset)) return asset;
            if (prefabs.TryGetValue(path, out var build))
            {
                EngineHost.buildingAsset = true;
                try { asset = build(); }
                finally { EngineHost.buildingAsset = false; }
                EngineHost.objects.Remove((GameObject)asset);
            }
            else
            {
                // Any file in the folder whose name without extension matches is returned as a
                // TextAsset, whatever its extension; Unity would return the type the file was
                // imported as.
                var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                var file = Directory.Exists(folder) ? Directory.GetFiles(folder)
                    .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            loaded[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static partial class Random
    {
        public static int seed { get; } = Environment.TickCount;

        static readonly System.Random random = new System.Random(seed);

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static partial class Mathf
    {
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Abs(float value) { return Math.Abs(value); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public partial struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }

    public partial struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Nothing is rendered here, so there is nothing to batch.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Text : MonoBehaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;
        static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Loads at the start of the next frame: every root object not kept is destroyed, then the scene is built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            // Until the first LoadScene this gives a Scene whose name is null, unlike Unity, where
            // the starting scene is already active and named.
            return active;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var sceneName = pending;
            pending = null;
            foreach (var go in EngineHost.objects.Where(g => g.transform.parent == null && !g.kept && !g.asset).ToArray()) Object.Destroy(go);
            active = new Scene { name = sceneName };
            if (scenes.TryGetValue(sceneName, out var build)) build();
            else Debug.LogError("Scene '" + sceneName + "' is not registered");
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }
    }
}
