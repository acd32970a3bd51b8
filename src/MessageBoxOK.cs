using UnityEngine;

/// <summary>
/// A message with an OK button; OK tells the game and closes the box.
/// </summary>
public class MessageBoxOK : MonoBehaviour
{
    public UILabel m_explain;

    public void SetExplain(string explain)
    {
        m_explain.text = explain;
    }

    public void ClickOK()
    {
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.ClickMessageOKButton);
        Destroy(gameObject);
    }
}
