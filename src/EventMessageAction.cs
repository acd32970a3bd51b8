/*
 * Quest step that waits for one event message, read from the Index attribute, and completes when
 * that message arrives. Its IsStopProcessByQuest override returns false rather than the base true.
 */
using UnityEngine;
using System.Xml;

public class EventMessageAction : QuestAction
{
    private ActionEventMessage m_message;

    public EventMessageAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // Stays None when Index is absent, so the step then waits for the None message.
        ActionEventMessage message = ActionEventMessage.None;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Index":
                    message = (ActionEventMessage)(System.Enum.Parse(typeof(ActionEventMessage), attribute.Value));
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse EventMessage Error! {0}", attribute.Name));
                    break;
            }
        }

        AddEventMessage(message);
    }

    public override void Release()
    {
    }

    /// <summary>
    /// This empty override means the base class's one-second tick never runs for this step.
    /// </summary>
    public override void UpdateFrame()
    {
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        // Only the message value is compared; any extra parameters are ignored.
        if (msg != m_message)
        {
            return;
        }

        CompleteAction();
    }

    public override string GetDetailExplain()
    {
        return string.Format("{0} Event 발생을 기다리고 있습니다.", m_message);
    }

    public void AddEventMessage(ActionEventMessage message)
    {
        m_message = message;
    }

    public override bool IsStopProcessByQuest()
    {
        return false;
    }
}
