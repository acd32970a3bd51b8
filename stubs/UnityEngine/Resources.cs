// Stand-in for UnityEngine.Resources and its assets (Unity is not available here): files under
// Assets/Resources by path with any extension. Text gives a TextAsset, a view file a prefab GameObject
// to Instantiate, and a picture or sound, found or not, a blank placeholder. Renderers and particle
// systems of effects draw nothing.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // A picture's size is read from its PNG header; other pictures and placeholders are 1 x 1.
    public class Texture : Object
    {
        internal int m_width = 1;
        internal int m_height = 1;

        public virtual int width { get { return m_width; } }
        public virtual int height { get { return m_height; } }
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The same Material is returned on every read here. Unity's Renderer.material makes a copy
        /// of the shared material for this renderer at the first read.
        /// </summary>
        public Material material { get; set; } = new Material();
    }

    // A particle system draws nothing here; one that does not loop plays for its duration and then,
    // its stop action being Destroy, takes its object away.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        float m_time;

        void Update()
        {
            m_time += Time.deltaTime;
            // Removes its GameObject once duration has passed, looping or not. Unity does so only
            // when a stopped system's stop action is Destroy.
            if (m_time >= duration)
                Destroy(gameObject);
        }
    }

    public static class Resources
    {
        public const string Folder = "Assets/Resources";

        static readonly HashSet<string> s_pictureExtensions = new HashSet<string> { ".png", ".jpg", ".tga", ".psd" };
        static readonly HashSet<string> s_soundExtensions = new HashSet<string> { ".wav", ".mp3", ".ogg" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null)
            {
                Object asset = LoadFile(file, type);
                if (asset != null)
                    return asset;
            }
            return Placeholder(Path.GetFileName(path), type);
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> list = new List<Object>();
            string folder = Path.Combine(Folder, path);
            // A path that names a single file, not a folder, gives an empty array here. Unity
            // returns that file's assets.
            if (Directory.Exists(folder))
            {
                List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (file.EndsWith(".meta"))
                        continue;
                    Object asset = LoadFile(file, type);
                    if (asset != null)
                        list.Add(asset);
                }
            }
            return list.ToArray();
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Folder, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full) && !file.EndsWith(".meta"))
                    return file;
            }
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (s_pictureExtensions.Contains(extension))
            {
                Object picture = Placeholder(name, type == typeof(Object) ? typeof(Texture) : type);
                if (picture is Texture texture && extension == ".png")
                {
                    byte[] header = new byte[24];
                    using (FileStream stream = File.OpenRead(file))
                        stream.ReadExactly(header);
                    texture.m_width = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16));
                    texture.m_height = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20));
                }
                return picture;
            }
            if (s_soundExtensions.Contains(extension))
                return Placeholder(name, type == typeof(Object) ? typeof(AudioClip) : type);
            // Every other extension is read as text here. Unity makes a TextAsset only from its
            // text formats, such as .txt, .json, .xml, .bytes and .csv.
            string text = File.ReadAllText(file);
            if (text.Length > 0 && text[0] == '\uFEFF')
                text = text.Substring(1);
            if (type.IsAssignableFrom(typeof(GameObject)) && Path.GetExtension(file) == ".xml" && text.TrimStart().StartsWith("<GameObject"))
            {
                GameObject prefab = ViewLoader.Build(XElement.Parse(text), false);
                prefab.name = name;
                return prefab;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset { name = name, text = text };
            return null;
        }

        // A picture, sound or material that is not there is a blank one; other assets are null.
        static Object Placeholder(string name, Type type)
        {
            Object placeholder = null;
            if (type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
                placeholder = (Object)Activator.CreateInstance(type);
            if (placeholder != null)
                placeholder.name = name;
            return placeholder;
        }
    }
}
