// Stand-in for the game engine: objects, components, transforms and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.CopyHierarchy(original);
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.DestroyObject(go);
            else if (obj is Component c) Engine.DestroyComponent(c);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool destroyed;
        internal bool isPrefab;
        internal bool activeSelfValue = true;

        public GameObject(string name)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.owner = this;
            components.Add(rectTransform);
            Engine.RegisterObject(this);
            Engine.RegisterComponent(rectTransform);
        }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value) { activeSelfValue = value; }

        public Transform transform { get { return rectTransform; } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: not a component type: " + componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: an object has exactly one transform");
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            Engine.RegisterComponent(c);
            Engine.Joined(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.GetType().Name == type) return c;
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            foreach (var go in Engine.SelfAndDescendants(this))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            foreach (var go in Engine.SelfAndDescendants(this))
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (var go in Engine.objects)
                if (go.tag == tag && Engine.IsLive(go) && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool destroyed;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.rectTransform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
        public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            // Collects the text for the host instead of writing it to Unity's console log.
            Host.Printed.Add(message == null ? "Null" : message.ToString());
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                for (Transform t = value; t != null; t = t.parentTransform)
                    if (t == this) throw new InvalidOperationException("a transform cannot be its own ancestor");
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        internal Vector3 scale = new Vector3(1f, 1f, 1f);
        internal Vector3 pos;

        public Vector3 localScale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Stored as given, with no parent offset, while in Unity position is world space and
        /// follows the parents' placement.
        /// </summary>
        public Vector3 position { get { return pos; } set { pos = value; } }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        internal float width = 100f;
        internal float height = 100f;

        internal RectTransform() { }

        /// <summary>
        /// x and y are always 0 here, while in Unity they follow the pivot, e.g. -50 and -50 for a
        /// centred 100 by 100 rect.
        /// </summary>
        public Rect rect { get { return new Rect(0f, 0f, width, height); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) width = size;
            else height = size;
        }
    }
}
