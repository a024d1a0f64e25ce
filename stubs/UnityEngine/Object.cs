// Stand-in for the Unity engine (UnityEngine): objects, components and the scene tree, written from the
// game's own calls. A destroyed object compares equal to null, as the engine's objects do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => o is null || o._destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() => _destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            var transform = target is GameObject g ? g.transform : ((Component)target).transform;
            while (transform.parent != null) transform = transform.parent;
            transform.gameObject._kept = true;
        }

        // Copies a GameObject with its children and components; references inside the copied tree
        // point at the copies, and each copy gets its own events.
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree((GameObject)(Object)original, map);
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(component, mapped);
                        else if (value is UnityEvent e) field.SetValue(component, e.Copy());
                    }
                }
            }
            Engine.Awake(copy);
            return (T)(Object)copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, _active = source._active };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.sizeDelta = source.transform.sizeDelta;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source._components.Where(c => c != source.transform))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour._awoken = behaviour._started = false;
                copy._components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform._children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true;
        internal bool _kept;

        public string tag = "Untagged";

        public RectTransform transform { get; }

        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            _components.Add(transform);
            Engine._objects.Add(this);
        }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            _active = value;
            Engine.Awake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            _components.Add(component);
            Engine.Awake(this);
            return component;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        // Active objects only.
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine._objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal override void DestroyNow()
        {
            foreach (var child in transform._children.ToList()) child.gameObject.DestroyNow();
            foreach (var component in _components) component._destroyed = true;
            transform.SetParent(null);
            Engine._objects.Remove(this);
            _destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        internal override void DestroyNow()
        {
            gameObject._components.Remove(this);
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Awake, Start, Update and OnApplicationPause are sent by the engine (see Engine).
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent => _parent;

        public IReadOnlyList<Transform> children => _children;

        public void SetParent(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
        }

        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
