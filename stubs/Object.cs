// Stand-in for the Unity engine's UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform: objects, their components and the scene's hierarchy. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;
        public string name = "";

        public int GetInstanceID() { return id; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object o) { Loop.Destroy(o); }
        /// <summary>
        /// Unlike Unity, which also accepts a component and keeps its GameObject, this stub throws
        /// InvalidCastException for anything other than a GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { ((GameObject)o).kept = true; }

        // Copies a GameObject with its children and components; references inside the copy point to
        // the copy's own parts.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            Copy((GameObject)original, map);
            foreach (Object copy in map.Values)
            {
                Remap(copy, map);
            }
            GameObject root = (GameObject)map[original];
            root.transform.position = position;
            root.transform.rotation = rotation;
            Loop.Wake();
            return root;
        }

        static void Copy(GameObject g, Dictionary<Object, Object> map)
        {
            GameObject c = (GameObject)g.Clone(map);
            c.prefab = false;
            Loop.objects.Add(c);
            g.transform.Clone(map);
            foreach (Component k in g.components)
            {
                Loop.Sleep(k.Clone(map) as Behaviour);
            }
            foreach (Transform t in g.transform.children)
            {
                Copy(t.gameObject, map);
            }
        }

        Object Clone(Dictionary<Object, Object> map)
        {
            Object c = (Object)MemberwiseClone();
            c.id = ++lastId;
            map[this] = c;
            return c;
        }

        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(copy);
                    if (v is IList list)
                    {
                        IList n = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType());
                        for (int i = 0; i < list.Count; i++)
                        {
                            object e = list[i] is Object o && map.ContainsKey(o) ? map[o] : list[i];
                            if (v is Array) n[i] = e; else n.Add(e);
                        }
                        f.SetValue(copy, n);
                    }
                    else if (v is Object o && map.ContainsKey(o))
                    {
                        f.SetValue(copy, map[o]);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true, prefab, kept;

        public GameObject(string name)
        {
            this.name = name;
            // Every object here carries a RectTransform, so UI parts and world parts are alike.
            transform = new RectTransform();
            transform.gameObject = this;
            Loop.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Loop.Enable(this);
            }
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            // Public strings are "", as after Unity loads a scene or prefab.
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
                if (f.GetValue(c) is string[] s) for (int i = 0; i < s.Length; i++) s[i] = s[i] ?? "";
            }
            components.Add(c);
            if (!prefab) Loop.Sleep(c as Behaviour);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Loop.objects)
            {
                if (g.name == name && g.activeInHierarchy) return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Loop.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Console.WriteLine(message); }
    }

    // Positions and rotations are kept relative to the parent, so a child moves and turns with it.
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal float localAngle;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentT; } }
        float angle { get { return localAngle + (parentT == null ? 0 : parentT.angle); } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + Quaternion.Turn(localPosition, parentT.angle); }
            set { localPosition = parentT == null ? value : Quaternion.Turn(value - parentT.position, -parentT.angle); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, angle); }
            set { localAngle = value.eulerAngles.z - (parentT == null ? 0 : parentT.angle); }
        }

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            position = pos;
            rotation = rot;
        }

        /// <summary>
        /// Only the z part is applied, while Unity rotates about all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) { localAngle += eulers.z; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
