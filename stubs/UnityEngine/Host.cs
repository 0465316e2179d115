// Stand-in for the engine's player loop and Time. Host is the driver for the example and tests: Frame(dt) runs
// one frame of messages on every live script, Reset() clears the scene and the engine state between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static double fixedClock;
        private static RenderTexture source, destination;

        // A prefab asset: an object outside the scene that gets no messages until Instantiate clones it.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.assetRoot = true;
            return go;
        }

        public static void Frames(int count, float dt)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }
        public static void Run(float seconds, float dt)
        {
            for (float t = 0f; t < seconds - dt * 0.5f; t += dt) Frame(dt);
        }

        public static void Frame(float dt)
        {
            SceneManager.loadPending();
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            float scaled = dt * Time.timeScale;
            Time.time += scaled;

            foreach (Behaviour b in behaviours())
            {
                if (b.started || !b.enabledSent || b.destroyed) continue;
                b.started = true;
                Send(b, "Start");
            }

            fixedClock += scaled;
            while (fixedClock >= Time.fixedDeltaTime - 1e-6)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                broadcast("FixedUpdate");
                foreach (Rigidbody body in components.OfType<Rigidbody>().ToArray())
                    if (body.gameObject.live) body.move(Time.fixedDeltaTime);
                Physics.sendTriggers();
            }

            Time.deltaTime = scaled;
            broadcast("Update");
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed && m.coroutines != null) m.stepCoroutines();
            broadcast("LateUpdate");

            broadcast("OnRenderObject");
            renderImage();
            broadcast("OnGUI");
            Input.endFrame();
        }

        // Image effects: each script on a camera object gets the previous one's output as its source.
        private static void renderImage()
        {
            foreach (Behaviour b in behaviours())
            {
                if (!runs(b)) continue;
                Camera cam = b.gameObject.GetComponent<Camera>();
                if (cam == null || !cam.enabled || method(b.GetType(), "OnRenderImage", 2) == null) continue;
                source ??= new RenderTexture(Screen.width, Screen.height, 24);
                destination ??= new RenderTexture(Screen.width, Screen.height, 24);
                invoke(b, "OnRenderImage", new object[] { source, destination }, false);
                (source, destination) = (destination, source);
            }
        }

        private static Behaviour[] behaviours() => components.OfType<Behaviour>().ToArray();
        private static bool runs(Behaviour b) => !b.destroyed && b.enabledSent && b.started;

        private static void broadcast(string message)
        {
            foreach (Behaviour b in behaviours())
                if (runs(b)) Send(b, message);
        }

        // Calls a script message by name (private too, on the runtime type or a base). Exceptions are logged and the
        // loop carries on, as the engine does. With a value, a one-parameter method is preferred.
        internal static bool Send(Component target, string name, object value = null, bool hasValue = false) =>
            invoke(target, name, hasValue ? new[] { value } : new object[0], hasValue);

        private static bool invoke(Component target, string name, object[] args, bool optionalArg)
        {
            if (!(target is MonoBehaviour)) return false;
            MethodInfo m = method(target.GetType(), name, args.Length);
            if (m == null && optionalArg)
            {
                m = method(target.GetType(), name, 0);
                args = new object[0];
            }
            if (m == null) return false;
            try
            {
                // A message written as an IEnumerator (e.g. "IEnumerator Start()") runs as a coroutine.
                if (m.Invoke(target, args) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        private static MethodInfo method(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
            return methods[key] = found;
        }

        // List.Remove compares with Object.Equals, under which all destroyed objects are equal; this compares references.
        internal static void removeRef<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        // Destroys every object (with OnDisable/OnDestroy) and puts the engine state back to its start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) Object.Destroy(go);
            objects.Clear();
            components.Clear();
            fixedClock = 0;
            source = destination = null;
            Time.reset();
            Input.reset();
            Screen.reset();
            Application.quitRequested = false;
            QualitySettings.vSyncCount = 1;
            PlayerPrefs.reload();
            SceneManager.reset();
            RenderState.Reset();
            InControl.InputManager.Reset();
            PixelCrushers.DialogueSystem.DialogueManager.SetLanguage("");
            global::AkSoundEngine.PostedEvents.Clear();
            global::AkSoundEngine.RTPCValues.Clear();
            global::AkSoundEngine.States.Clear();
            Debug.Clear();
        }
    }

    public class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
