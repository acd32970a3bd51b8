// Stand-in for UnityEngine.Object (Unity is not available here): names, deferred Destroy, a destroyed
// object comparing equal to null, DontDestroyOnLoad and Instantiate of view prefabs.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; } = string.Empty;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a;
            bool bAlive = b;
            if (!aAlive || !bAlive)
                return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // The object goes at the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj)
                EngineLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This stub marks the root of a child's hierarchy to survive loads. Unity accepts only
            // root GameObjects, or components on them, and logs a warning for any other.
            if (go)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null || source.m_view == null)
                throw new NotSupportedException("Instantiate takes a prefab loaded from a view: " + original);
            GameObject clone = ViewLoader.Build(source.m_view, true);
            clone.name = source.name + "(Clone)";
            if (original is Component component)
                return clone.GetComponent(component.GetType());
            return clone;
        }
    }
}
