// Stand-in for the engine's Object base: names, instance ids, "destroyed means null", Instantiate (clones a
// hierarchy with its components' fields), Destroy, DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() => id;

        public static implicit operator bool(Object exists) => !isNull(exists);
        private static bool isNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = isNull(x), yn = isNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && isNull(this);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            cloneObject(original, null, position, rotation);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => cloneObject(original, parent, null, null);

        private static T cloneObject<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Assets such as materials copy themselves through their copy constructor when they have one.
                var copyCtor = original.GetType().GetConstructor(new[] { original.GetType() });
                // An asset without a copy constructor becomes a shallow copy that shares reference
                // fields with the original, whereas Unity duplicates the asset's serialized data.
                Object copy = (Object)(copyCtor?.Invoke(new object[] { original }) ?? original.MemberwiseClone());
                copy.id = ++nextId;
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = cloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c) remapFields(c, map);
            if (parent != null) root.transform.SetParentSilently(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            GameObject.refresh(root);
            return (T)map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source);
            map[source] = go;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones too. The
                // remapping below gives only arrays and Lists their own copies, so other reference
                // values stay shared with the source. Unity's Instantiate copies only serialized
                // fields and leaves non-serialized ones at their defaults.
                var copy = (Component)c.MemberwiseClone();
                copy.id = ++nextId;
                copy.gameObject = go;
                copy.awoken = false;
                copy.started = false;
                if (copy is Behaviour b) b.enabledSent = false;
                if (copy is MonoBehaviour m) m.coroutines = null;
                if (copy is Transform t) { t.parentTransform = null; t.children = new List<Transform>(); }
                go.components.Add(copy);
                Host.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = cloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void remapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o)
                    {
                        if (map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    }
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) copy.SetValue(n, i);
                        f.SetValue(c, copy);
                    }
                    else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType(), list);
                        for (int i = 0; i < copy.Count; i++)
                            if (copy[i] is Object e && map.TryGetValue(e, out Object n)) copy[i] = n;
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // Destruction is immediate here (the engine defers it to the end of the frame).
        public static void Destroy(Object obj)
        {
            if (isNull(obj)) return;
            if (obj is GameObject go) GameObject.destroyTree(go);
            else if (obj is Component c) c.destroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Host.objects)
            {
                if (go.destroyed || go.isAsset || !(includeInactive || go.activeInHierarchy)) continue;
                if (go is T g) found.Add(g);
                found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }
}
