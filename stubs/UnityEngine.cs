// Stand-in for the Unity engine (UnityEngine), which cannot run on this machine: a plain
// replacement holding only the members the WelsaTix scripts, the example and the tests use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private static readonly List<Object> liveObjects = new();
        private bool destroyed;

        public Object()
        {
            liveObjects.Add(this);
        }

        public string name { get; set; }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
                return;

            obj.destroyed = true;
            liveObjects.Remove(obj);
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed()
        {
        }

        internal static T[] FindAll<T>()
        {
            return liveObjects.OfType<T>().ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed;
            bool bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }
    }

    /// <summary>
    /// Engine object that lives as an asset.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    /// <summary>
    /// Text asset; the example's blank placeholder for art.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// Scene object holding components, with a transform for its place among parents and children.
    /// </summary>
    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            this != null && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            SendMessages();
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            SendMessages();
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal T FindInChildren<T>(bool includeInactive)
        {
            T found = components.OfType<T>().FirstOrDefault();
            foreach (Transform child in transform.children)
            {
                if (found == null && (includeInactive || child.gameObject.activeSelf))
                    found = child.gameObject.FindInChildren<T>(includeInactive);
            }

            return found;
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable to the components here and below whose state changed.
        /// </summary>
        internal void SendMessages()
        {
            foreach (Component component in components.ToArray())
                component.SendMessages();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.SendMessages();
        }

        internal override void OnDestroyed()
        {
            foreach (Transform child in transform.children.ToArray())
                DestroyImmediate(child.gameObject);
            foreach (Component component in components.ToArray())
                DestroyImmediate(component);
        }

        internal void Remove(Component component)
        {
            components.Remove(component);
        }
    }

    /// <summary>
    /// Part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        /// <summary>
        /// Searches this object first, then its children; inactive children only with includeInactive.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.FindInChildren<T>(includeInactive);
        }

        internal virtual void SendMessages()
        {
        }

        internal override void OnDestroyed()
        {
            SendMessages();
            gameObject.Remove(this);
        }
    }

    /// <summary>
    /// Place of a GameObject among its parent and children.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
            gameObject.SendMessages();
        }
    }

    /// <summary>
    /// Component that can be enabled; it is sent Awake once, when first on an active object, then
    /// OnEnable and OnDisable as it becomes active and enabled or stops being so.
    /// </summary>
    public class Behaviour : Component
    {
        private bool enabledValue = true;
        private bool awoken;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                enabledValue = value;
                SendMessages();
            }
        }

        public bool isActiveAndEnabled { get; private set; }

        internal override void SendMessages()
        {
            bool active = this != null && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                EngineHost.SendMessage(this, "Awake");
            }

            bool activeAndEnabled = active && enabledValue;
            if (activeAndEnabled != isActiveAndEnabled)
            {
                isActiveAndEnabled = activeAndEnabled;
                EngineHost.SendMessage(this, activeAndEnabled ? "OnEnable" : "OnDisable");
            }
        }
    }

    /// <summary>
    /// Base of script components.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>
    /// Log output, written to standard output; warnings are marked.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }

    /// <summary>
    /// The running player: never the editor, always playing.
    /// </summary>
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;

        /// <summary>
        /// The device's language; the host sets it.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; }
    }

    /// <summary>
    /// Finds loaded objects.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Every live object of type T, in the order made.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.FindAll<T>();
        }
    }

    /// <summary>
    /// Device languages.
    /// </summary>
    public enum SystemLanguage
    {
        Unknown,
        English,
        French,
        Italian,
        German,
        Spanish,
        Japanese
    }

    /// <summary>
    /// Marks a private field, or a property's backing field, as serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Adds a method to the component's context menu in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    /// <summary>
    /// Allows one component of the type on a GameObject.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Keeps the data serialized under a field's former name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
