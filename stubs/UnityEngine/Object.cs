// Stand-in for Unity, not Unity's code: objects, components, behaviours and coroutines, written from what the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            // This takes effect at once, so the object compares equal to null straight away; Unity
            // delays the actual destruction until after the current Update loop.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.components.ForEach(Destroy);
                go.children.ForEach(Destroy);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Host.roots.Add(clone);
            Host.Awaken(clone);
            return clone;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal List<GameObject> children = new List<GameObject>();
        internal GameObject parent;

        public GameObject(string name, GameObject parent = null)
        {
            this.parent = parent;
            parent?.children.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Finds inactive children too: the menu sets the text of its warning panel before showing it.
        public T GetComponentInChildren<T>() => Tree().SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            GameObject root = this;
            while (root.parent != null)
            {
                root = root.parent;
            }
            if (value && Host.roots.Contains(root))
            {
                Host.Awaken(this);
            }
        }

        internal IEnumerable<GameObject> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);

        internal GameObject Clone(GameObject parent)
        {
            GameObject clone = (GameObject)MemberwiseClone();
            clone.parent = parent;
            clone.components = components.Select(c => c.CloneFor(clone)).ToList();
            clone.transform = clone.GetComponent<Transform>();
            clone.children = children.Select(c => c.Clone(clone)).ToList();
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        internal Component CloneFor(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Host.coroutines.Remove(routine);

        public static void print(object message) => Debug.Log(message);

        // Messages such as Awake and OnTriggerEnter2D are private methods, found by name as Unity does.
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;

        // Runs the routine up to its next yield; it ends with the routine or with its object.
        internal void Step()
        {
            // A routine keeps running while its object is inactive; Unity stops an object's
            // coroutines when the object is deactivated.
            if (owner == null || !routine.MoveNext())
            {
                Host.coroutines.Remove(this);
            }
            else
            {
                wait = routine.Current;
            }
        }
    }

    public class WaitForEndOfFrame { }
}
