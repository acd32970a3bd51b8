// Stand-in for the NGUI asset (no registry serves it): the widgets, events and tweens the scripts and
// views use, holding their values and firing their event lists; nothing is drawn. The host clicks an
// object by sending it NGUI's OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (target)
            EngineLoop.Invoke(target, methodName);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
            del.Execute();
    }

    // Sets a widget's value and fires its onChange when the value changes.
    public static void Change<T>(ref T field, T value, List<EventDelegate> onChange)
    {
        if (Equals(field, value))
            return;
        field = value;
        Execute(onChange);
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = string.Empty;

    public void MakePixelPerfect()
    {
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;

    // The roots that are enabled, in the order they were enabled.
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha { get; set; } = 1f;
}

// The camera of the UI, which reports itself as the one handling the events.
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Update()
    {
        currentCamera = GetComponent<Camera>();
    }
}

public class UIGrid : MonoBehaviour
{
    public bool repositionNow { get; set; }

    public Transform GetChild(int index)
    {
        return transform.GetChild(index);
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled)
            EventDelegate.Execute(onClick);
    }
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
            onPress(gameObject, isPressed);
    }
}

// A widget whose value the player sets (the host's "pick" and "type"); setting it fires onChange.
public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    string m_value = string.Empty;

    public string value
    {
        get { return m_value; }
        set { EventDelegate.Change(ref m_value, value ?? string.Empty, onChange); }
    }

    // The player pressed enter.
    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string m_value = string.Empty;

    public string value
    {
        get { return m_value; }
        set { EventDelegate.Change(ref m_value, value, onChange); }
    }
}

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float m_value;

    public float value
    {
        get { return m_value; }
        set { EventDelegate.Change(ref m_value, Mathf.Clamp01(value), onChange); }
    }
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool m_value;

    public bool value
    {
        get { return m_value; }
        set { EventDelegate.Change(ref m_value, value, onChange); }
    }
}

// Plays from 'from' to 'to' over 'duration' seconds while enabled, on the widget or panel of its
// object, then fires onFinished and stops.
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float m_factor;

    void OnEnable()
    {
        m_factor = 0f;
        Apply();
    }

    void Update()
    {
        m_factor = duration > 0f ? Mathf.Clamp01(m_factor + Time.deltaTime / duration) : 1f;
        Apply();
        if (m_factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    void Apply()
    {
        float value = from + (to - from) * m_factor;
        UIWidget widget = GetComponent<UIWidget>();
        if (widget)
            widget.alpha = value;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel)
            panel.alpha = value;
    }
}
