// Stand-in for Unity's player loop (Unity is not available here). It keeps the scene's objects and
// runs a frame as Unity does: Start before the first Update, Update, coroutines, LateUpdate, then the
// objects destroyed during the frame, then a scene load that was asked for. The host calls RunFrame,
// and Quit when the game ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<AsyncOperation> s_sceneLoads = new List<AsyncOperation>();

        public static IEnumerable<GameObject> Roots
        {
            get { return s_roots.ToArray(); }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
                Collect(root.transform, includeInactive, list);
            return list;
        }

        static void Collect(Transform node, bool includeInactive, List<GameObject> list)
        {
            if (!includeInactive && !node.gameObject.m_activeInHierarchy)
                return;
            list.Add(node.gameObject);
            foreach (Transform child in node.m_children)
                Collect(child, includeInactive, list);
        }

        // "Root/Panel/Button" from one of the roots, inactive objects too.
        public static GameObject FindPath(IEnumerable<GameObject> roots, string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in roots)
            {
                if (root.name != names[0])
                    continue;
                Transform node = root.transform;
                for (int i = 1; i < names.Length && node != null; i++)
                    node = node.m_children.Find(child => child.gameObject.name == names[i]);
                if (node != null)
                    return node.gameObject;
            }
            return null;
        }

        // A UI object lies under a UIRoot; the rest is the world.
        public static bool IsUi(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<UIRoot>() != null)
                    return true;
            }
            return false;
        }

        // Message methods: found by name on the class or its bases, private ones too.
        internal static MethodInfo FindMethod(Type type, string methodName, object value)
        {
            int arity = value == null ? 0 : 1;
            if (s_methods.TryGetValue((type, methodName, arity), out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName)
                        continue;
                    int count = method.GetParameters().Length;
                    if (count == arity && (arity == 0 || method.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    {
                        found = method;
                        break;
                    }
                    if (arity == 1 && count == 0 && found == null)
                        found = method;
                }
            }
            s_methods[(type, methodName, arity)] = found;
            return found;
        }

        // Calls the method; an exception is logged and the frame goes on, as in Unity.
        internal static bool Invoke(Component component, string methodName, object value = null)
        {
            MethodInfo method = FindMethod(component.GetType(), methodName, value);
            if (method == null)
                return false;
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void OnComponentAdded(Component component)
        {
            GameObject go = component.gameObject;
            if (go.m_isAsset || !(component is MonoBehaviour behaviour))
                return;
            s_behaviours.Add(behaviour);
            if (go.m_activeInHierarchy)
                Wake(behaviour);
        }

        static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                Invoke(behaviour, "Awake");
            }
            if (behaviour.m_enabled && !behaviour.m_onEnableCalled && !behaviour.m_destroyed && behaviour.gameObject.m_activeInHierarchy)
            {
                behaviour.m_onEnableCalled = true;
                Invoke(behaviour, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour behaviour)
        {
            if (behaviour.m_onEnableCalled)
            {
                behaviour.m_onEnableCalled = false;
                Invoke(behaviour, "OnDisable");
            }
        }

        // Brings a built view into the scene: its behaviours wake in document order.
        internal static void Adopt(GameObject root)
        {
            MarkLive(root.transform);
            AddRoot(root);
            RefreshActive(root);
        }

        static void MarkLive(Transform node)
        {
            GameObject go = node.gameObject;
            go.m_isAsset = false;
            go.m_activeInHierarchy = false;
            foreach (Component component in go.m_components)
            {
                if (component is MonoBehaviour behaviour)
                    s_behaviours.Add(behaviour);
            }
            foreach (Transform child in node.m_children)
                MarkLive(child);
        }

        internal static void RefreshActive(GameObject go)
        {
            if (go.m_isAsset)
                return;
            Transform parent = go.transform.m_parent;
            bool active = go.m_activeSelf && (parent == null || parent.gameObject.m_activeInHierarchy);
            if (active != go.m_activeInHierarchy)
            {
                go.m_activeInHierarchy = active;
                foreach (Component component in go.m_components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.m_destroyed)
                    {
                        if (active)
                            Wake(behaviour);
                        else
                            Sleep(behaviour);
                    }
                }
                if (!active)
                {
                    foreach (Component component in go.m_components)
                    {
                        if (component is MonoBehaviour behaviour)
                            StopCoroutines(behaviour);
                    }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                RefreshActive(child.gameObject);
        }

        internal static void RefreshEnabled(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mono) || !behaviour.gameObject.m_activeInHierarchy || behaviour.gameObject.m_isAsset)
                return;
            if (behaviour.m_enabled)
                Wake(mono);
            else
                Sleep(mono);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { m_owner = owner, m_routine = routine };
            owner.m_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void StopCoroutines(MonoBehaviour behaviour)
        {
            foreach (Coroutine coroutine in behaviour.m_coroutines)
                coroutine.m_done = true;
            behaviour.m_coroutines.Clear();
        }

        /// <summary>
        /// This stub ignores whatever the routine yields, so every yield resumes it in the next
        /// frame, while Unity waits on WaitForSeconds, WaitForEndOfFrame, a nested coroutine and
        /// the like.
        /// </summary>
        static void Step(Coroutine coroutine)
        {
            coroutine.m_steppedFrame = Time.frameCount;
            try
            {
                if (coroutine.m_routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            coroutine.m_done = true;
            coroutine.m_owner.m_coroutines.Remove(coroutine);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_destroyQueue.Contains(obj))
                s_destroyQueue.Add(obj);
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return !behaviour.m_destroyed && behaviour.m_enabled && behaviour.gameObject.m_activeInHierarchy;
        }

        // One frame of the game.
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (Runs(behaviour) && !behaviour.m_started)
                {
                    behaviour.m_started = true;
                    Invoke(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (Runs(behaviour) && behaviour.m_started)
                    Invoke(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (behaviour.m_destroyed || !behaviour.gameObject.m_activeInHierarchy)
                    continue;
                foreach (Coroutine coroutine in behaviour.m_coroutines.ToArray())
                {
                    if (!coroutine.m_done && coroutine.m_steppedFrame != Time.frameCount)
                        Step(coroutine);
                }
            }
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (Runs(behaviour) && behaviour.m_started)
                    Invoke(behaviour, "LateUpdate");
            }
            DestroyQueued();
            foreach (AsyncOperation operation in s_sceneLoads.ToArray())
                operation.Advance();
            Input.EndFrame();
        }

        static void DestroyQueued()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object obj = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
                else
                    s_roots.Remove(go);
                DestroyTree(go);
            }
            else if (obj is Component component && !(component is Transform))
            {
                DestroyComponent(component);
                component.gameObject.m_components.Remove(component);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component component in go.m_components.ToArray())
                DestroyComponent(component);
            foreach (Transform child in go.transform.m_children.ToArray())
                DestroyTree(child.gameObject);
            go.m_destroyed = true;
            go.m_activeInHierarchy = false;
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                Sleep(behaviour);
                StopCoroutines(behaviour);
                if (behaviour.m_awoken)
                    Invoke(behaviour, "OnDestroy");
                s_behaviours.Remove(behaviour);
            }
            component.m_destroyed = true;
        }

        // Unloads every root not kept by DontDestroyOnLoad and builds Assets/Scenes/<name>.xml.
        public static void LoadScene(string sceneName)
        {
            // The old roots are destroyed here at once, with their OnDisable and OnDestroy, and
            // the new scene is built during the caller's frame, while Unity's
            // SceneManager.LoadScene finishes the load in the next frame.
            foreach (GameObject root in s_roots.ToArray())
            {
                if (!root.m_dontDestroyOnLoad)
                    DestroyNow(root);
            }
            ViewLoader.BuildScene(sceneName);
        }

        // The game is quitting: OnApplicationQuit to every live behaviour, as Unity sends it on exit.
        public static void Quit()
        {
            // This stub sends only OnApplicationQuit, while Unity goes on to disable and destroy
            // the scene's objects, calling OnDisable and OnDestroy.
            foreach (MonoBehaviour behaviour in s_behaviours.ToArray())
            {
                if (Runs(behaviour))
                    Invoke(behaviour, "OnApplicationQuit");
            }
        }

        // Clears everything: a new start of the game in the same process (tests).
        public static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray())
                DestroyNow(root);
            s_destroyQueue.Clear();
            s_sceneLoads.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Input.EndFrame();
            Physics.pointed = null;
        }
    }
}
