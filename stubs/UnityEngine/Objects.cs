// Stand-in for the game engine, not the engine itself: the object model that the game's scripts
// call (objects, components, behaviours, transforms), written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed one compares equal to null and is false as a bool.
    /// </summary>
    public class Object
    {
        public string name { get; set; }

        internal virtual bool IsDestroyed => false;

        public static implicit operator bool(Object o) => !(o is null) && !o.IsDestroyed;

        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a == !b : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.localPosition, original.transform.localRotation);
        }

        /// <summary>
        /// Clones the object with its components and children; the clone goes live at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = null;
            Host.Build(() =>
            {
                clone = original.Clone(null);
                clone.transform.localPosition = position;
                clone.transform.localRotation = rotation;
            });
            return clone;
        }

        /// <summary>
        /// Destroys the object and its children at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj)
            {
                Host.Doomed.Add(obj);
            }
        }
    }

    /// <summary>
    /// An object in a scene: a transform, other components, children and an active flag.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly string scene;
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Host.Loading ?? Host.Active;
            Host.Objects.Add(this);
            transform = (Transform)Add(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (Type type in components.Where(type => !typeof(Transform).IsAssignableFrom(type)))
            {
                Add(type);
            }
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal override bool IsDestroyed => destroyed;

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add(typeof(T));
        }

        private Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            // As the engine's loader does, serialized lists and arrays start empty, not null.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                bool list = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                if (serialized && (list || field.FieldType.IsArray) && field.GetValue(component) is null)
                {
                    field.SetValue(component, list ? Activator.CreateInstance(field.FieldType) : Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }
            return Attach(component);
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Host.Awaken(component);
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(name, transform.GetType()) { active = active };
            clone.transform.SetParent(parent);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Where(component => !(component is Transform)))
            {
                clone.Attach(component.Copy());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    /// <summary>
    /// A part attached to a game object.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool IsDestroyed => gameObject.destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            if (copy is Behaviour behaviour)
            {
                behaviour.started = false;
            }
            return copy;
        }
    }

    /// <summary>
    /// A component that can be enabled or disabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool started;

        public bool enabled { get; set; } = true;

        internal bool Running => !IsDestroyed && enabled && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of the game's scripts: coroutines and logging.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Host.Routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.Routines.ForEach(coroutine => coroutine.done |= coroutine.routine == routine);
        }

        public void StopAllCoroutines()
        {
            Host.Routines.ForEach(coroutine => coroutine.done |= coroutine.owner == this);
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Position, rotation and the parent-child tree of a game object.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        internal Quaternion rotation => parent is null ? localRotation : parent.rotation * localRotation;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Moves the transform under a new parent, keeping its world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            localRotation = parent is null ? worldRotation : parent.rotation.Inverse() * worldRotation;
            position = worldPosition;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        /// <summary>
        /// Moves along the transform's own axes.
        /// </summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }

    /// <summary>
    /// The transform of a UI element.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// Marks a private field as set by the scene.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Names a component that a script needs beside it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Keeps a field's value when it is renamed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
