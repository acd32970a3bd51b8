using UnityEngine;

/// <summary>
/// The name input of the town: it shows the title it is given, and OK applies the typed value to
/// what the info names (the player name) and sends CompleteInputPanel; whoever opened it closes it.
/// </summary>
public class InputPanel : GuiPanel
{
    public CustomLabel m_title;
    public UIInput m_input;

    InputBoxInfo m_inputInfo = new InputBoxInfo();

    public void SetInputBoxInfo(InputBoxInfo info)
    {
        m_inputInfo = info;
    }

    public void OpenPanel()
    {
        ShowPanel();

        m_title.SetText(m_inputInfo._title);
        if (m_inputInfo._inputIndex == InputBoxIndex.PlayerName)
            m_input.value = UserInfo.Instance.playerData.playerName;
    }

    public void CompleteInput()
    {
        if (m_inputInfo._inputIndex == InputBoxIndex.PlayerName)
            UserInfo.Instance.playerData.playerName = m_input.value;

        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.CompleteInputPanel);
    }
}
