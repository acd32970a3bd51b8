using UnityEngine;

/// <summary>
/// A panel that shows itself on top of the open-panel stack and hides itself when closed.
/// </summary>
public class GuiPanel : FFMonoBehaviour
{
    public void ShowPanel()
    {
        gameObject.SetActive(true);
        FFMonoBehaviourManager.Instance.OpenGuiPanel(this);
    }

    public virtual void ClosePanel()
    {
        FFMonoBehaviourManager.Instance.CloseGuiPanel(this);
        gameObject.SetActive(false);
    }
}
