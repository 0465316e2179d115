// Stand-in for the engine's GameObject: components, active state (Awake/OnEnable/OnDisable as it changes),
// GetComponent* lookups, tags, layers and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool assetRoot;
        internal bool destroying;
        private bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.objects.Add(this);
            bool rect = components.Contains(typeof(RectTransform));
            attach(rect ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        // Used by Instantiate: an empty object that takes the source's settings; the clone fills in the components.
        internal GameObject(string name, GameObject source)
        {
            this.name = name;
            layer = source.layer;
            tag = source.tag;
            active = source.active;
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any int is kept here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here, whereas Unity throws when the tag is not defined in
        /// its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        // Prefab assets (Host.Prefab) are outside the scene: they get no messages and are not found.
        internal bool isAsset => transform.root.gameObject.assetRoot;
        internal bool live => !destroyed && !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            refresh(this);
        }

        // Brings the messages of a hierarchy in line with its state: Awake for components that became live,
        // OnEnable/OnDisable for behaviours whose active-and-enabled state changed.
        internal static void refresh(GameObject go)
        {
            if (go.destroyed) return;
            bool live = go.live;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (live && !c.awoken)
                {
                    c.awoken = true;
                    Host.Send(c, "Awake");
                }
                if (c is Behaviour b) b.syncEnabled();
                if (!live && c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray()) refresh(child.gameObject);
        }

        internal static void destroyTree(GameObject go)
        {
            var tree = new List<GameObject>();
            collect(go, tree);
            // Objects already on their way out (destroyed again from an OnDestroy) are left to that call.
            tree.RemoveAll(g => g.destroying);
            foreach (GameObject g in tree) g.destroying = true;
            foreach (GameObject g in tree)
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                    if (b.enabledSent) { b.enabledSent = false; Host.Send(b, "OnDisable"); }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken && !c.destroyed) Host.Send(c, "OnDestroy");
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                    Host.removeRef(Host.components, c);
                    c.destroyed = true;
                }
                Host.removeRef(Host.objects, g);
                g.destroyed = true;
            }
            if (go.transform.parent != null) Host.removeRef(go.transform.parent.children, go.transform);
        }

        private static void collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) collect(child.gameObject, into);
        }

        private void attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
                return transform.becomeRect();
            var c = (Component)Activator.CreateInstance(type, true);
            attach(c);
            if (live)
            {
                c.awoken = true;
                Host.Send(c, "Awake");
                if (c is Behaviour b && !c.destroyed) b.syncEnabled();
            }
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            var tree = new List<GameObject>();
            collect(this, tree);
            foreach (GameObject g in tree)
                if (includeInactive || g.activeInHierarchy) found.AddRange(g.components.OfType<T>());
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Calls the named method on every script of this object, private ones too (not on inactive objects).
        public void SendMessage(string methodName) => send(methodName, null, false);
        public void SendMessage(string methodName, object value) => send(methodName, value, true);
        private void send(string methodName, object value, bool hasValue)
        {
            if (!live) return;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed) Host.Send(m, methodName, value, hasValue);
        }
    }
}
