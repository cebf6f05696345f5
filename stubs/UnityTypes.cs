// Stand-in for the Unity engine (UnityEngine): its value types, clocks, settings, files (Resources, PlayerPrefs,
// WWW on local files), the Java bridge and the sound-less particle and animation components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }

        /// <summary>
        /// t is not clamped, so a=0, b=1, t=2 gives 2, unlike Unity's Vector3.Lerp, which clamps t
        /// to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }

        /// <summary>
        /// t is not clamped here either, unlike Unity's Color.Lerp.
        /// </summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Clamp01(float f) { return Math.Min(1f, Math.Max(0f, f)); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence, not the numbers Unity gives for the same seed.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// Takes effect at once and ignores fullscreen, where Unity switches when the frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public byte[] data;
    }

    public static class Resources
    {
        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Text files load as TextAsset, a .prefab as a blank GameObject (art is a placeholder).
        public static Object Load(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path));
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : FromFile(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(FromFile).OfType<T>().ToArray();
        }

        /// <summary>
        /// Does nothing, where Unity frees the asset.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        private static Object FromFile(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (file.EndsWith(".prefab"))
            {
                // The blank object is registered as a root scene object, so a level load destroys
                // it, unlike a Unity prefab asset.
                var go = new GameObject(name);
                go.SetActive(false);
                return go;
            }
            return new TextAsset { name = name, text = File.ReadAllText(file) };
        }
    }

    // Kept in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var i = line.IndexOf('=');
                            values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        /// <summary>
        /// Every change rewrites the file at once, where Unity writes only on Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    // Reads local files and paths only (a path relative to the program's folder, or file://); no network.
    public class WWW : IDisposable
    {
        public readonly string error;
        private readonly byte[] bytes;
        private readonly string url;

        /// <summary>
        /// Reads the whole file inside the constructor, so the result is ready at once, where Unity
        /// downloads asynchronously.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            path = Path.Combine(AppContext.BaseDirectory, path);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open " + url;
        }

        public bool isDone { get { return true; } }

        public float progress { get { return 1; } }

        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture { get { return bytes == null ? null : new Texture2D { name = url, data = bytes }; } }

        // As in Unity, a bundle whose file is loaded already and not unloaded does not load again.
        public AssetBundle assetBundle { get { return bytes == null || !AssetBundle.Loaded.Add(url) ? null : new AssetBundle(text, url); } }

        public void Dispose() { }
    }

    // A bundle file lists its assets' names, one a line; each loads as a blank GameObject.
    public class AssetBundle : Object
    {
        internal static readonly HashSet<string> Loaded = new HashSet<string>();

        private readonly string[] assets;
        private readonly string url;

        internal AssetBundle(string text, string url)
        {
            assets = text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToArray();
            this.url = url;
        }

        public bool Contains(string assetName) { return assets.Contains(assetName); }

        public Object LoadAsset(string assetName)
        {
            if (!Contains(assetName)) return null;
            var go = new GameObject(assetName);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The argument is ignored and loaded objects stay, where Unity destroys them when it is
        /// true; only the url is freed, so the bundle can load again.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { Loaded.Remove(url); }
    }

    // The Java bridge: com.lanrizo.slib.Bridge goes to its stand-in; any other class is missing, as on a device without it.
    public class AndroidJavaClass
    {
        private readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = className == "com.lanrizo.slib.Bridge" ? typeof(com.lanrizo.slib.Bridge) : null;
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName, args); }

        private object Call(string methodName, object[] args)
        {
            var method = type.GetMethod(methodName);
            if (method == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(null, args);
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;

        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true) { isPlaying = true; }

        public void Stop(bool withChildren = true) { isPlaying = false; }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public float length;
    }

    // Keeps what was played; clip lengths are the ones the scene gave.
    public class Animation : Behaviour
    {
        /// <summary>
        /// Instantiate gives a clone this same dictionary, so clips added to a copy also show in
        /// the original.
        /// </summary>
        [SerializeField]
        private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public string lastPlayed { get; private set; }

        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }

        public AnimationClip GetClip(string clipName)
        {
            AnimationClip clip;
            return clips.TryGetValue(clipName, out clip) ? clip : null;
        }

        /// <summary>
        /// Each access returns a new state holding only the clip's length, so changes to it are
        /// lost, unlike Unity's lasting states.
        /// </summary>
        public AnimationState this[string clipName]
        {
            get { var clip = GetClip(clipName); return clip == null ? null : new AnimationState { length = clip.length }; }
        }

        public bool Play(string animationName)
        {
            lastPlayed = animationName;
            return clips.ContainsKey(animationName);
        }

        public void Stop() { lastPlayed = null; }
    }
}
