// Stand-in for Unity's deserialiser of prefabs and scenes (Unity is not available here). A view is an
// XML file: <GameObject name active tag position> holds child GameObjects and components; a component
// element is named after its type and its attributes set public fields and properties. A value for a
// UnityEngine.Object field is a path from the view's root ("." = the root, "A/B" = a child; in a scene
// the path starts with a root's name) and binds that object or its component of the field's type.
// <GameObject name prefab="Name"> places a copy of Resources/Prefab/Name.xml.
// NGUI event lists take "path:Method". Arrays and lists are comma-separated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class ViewLoader
    {
        public const string SceneFolder = "Assets/Scenes";

        static Dictionary<string, Type> s_types;

        // A reference that waits until every object of the view is built.
        delegate void Binding(Func<string, GameObject> resolve);

        public static GameObject Build(XElement view, bool live)
        {
            List<Binding> bindings = new List<Binding>();
            GameObject root = BuildObject(view, null, bindings);
            root.m_view = view;
            foreach (Binding binding in bindings)
                binding(path => path == "." ? root : EngineLoop.FindPath(new[] { root }, root.name + "/" + path));
            if (live)
                EngineLoop.Adopt(root);
            return root;
        }

        public static void BuildScene(string sceneName)
        {
            XElement scene = XElement.Load(Path.Combine(SceneFolder, sceneName + ".xml"));
            List<Binding> bindings = new List<Binding>();
            List<GameObject> roots = new List<GameObject>();
            foreach (XElement element in scene.Elements("GameObject"))
                roots.Add(BuildObject(element, null, bindings));
            foreach (Binding binding in bindings)
                binding(path => EngineLoop.FindPath(roots, path));
            foreach (GameObject root in roots)
                EngineLoop.Adopt(root);
        }

        static GameObject BuildObject(XElement element, GameObject parent, List<Binding> bindings)
        {
            // A prefab placed in the view (Unity's prefab instance) brings that prefab's objects.
            string prefab = (string)element.Attribute("prefab");
            GameObject go = prefab != null ? Build(XElement.Load(Path.Combine(Resources.Folder, "Prefab", prefab + ".xml")), false) : new GameObject("GameObject", true);
            go.name = (string)element.Attribute("name") ?? go.name;
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            go.m_activeSelf = (string)element.Attribute("active") != "false";
            go.tag = (string)element.Attribute("tag") ?? go.tag;
            if (element.Attribute("position") != null)
                go.transform.localPosition = (Vector3)Parse(typeof(Vector3), (string)element.Attribute("position"));
            if (element.Attribute("scale") != null)
                go.transform.localScale = (Vector3)Parse(typeof(Vector3), (string)element.Attribute("scale"));
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "GameObject")
                {
                    BuildObject(child, go, bindings);
                    continue;
                }
                Component component = child.Name.LocalName == "Transform" ? go.transform : go.AddComponent(FindType(child.Name.LocalName));
                foreach (XAttribute attribute in child.Attributes())
                    SetMember(component, attribute.Name.LocalName, attribute.Value, bindings);
            }
            return go;
        }

        static Type FindType(string typeName)
        {
            // The game's scripts and the stand-ins are one assembly.
            if (s_types == null)
            {
                s_types = new Dictionary<string, Type>();
                foreach (Type type in typeof(ViewLoader).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                        s_types[type.Name] = type;
                }
            }
            // An unknown component name stops the whole load with an exception; Unity instead
            // keeps the object and reports a missing script.
            if (!s_types.TryGetValue(typeName, out Type found))
                throw new InvalidDataException("View names an unknown component: " + typeName);
            return found;
        }

        static void SetMember(Component component, string memberName, string value, List<Binding> bindings)
        {
            Type owner = component.GetType();
            FieldInfo field = owner.GetField(memberName, BindingFlags.Instance | BindingFlags.Public);
            // Writable public properties are filled too, though Unity's serialiser fills fields
            // only, never properties.
            PropertyInfo property = field == null ? owner.GetProperty(memberName, BindingFlags.Instance | BindingFlags.Public) : null;
            if (field == null && (property == null || !property.CanWrite))
                throw new InvalidDataException("View sets an unknown member " + owner.Name + "." + memberName);
            Type type = field != null ? field.FieldType : property.PropertyType;
            Action<object> set = v =>
            {
                if (field != null)
                    field.SetValue(component, v);
                else
                    property.SetValue(component, v);
            };
            if (!NeedsBinding(type))
            {
                set(Convert(type, value, Parse));
                return;
            }
            string what = owner.Name + "." + memberName;
            bindings.Add(resolve => set(Convert(type, value, (t, path) => BindOne(t, path, resolve, what))));
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        static bool NeedsBinding(Type type)
        {
            Type element = ElementType(type) ?? type;
            return typeof(Object).IsAssignableFrom(element) || element.Name == "EventDelegate";
        }

        // One value, or a comma-separated array or list of them.
        static object Convert(Type type, string value, Func<Type, string, object> one)
        {
            Type element = ElementType(type);
            if (element == null)
                return one(type, value.Trim());
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (string part in value.Length == 0 ? new string[0] : value.Split(','))
                list.Add(one(element, part.Trim()));
            if (!type.IsArray)
                return list;
            Array array = Array.CreateInstance(element, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        static object BindOne(Type type, string path, Func<string, GameObject> resolve, string what)
        {
            if (type.Name == "EventDelegate")
            {
                int colon = path.LastIndexOf(':');
                GameObject target = resolve(path.Substring(0, colon));
                string method = path.Substring(colon + 1);
                MonoBehaviour receiver = null;
                if (target != null)
                {
                    foreach (Component component in target.m_components)
                    {
                        if (component is MonoBehaviour behaviour && EngineLoop.FindMethod(behaviour.GetType(), method, null) != null)
                        {
                            receiver = behaviour;
                            break;
                        }
                    }
                }
                if (receiver == null)
                    throw new InvalidDataException("View event " + what + " finds no " + path);
                return Activator.CreateInstance(type, receiver, method);
            }
            GameObject go = resolve(path);
            // A path that finds no object throws here; in Unity a reference whose target is gone
            // is left empty rather than failing the load.
            if (go == null)
                throw new InvalidDataException("View reference " + what + " finds no object " + path);
            if (type == typeof(GameObject))
                return go;
            Component found = go.GetComponent(type);
            if (found == null)
                throw new InvalidDataException("View reference " + what + " finds no " + type.Name + " on " + path);
            return found;
        }

        // Text to a value of the member's type; numbers in the invariant culture.
        static object Parse(Type type, string value)
        {
            if (type == typeof(string))
                return value;
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(Vector3) || type == typeof(Color))
            {
                float[] n = Array.ConvertAll(value.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
                if (type == typeof(Vector3))
                    return new Vector3(n[0], n[1], n[2]);
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
