// Stand-in for the Unity engine's services (UnityEngine): time, log, scenes, saved preferences, Resources,
// touch input, screen, URLs, random numbers, audio sources and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        private static DateTime start = DateTime.Now;
        private static DateTime last = DateTime.Now;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Reset()
        {
            start = last = DateTime.Now;
            time = deltaTime = 0f;
        }

        internal static void Tick()
        {
            DateTime now = DateTime.Now;
            deltaTime = Math.Min((float)(now - last).TotalSeconds, 1f / 3f);
            last = now;
            // Time is read from the wall clock and keeps running between frames and while paused,
            // unlike Unity, whose Time.time grows by the capped deltaTime of each frame, so after
            // a stall it grows by more than the capped step.
            time = (float)(now - start).TotalSeconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(message?.ToString()); }

        public static void LogError(object message) { Engine.Write("ERROR: " + message); }

        public static void LogException(Exception exception) { Engine.Write("EXCEPTION: " + exception); }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary> The saved-preferences file: read at start, written on Save and at quit. </summary>
        public static string FilePath = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.txt");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
            }
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Values are stored as text, so an int reads back from a key set with SetString when
            // the text parses, unlike Unity, which keeps types apart and returns the default.
            return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { values[key] = value ?? ""; }

        public static void DeleteAll() { values.Clear(); }
    }

    public class ResourceRequest
    {
        /// <summary>
        /// Always true, since LoadAsync loads synchronously before returning, unlike Unity, where
        /// the request finishes over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary> Where the game's Resources folder was copied. </summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Clear() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest { asset = Load(path, typeof(T)) };
        }

        private static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object found)) return found;
            Object asset = null;
            string file = Path.Combine(Root, path);
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                string text = new[] { ".csv", ".txt" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) asset = new TextAsset { name = name, text = File.ReadAllText(text) };
            }
            else if (type == typeof(Sprite))
            {
                if (File.Exists(file + ".png")) asset = new Sprite { name = name };
            }
            else if (type == typeof(AudioClip))
            {
                if (File.Exists(file + ".wav")) asset = new AudioClip { name = name, length = WavLength(file + ".wav") };
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".asset"))
            {
                asset = ReadAsset(file + ".asset", type);
                asset.name = name;
            }
            cache[(path, type)] = asset;
            return asset;
        }

        /// <summary> A ScriptableObject from lines "Field: path": each path is loaded into that array field. </summary>
        private static Object ReadAsset(string file, Type type)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            var lists = new Dictionary<FieldInfo, List<Object>>();
            foreach (string line in File.ReadAllLines(file).Where(l => l.Contains(':')))
            {
                string[] parts = line.Split(new[] { ':' }, 2);
                FieldInfo field = type.GetField(parts[0].Trim());
                Type element = field.FieldType.GetElementType();
                if (!lists.ContainsKey(field)) lists[field] = new List<Object>();
                lists[field].Add(Load(parts[1].Trim(), element));
            }
            foreach (var pair in lists)
            {
                Array array = Array.CreateInstance(pair.Key.FieldType.GetElementType(), pair.Value.Count);
                for (int i = 0; i < array.Length; i++) array.SetValue(pair.Value[i], i);
                pair.Key.SetValue(asset, array);
            }
            return asset;
        }

        private static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 44) return 0f;
            int byteRate = BitConverter.ToInt32(b, 28);
            return byteRate == 0 ? 0f : (b.Length - 44) / (float)byteRate;
        }
    }

    public struct Touch
    {
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity, which reports the device's actual screen.
        /// </summary>
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
        public static float dpi { get { return 326f; } }
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the address and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Engine.Write("[url] " + url); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public class CanvasRenderer : Component
    {
        private float alpha = 1f;
        public float GetAlpha() { return alpha; }
        public void SetAlpha(float value) { alpha = value; }
    }

    public class AudioSource : Behaviour
    {
        private float startedAt;
        private bool playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>
        /// Nothing plays when the component wakes even when this is true, unlike Unity, which plays
        /// the clip on Awake.
        /// </summary>
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startedAt <= clip.length); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            startedAt = Time.time + delay;
            playing = true;
            Engine.Write("[sound] play " + clip?.name);
        }

        public void Stop() { playing = false; }

        public void Pause()
        {
            playing = false;
            Engine.Write("[sound] pause " + clip?.name);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ClearHandlers() { activeSceneChanged = null; }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene next)
        {
            try { activeSceneChanged?.Invoke(previous, next); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static Scene GetActiveScene() { return Engine.ActiveScene; }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }

        public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
