// Stand-in for UnityEngine.GameObject (Unity is not available here): components, the active flag
// with Awake at the first activation, tags and SendMessage; a destroyed one cannot be reached.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_activeInHierarchy;
        internal bool m_dontDestroyOnLoad;
        // A prefab asset keeps the view it was read from; Instantiate builds a new copy of it.
        internal XElement m_view;
        internal bool m_isAsset;

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            m_isAsset = isAsset;
            Transform transform = new Transform();
            transform.m_gameObject = this;
            m_components.Add(transform);
            if (!isAsset)
            {
                EngineLoop.AddRoot(this);
                m_activeInHierarchy = true;
            }
        }

        // Unity's object is gone once destroyed: its transform cannot be reached any more.
        public Transform transform
        {
            get
            {
                if (m_destroyed)
                    throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it: " + name);
                return (Transform)m_components[0];
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            EngineLoop.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            EngineLoop.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>
        /// In this stub a GameObject that has already been destroyed is still searched. Unity
        /// throws MissingReferenceException for a call on a destroyed GameObject.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component component in m_components)
            {
                if (type.IsInstanceOfType(component) && !component.m_destroyed)
                    return component;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component component in m_components)
            {
                if (component is T found && !component.m_destroyed)
                    list.Add(found);
            }
            return list.ToArray();
        }

        // Calls the method of that name on every component, with the argument or without it.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component component in m_components.ToArray())
            {
                if (!component.m_destroyed && EngineLoop.Invoke(component, methodName, value))
                    received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }
}
