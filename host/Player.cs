// The player's side of the host: each command acts on the scene as a player's touch, key or wait
// would, then runs a frame; "show" prints the active objects with their label text, sprite names and
// values. Tests drive the game through this class too.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Player
{
    /// <summary>
    /// One frame is run right after loading, so the scene has been stepped once before the first
    /// command is read.
    /// </summary>
    public void Start(string sceneName)
    {
        EngineLoop.LoadScene(sceneName);
        EngineLoop.RunFrame();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineLoop.RunFrame();
    }

    public void Wait(float seconds)
    {
        // The time is turned into whole frames at the current frame step, with at least one frame.
        // For example, 0.5 s at a 0.02 s step runs 25 frames, and 0.001 s still runs 1.
        Frames(Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)));
    }

    // Returns false on quit.
    public bool Command(string line, TextWriter output)
    {
        // With at most three parts, the last part keeps its inner spaces: "type Form/Name hello
        // world" gives "type", "Form/Name" and "hello world".
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (parts[0])
            {
                case "click":
                    Click(parts[1]);
                    break;
                case "type":
                    // A missing text sets an empty value, and the value is then submitted as if
                    // entered.
                    Find(parts[1]).GetComponent<UIInput>().value = parts.Length > 2 ? parts[2] : string.Empty;
                    Find(parts[1]).GetComponent<UIInput>().Submit();
                    Frames(1);
                    break;
                case "pick":
                    Pick(Find(parts[1]), parts.Length > 2 ? parts[2] : string.Empty);
                    Frames(1);
                    break;
                case "key":
                    // Enum.Parse throws ArgumentException on an unknown key name, which the catch
                    // below prints.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                    Frames(1);
                    break;
                case "wheel":
                    Input.SetAxis("Mouse ScrollWheel", float.Parse(parts[1], CultureInfo.InvariantCulture));
                    Frames(1);
                    break;
                case "drag":
                    // The third part holds "dx dy" and is split again. Invariant culture makes
                    // "0.5" parse the same on any locale.
                    string[] delta = parts[2].Split(' ');
                    Drag(int.Parse(parts[1]), float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    // Without a path the whole scene is printed.
                    output.Write(Show(parts.Length > 1 ? parts[1] : null));
                    break;
                case "quit":
                    EngineLoop.Quit();
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (ArgumentException e)
        {
            output.WriteLine(e.Message);
        }
        return true;
    }

    // A name that several siblings share takes "#n" for the n-th of them (from 1): "List/Row#2".
    public GameObject Find(string path)
    {
        // Starting at null makes the first segment search the scene roots.
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            int hash = part.LastIndexOf('#');
            string name = hash > 0 ? part.Substring(0, hash) : part;
            // A '#' at position 0 stays part of the name. "Row#2" gives the name "Row" and the
            // count 2.
            int count = hash > 0 ? int.Parse(part.Substring(hash + 1)) : 1;
            // Enumerating a Transform yields its direct children, so each segment goes one level
            // down.
            IEnumerable nodes = found == null ? EngineLoop.Roots : (IEnumerable)found.transform;
            // The result is cleared before each level, so a segment with no match is detected
            // below.
            found = null;
            foreach (object node in nodes)
            {
                GameObject go = node is Transform t ? t.gameObject : (GameObject)node;
                // Count only drops on a name match. For "Row#2", the first Row brings it to 1 and
                // the second to 0, which selects that second one.
                if (go.name == name && --count == 0)
                {
                    found = go;
                    break;
                }
            }
            if (found == null)
                throw new ArgumentException("no object " + path);
        }
        return found;
    }

    // A click on a UI object (under a UIRoot) is NGUI's press and click; on a world object it is a
    // mouse press that the raycast reports on that object.
    public void Click(string path)
    {
        GameObject go = Find(path);
        if (!go.activeInHierarchy)
            throw new ArgumentException(path + " is not active");
        if (EngineLoop.IsUi(go))
        {
            // NGUI's ray passes a disabled collider by.
            if (go.GetComponent<Collider>() is Collider collider && collider && !collider.enabled)
            {
                // The click does nothing, yet a frame still runs as after any other click.
                Frames(1);
                return;
            }
            // Press down, press up, then click, in that order; objects without a handler are
            // passed silently.
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            Frames(1);
            return;
        }
        // The fake raycast reports this collider while the button goes down at screen centre.
        Physics.pointed = go.GetComponent<Collider>();
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.PressMouseButton(0);
        Frames(1);
        // The release comes after the frame, so only the frame of the next command sees it.
        // Clearing the pointed collider keeps later frames from hitting it.
        Input.HoldMouseButton(0, false);
        Physics.pointed = null;
    }

    // A drag with a mouse button (0 left, 1 right, 2 middle) over no object: pressed at the middle of
    // the screen, moved by (dx, dy) pixels in the next frame, then let go.
    public void Drag(int button, float dx, float dy)
    {
        // The press frame and the move frame are separate, so the game sees a motion of (dx, dy)
        // while the button is held. For example, "drag 1 10 -5" moves the right button 10 px right
        // and 5 px down.
        Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.mousePosition = start;
        Input.PressMouseButton(button);
        Frames(1);
        Input.mousePosition = start + new Vector3(dx, dy, 0f);
        Frames(1);
        Input.HoldMouseButton(button, false);
    }

    /// <summary>
    /// The first matching component wins, in the order popup, slider, toggle, renderer. The bool
    /// test treats a destroyed component as absent.
    /// </summary>
    static void Pick(GameObject go, string value)
    {
        if (go.GetComponent<UIPopupList>() is UIPopupList popup && popup)
            popup.value = value;
        else if (go.GetComponent<UISlider>() is UISlider slider && slider)
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (go.GetComponent<UIToggle>() is UIToggle toggle && toggle)
            toggle.value = bool.Parse(value);
        else if (go.GetComponent<Renderer>() is Renderer renderer && renderer)
            renderer.material.mainTexture = Resources.Load<Texture>(value);
        else
            throw new ArgumentException(go.name + " has no popup list, slider, toggle or renderer");
    }

    // The screen: each active object, indented under its parent, with what its widgets show.
    public string Show(string path)
    {
        StringBuilder builder = new StringBuilder();
        // A path that names an inactive object prints nothing.
        if (path != null)
            Show(Find(path).transform, 0, builder);
        else
        {
            foreach (GameObject root in EngineLoop.Roots)
                Show(root.transform, 0, builder);
        }
        return builder.ToString();
    }

    static void Show(Transform node, int depth, StringBuilder builder)
    {
        // An inactive object is skipped together with all of its children.
        if (!node.gameObject.activeInHierarchy)
            return;
        builder.Append(new string(' ', depth * 2)).Append(node.gameObject.name);
        // Each component adds at most one tag, so an object with a label and a disabled collider
        // prints both.
        foreach (Component component in node.gameObject.GetComponents<Component>())
        {
            switch (component)
            {
                case UILabel label when label.enabled:
                    // Newlines are escaped, so each object stays on one line.
                    builder.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
                    break;
                case UISprite sprite when sprite.enabled && sprite.spriteName.Length > 0:
                    builder.Append(" [").Append(sprite.spriteName).Append(']');
                    break;
                case UITexture texture when texture.enabled && texture.mainTexture != null:
                    builder.Append(" [texture ").Append(texture.mainTexture.name).Append(']');
                    break;
                // This case comes after UITexture and does not check whether the renderer is
                // enabled.
                case Renderer renderer when renderer.material.mainTexture != null:
                    builder.Append(" [texture ").Append(renderer.material.mainTexture.name).Append(']');
                    break;
                case UIInput input:
                    builder.Append(" input=\"").Append(input.value).Append('"');
                    break;
                case UIPopupList popup:
                    // Prints the value and the item count, as popup="Easy" of 3.
                    builder.Append(" popup=\"").Append(popup.value).Append("\" of ").Append(popup.items.Count);
                    break;
                case UISlider slider:
                    // The "0.##" format keeps up to two decimals: 1 prints "1" and 0.333 prints
                    // "0.33".
                    builder.Append(" slider=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                    break;
                case UIToggle toggle:
                    builder.Append(" toggle=").Append(toggle.value ? "on" : "off");
                    break;
                // A disabled collider is shown because Click on such a UI object does nothing.
                case Collider collider when !collider.enabled:
                    builder.Append(" (disabled)");
                    break;
            }
            // A widget or panel on its way in or out shows how far.
            float alpha = component is UIWidget widget && widget.enabled ? widget.alpha : component is UIPanel panel ? panel.alpha : 1f;
            if (alpha < 1f)
                builder.Append(" alpha=").Append(alpha.ToString("0.##", CultureInfo.InvariantCulture));
        }
        builder.Append('\n');
        foreach (Transform child in node)
            Show(child, depth + 1, builder);
    }
}
