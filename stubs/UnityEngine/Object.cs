// Stand-in for Unity: objects, components, game objects and transforms of one scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool Dead(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Component c = original as Component;
            GameObject source = c is null ? (GameObject)(Object)original : c.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(null, map);
            clone.active = source.activeSelf;
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.Wake();
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.now + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            obj.Kill();
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal static long created;
        internal readonly long order = created++;
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Destroying a single component sends it no message here; Unity calls OnDisable on an
        /// enabled MonoBehaviour it destroys, and then OnDestroy.
        /// </summary>
        internal override void Kill()
        {
            destroyed = true;
            gameObject.components.Remove(this);
            Engine.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (this is MonoBehaviour m) m.Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>
        /// The routine starts whether or not the game object is active; Unity logs an error and
        /// starts nothing when the object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.routine == routine) c.stopped = true;
            }
        }

        /// <summary>
        /// Sends Awake on first activation, then OnEnable or OnDisable as the behaviour becomes
        /// active and enabled or stops being so; deactivation stops its coroutines.
        /// </summary>
        internal void Refresh()
        {
            if (!Engine.loaded || destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            bool now = enabled && gameObject.activeInHierarchy;
            if (now && !live)
            {
                live = true;
                Engine.Send(this, "OnEnable");
            }
            else if (!now && live)
            {
                live = false;
                Engine.Send(this, "OnDisable");
            }
            if (!gameObject.activeInHierarchy)
            {
                foreach (Coroutine c in Engine.coroutines)
                {
                    if (c.owner == this) c.stopped = true;
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Wake();
            if (!value) Physics.pairs.RemoveWhere(p => !p.Item1.Counts || !p.Item2.Counts);
        }

        /// <summary>
        /// Brings every behaviour of this object and of its children up to date with their
        /// active state, in creation order.
        /// </summary>
        internal void Wake()
        {
            var tree = new List<Component>();
            Collect(tree);
            tree.Sort((a, b) => a.order.CompareTo(b.order));
            foreach (Component c in tree)
            {
                if (c is MonoBehaviour m) m.Refresh();
            }
        }

        void Collect(List<Component> tree)
        {
            tree.AddRange(components);
            foreach (Transform child in transform) child.gameObject.Collect(tree);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            foreach (FieldInfo f in type.GetFields())
            {
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(c);
            Engine.components.Add(c);
            if (c is MonoBehaviour m) m.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// Copies this object, its components and its children; references to anything inside the
        /// copied tree are pointed at the copies.
        /// </summary>
        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name);
            copy.active = parent is null ? false : active;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in transform) child.gameObject.CloneTree(copy.transform, map);
            if (parent is null)
            {
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                }
            }
            return copy;
        }

        /// <summary>
        /// Every instance field is copied, private and unserializable ones included; Unity's
        /// Instantiate copies only serialized fields, so in Unity the other fields start at their
        /// defaults in the clone.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    else if (v is IList list && f.FieldType.IsGenericType)
                    {
                        var own = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list) own.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        v = own;
                    }
                    f.SetValue(to, v);
                }
            }
        }

        /// <summary>
        /// Live behaviours get OnDisable but no OnDestroy; Unity also sends OnDestroy to each
        /// destroyed MonoBehaviour that had been awoken.
        /// </summary>
        internal override void Kill()
        {
            var tree = new List<Component>();
            Collect(tree);
            foreach (Component c in tree)
            {
                if (c is MonoBehaviour m && m.live)
                {
                    m.live = false;
                    Engine.Send(m, "OnDisable");
                }
                c.destroyed = true;
                Engine.components.Remove(c);
                c.gameObject.destroyed = true;
                Engine.objects.Remove(c.gameObject);
            }
            transform.parent?.children.Remove(transform);
            Physics.pairs.RemoveWhere(p => !p.Item1.Counts || !p.Item2.Counts);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent is null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
