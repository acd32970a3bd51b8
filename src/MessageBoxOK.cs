using UnityEngine;

/// <summary>
/// A message with an OK button over the scene's UI; OK tells the game and closes the box.
/// </summary>
public class MessageBoxOK : MonoBehaviour
{
    public UILabel m_explain;

    // 만들어지면 씬의 UI 루트 아래에 놓인다.
    public void Awake()
    {
        transform.parent = Util.GetUiRoot().transform;
        transform.localPosition = Vector3.zero;
    }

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
