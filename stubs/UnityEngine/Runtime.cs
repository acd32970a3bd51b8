// Stand-in for Unity's runtime services (Unity is not available here): Debug, Time, Application,
// PlayerPrefs kept in a file, and Input, Physics and the camera answering what the host's input says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        // Where the log goes; the host prints it, tests may read it.
        public static TextWriter output = Console.Out;

        public static void Log(object message)
        {
            output.WriteLine("[log] " + message);
        }

        public static void LogError(object message)
        {
            output.WriteLine("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            output.WriteLine("[exception] " + exception);
        }
    }

    public static class Time
    {
        // The host's fixed frame step.
        public static float deltaTime { get; set; } = 1f / 30f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        // PlayerPrefs live here: the folder that GAME_DATA_PATH names, else a git-ignored folder
        // under the working directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.GetFullPath("PersistentData") : path;
            }
        }
    }

    // Keys and values are kept in PlayerPrefs.txt under persistentDataPath, read at the first call
    // (again after Reload) and written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                s_values[Decode(line.Substring(0, tab))] = Decode(line.Substring(tab + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        static string Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
                builder.Append(Encode(pair.Key)).Append('\t').Append(Encode(pair.Value)).Append('\n');
            File.WriteAllText(FilePath, builder.ToString());
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        // Forgets what was read, so the next call reads the file again (a new start of the game).
        public static void Reload()
        {
            s_values = null;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Delete,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static readonly bool[] s_buttonsDown = new bool[3];
        static readonly bool[] s_buttons = new bool[3];
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_buttonsDown[button];
        }

        public static bool GetMouseButton(int button)
        {
            return s_buttons[button];
        }

        public static float GetAxis(string axisName)
        {
            return s_axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        // The host's input for the next frame.
        public static void PressKey(KeyCode key)
        {
            s_keysDown.Add(key);
        }

        public static void PressMouseButton(int button)
        {
            s_buttonsDown[button] = true;
            s_buttons[button] = true;
        }

        public static void HoldMouseButton(int button, bool held)
        {
            s_buttons[button] = held;
        }

        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        // Called by the engine loop at the end of each frame.
        internal static void EndFrame()
        {
            s_keysDown.Clear();
            Array.Clear(s_buttonsDown);
            s_axes.Clear();
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        // The camera the ray comes from, if any.
        internal Camera m_camera;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        // The object under the host's pointer, if any; every ray hits it, except that the UI (under a
        // UIRoot) and the world lie apart, so a ray from a camera of the one misses the other.
        public static Collider pointed { get; set; }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (!pointed || !pointed.gameObject.activeInHierarchy || !pointed.enabled)
                return false;
            if (ray.m_camera && EngineLoop.IsUi(ray.m_camera.gameObject) != EngineLoop.IsUi(pointed.gameObject))
                return false;
            hit.collider = pointed;
            hit.distance = Vector3.Distance(ray.origin, pointed.transform.position);
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Raycast(ray, out RaycastHit hit) ? new[] { hit } : new RaycastHit[0];
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.AllObjects(false))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera && go.tag == "MainCamera")
                        return camera;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * Vector3.forward) { m_camera = this };
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public static class Screen
    {
        public static int width { get { return 600; } }
        public static int height { get { return 1024; } }
    }
}
