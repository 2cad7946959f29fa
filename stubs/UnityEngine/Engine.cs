// Stand-in for the Unity engine's player loop (UnityEngine): scenes, the frame loop, and the handles that the
// console player and the tests use in place of a screen (load a scene, run frames, click, touch, pause, read the log).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static long order;
        private static bool loading;
        private static int? pendingScene;
        private static bool paused;

        /// <summary> Every line logged so far (Debug.Log, errors, exceptions, stand-in lines). </summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary> Called with each line as it is logged. </summary>
        public static Action<string> OnLog;

        public static Scene ActiveScene { get; private set; }

        /// <summary> Destroys every object, forgets scenes and log, and reads PlayerPrefs anew from its file. </summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) Destroy(go);
            FlushDestroyed();
            objects.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            Log.Clear();
            pendingScene = null;
            loading = false;
            paused = false;
            ActiveScene = default;
            SceneManager.ClearHandlers();
            Time.Reset();
            Input.touches = new Touch[0];
            Resources.Clear();
            PlayerPrefs.Load();
            ADGUnitySDK.Reset();
            ADGBottom.Reset();
            ADGRectangle1.Reset();
            ADGRectangle2.Reset();
            ADGRectangle3.Reset();
            ADGInterstitial1.Reset();
            AdfurikunMovieRewardUtility.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static int SceneIndex(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build.");
            return index;
        }

        /// <summary> Loads a scene now (the first scene); scripts' loads wait for the end of the frame. </summary>
        public static void LoadSceneNow(int index)
        {
            foreach (GameObject go in Roots().Where(g => !g.dontDestroy)) Destroy(go);
            FlushDestroyed();
            Scene previous = ActiveScene;
            ActiveScene = new Scene(scenes[index].name, index);
            int first = objects.Count;
            loading = true;
            try { scenes[index].build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
            SceneManager.RaiseActiveSceneChanged(previous, ActiveScene);
        }

        internal static void RequestLoad(int index)
        {
            // An index outside the registered scenes throws here, and so does an unknown name in
            // SceneIndex, unlike Unity, whose SceneManager.LoadScene logs an error and loads
            // nothing.
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the build.");
            pendingScene = index;
        }

        /// <summary> Runs one frame: Start, Update, coroutines, then destroys and scene loads. </summary>
        public static void Frame()
        {
            Time.Tick();
            if (paused) return;
            List<MonoBehaviour> behaviours = Behaviours().ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.awoken || mb.started || !Live(mb)) continue;
                mb.started = true;
                Invoke(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Live(mb)) Invoke(mb, "Update");
            foreach (MonoBehaviour mb in behaviours)
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (Live(mb)) co.Step();
            FlushDestroyed();
            if (pendingScene != null)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadSceneNow(index);
            }
        }

        /// <summary> Runs frames in real time, about 60 a second, for the given seconds. </summary>
        public static void Run(float seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            do
            {
                Frame();
                Thread.Sleep(16);
            } while (DateTime.Now < end);
        }

        public static IEnumerable<GameObject> Roots()
        {
            return objects.Where(g => g.transform.parent == null).ToList();
        }

        /// <summary> The n-th (from 1) active object of that name that is not being destroyed, parents first. </summary>
        public static GameObject Find(string name, int n = 1)
        {
            foreach (GameObject root in Roots())
                foreach (GameObject go in Walk(root))
                    if (go.name == name && go.activeInHierarchy && !go.pendingDestroy && --n == 0) return go;
            return null;
        }

        /// <summary> Clicks a button or switches a toggle; says why when it can't. </summary>
        public static string Click(string name, int n = 1)
        {
            GameObject go = Find(name, n);
            if (go == null) return "no active object named " + name;
            if (go.GetComponent<Button>() is Button button)
            {
                if (!button.interactable) return name + " is not interactable";
                button.onClick.Invoke();
                return null;
            }
            if (go.GetComponent<Toggle>() is Toggle toggle)
            {
                if (!toggle.interactable) return name + " is not interactable";
                toggle.isOn = !toggle.isOn;
                return null;
            }
            return name + " is neither a button nor a toggle";
        }

        /// <summary> Touches an object with one finger (pointer enter). </summary>
        public static string Touch(string name, int n = 1)
        {
            GameObject go = Find(name, n);
            return go == null ? "no active object named " + name : Touch(go);
        }

        /// <summary> Touches that object with one finger (pointer enter). </summary>
        public static string Touch(GameObject go)
        {
            string name = go.name;
            IPointerEnterHandler[] handlers = go.GetComponents<IPointerEnterHandler>();
            if (handlers.Length == 0) return name + " does not take touches";
            Input.touches = new[] { new Touch() };
            try
            {
                foreach (IPointerEnterHandler handler in handlers)
                    Guard(() => handler.OnPointerEnter(new PointerEventData()));
            }
            finally { Input.touches = new Touch[0]; }
            return null;
        }

        /// <summary> Sends OnApplicationPause to every live script; no frame runs while the app is paused. </summary>
        public static void Pause(bool pause)
        {
            paused = pause;
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.awoken && Live(b)).ToList())
                Invoke(mb, "OnApplicationPause", pause);
        }

        /// <summary> Sends OnApplicationQuit to every live script and saves PlayerPrefs. </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.awoken && Live(b)).ToList())
                Invoke(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary> The active objects as indented text, then the sounds playing. </summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + ActiveScene.name);
            foreach (GameObject root in Roots())
                Describe(root, 0, sb);
            var playing = objects.SelectMany(g => g.components).OfType<AudioSource>()
                .Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToList();
            sb.AppendLine("sounds: " + (playing.Count == 0 ? "(none)" : string.Join(", ", playing)));
            return sb.ToString();
        }

        private static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf || go.pendingDestroy) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            if (go.transform is RectTransform rect && (rect.anchorMin.x != 0f || rect.anchorMax.x != 1f))
                sb.Append(" anchors x ").Append(rect.anchorMin.x.ToString("0.##")).Append("..").Append(rect.anchorMax.x.ToString("0.##"));
            foreach (Component c in go.components)
            {
                switch (c)
                {
                    case Text text:
                        if (text.enabled && !string.IsNullOrEmpty(text.text))
                            sb.Append(" \"").Append(text.text.Replace("\r\n", "\\n").Replace("\n", "\\n")).Append('"');
                        break;
                    case Image image:
                        sb.Append(image.enabled ? " [image" + (image.sprite != null ? " " + image.sprite.name : "") + "]" : " [image hidden]");
                        break;
                    case Button button:
                        sb.Append(button.interactable ? " (button)" : " (button, disabled)");
                        break;
                    case Toggle toggle:
                        sb.Append(" (toggle ").Append(toggle.isOn ? "on" : "off").Append(toggle.interactable ? ")" : ", disabled)");
                        break;
                    case CanvasRenderer canvas:
                        sb.Append(" alpha=").Append(canvas.GetAlpha());
                        break;
                }
            }
            sb.AppendLine();
            foreach (Transform child in go.transform.children.ToList())
                Describe(child.gameObject, depth + 1, sb);
        }

        internal static long NextOrder() { return ++order; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && !loading && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (loading) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Wake(mb);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                // Scripts that were disabled or never woken keep their coroutines when the object
                // is deactivated, unlike Unity, which stops the coroutines of every MonoBehaviour
                // on a GameObject that becomes inactive.
                if (!mb.awoken || !mb.enabled) continue;
                mb.StopAllCoroutines();
                Invoke(mb, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // A destroyed component is removed from its object at once, unlike Unity, which
                // waits until after the current frame's Update loop; only whole GameObjects wait
                // for FlushDestroyed here.
                if (obj is Component c && !(c is Transform) && !c.destroyed)
                {
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled && c.gameObject.activeInHierarchy) Invoke(mb, "OnDisable");
                        Invoke(mb, "OnDestroy");
                        mb.StopAllCoroutines();
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                return;
            }
            if (go.pendingDestroy || go.destroyed) return;
            foreach (GameObject g in Walk(go)) g.pendingDestroy = true;
            pendingDestroy.Add(go);
        }

        private static void FlushDestroyed()
        {
            while (pendingDestroy.Count > 0)
            {
                GameObject go = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (go.destroyed) continue;
                List<GameObject> all = Walk(go).ToList();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    {
                        mb.StopAllCoroutines();
                        if (mb.awoken) Invoke(mb, "OnDestroy");
                    }
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Walk(child.gameObject))
                    yield return g;
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().OrderBy(mb => mb.order);
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && !mb.gameObject.pendingDestroy && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methods[key] = found;
            return found;
        }

        /// <summary> Calls a message method by name if the script has it, logging what it throws. </summary>
        internal static void Invoke(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m != null) Call(target, m, args.Length == 0 ? null : args);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            OnLog?.Invoke(line);
        }
    }
}
