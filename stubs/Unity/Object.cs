// Stand-in for the Unity engine: objects, components, the transform hierarchy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The clone keeps the original's name, where Unity appends "(Clone)". Components are
            // copied with MemberwiseClone, so reference fields in the copy still point at the
            // original hierarchy's objects rather than being remapped to the clone's.
            if (original is GameObject go) return (T)(Object)go.Clone(null);
            var c = (Component)(Object)original;
            var copy = c.gameObject.Clone(null);
            return (T)(Object)copy.GetComponent(c.GetType());
        }

        /// <summary>
        /// Destruction happens at once here, where Unity defers it to the end of the frame. Passing
        /// a component removes its whole GameObject, where Unity would remove only that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            go.transform.SetParent(null);
            GameObject.roots.Remove(go);
            go.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        /// <summary>The scene's top-level objects, in the order they came.</summary>
        public static readonly List<GameObject> roots = new List<GameObject>();

        readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool destroyed;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            roots.Add(this);
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            Add(rect ? new RectTransform() : new Transform());
            foreach (var t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        GameObject() { }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t) => Add((Component)Activator.CreateInstance(t));
        Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => components.Find(c => t.IsInstanceOfType(c));
        public IEnumerable<Component> Components => components;

        internal GameObject Clone(Transform parent)
        {
            var go = new GameObject { name = name, active = active };
            foreach (var c in components) go.Add(c.Copy());
            roots.Add(go);
            go.transform.SetParent(parent);
            foreach (var child in transform.children) child.gameObject.Clone(go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now; the host steps it once a frame after that.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine };
            Step(co);
            if (!co.done) running.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            running.Remove(co);
        }

        /// <summary>Called by the host once a frame.</summary>
        public static void RunCoroutines()
        {
            foreach (var co in running.ToArray())
                if (!co.done) Step(co);
            running.RemoveAll(co => co.done);
        }

        public static void StopAllRunning() { running.Clear(); }

        static void Step(Coroutine co)
        {
            // The yielded value is ignored, so every yield, WaitForSeconds included, waits one
            // RunCoroutines call, unlike Unity.
            if (!co.routine.MoveNext()) co.done = true;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public void SetParent(Transform p)
        {
            if (parent == null) GameObject.roots.Remove(gameObject);
            else parent.children.Remove(this);
            parent = p;
            if (p == null) GameObject.roots.Add(gameObject);
            else p.children.Add(this);
        }

        /// <summary>Direct children only, by name.</summary>
        public Transform Find(string n) => children.Find(c => c.name == n);

        internal override Component Copy()
        {
            var t = (Transform)base.Copy();
            t.children = new List<Transform>();
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
