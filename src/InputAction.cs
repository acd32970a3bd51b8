/*
 * Quest step that opens the town input panel with a title and an input-box kind taken from XML.
 * When a CompleteInputPanel message arrives, it closes the panel and completes. On a replayed
 * quest it completes at once without opening the panel.
 */
using UnityEngine;
using System.Xml;

public class InputAction : QuestAction
{
    private InputBoxInfo	m_inputInfo;

    public InputAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // The title is fetched through ScriptManager.GetText with the attribute value as the key,
        // and stays empty when Text is absent.
        string text = string.Empty;
        InputBoxIndex index = InputBoxIndex.None;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Text":
                    text	= ScriptManager.Instance.GetText(attribute.Value, false);
                    break;

                case "Index":
                    index	= (InputBoxIndex)(System.Enum.Parse(typeof(InputBoxIndex), attribute.Value));
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Input Error! {0}", attribute.Name));
                    break;
            }
        }

        AddInuput(index, text);
    }

	public override void StartAction()
	{
		// Replay skips the panel entirely, so OccurEventActionMessage has nothing to wait for in
		// that case.
		if(QuestManager.Instance.replayQuest)
		{
			CompleteAction();
			return;
		}

		TownScene.Instance.m_inputPanel.SetInputBoxInfo(m_inputInfo);
		TownScene.Instance.m_inputPanel.OpenPanel();
	}

	public void AddInuput(InputBoxIndex index, string text)
	{
		// A new InputBoxInfo is built and reset on each call, so only the last values passed are
		// kept.
		m_inputInfo	= new InputBoxInfo();
		m_inputInfo.Reset();
		m_inputInfo._inputIndex	= index;
		m_inputInfo._title		= text;
	}

	public override string GetDetailExplain()
	{
		return string.Format("대화가 끝나기를 기다리고 있습니다.");
	}

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (msg != ActionEventMessage.CompleteInputPanel)
        {
            return;
        }

        TownScene.Instance.m_inputPanel.ClosePanel();
		CompleteAction();
    }
}
