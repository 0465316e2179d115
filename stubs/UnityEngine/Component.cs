// Stand-in for the engine's Component, Behaviour and MonoBehaviour (enabled state, coroutines) and the
// coroutine yield types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal void destroyComponent()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (this is Behaviour b && b.enabledSent) { b.enabledSent = false; Host.Send(this, "OnDisable"); }
            if (awoken) Host.Send(this, "OnDestroy");
            if (this is MonoBehaviour m) m.StopAllCoroutines();
            Host.removeRef(gameObject.components, this);
            Host.removeRef(Host.components, this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool enabledSent;

        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; syncEnabled(); }
        }
        public bool isActiveAndEnabled => enabledSent;

        internal void syncEnabled()
        {
            bool want = !destroyed && awoken && isEnabled && gameObject.live;
            if (want == enabledSent) return;
            enabledSent = want;
            Host.Send(this, want ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines;

        // Runs the routine up to its first yield now; the host resumes it once a frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            (coroutines ??= new List<Coroutine>()).Add(c);
            c.step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines?.ToArray() ?? new Coroutine[0]) c.finish();
        }

        internal void stepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.steppedFrame != Time.frameCount) c.step();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Coroutine waitingFor;
        internal bool done;
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Advances the routine to its next wait: null (next frame), another Coroutine, or a nested IEnumerator, which
        // runs in place.
        internal void step()
        {
            steppedFrame = Time.frameCount;
            while (!done)
            {
                if (waitingFor != null)
                {
                    if (!waitingFor.done) return;
                    waitingFor = null;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); finish(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // Any other yielded value, WaitForSeconds included, resumes the routine on the
                // next frame here; in Unity such yields wait for their time or their point in the
                // frame.
                if (y is Coroutine other) waitingFor = other;
                return;
            }
        }

        internal void finish()
        {
            done = true;
            owner.coroutines?.Remove(this);
        }
    }
}
