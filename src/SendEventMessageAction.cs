/// <summary>
/// Broadcasts one event message, named by the Index attribute, and completes in the same call, so
/// it never waits for input.
/// </summary>
public class SendEventMessageAction : QuestAction
{

	public override void ParseAction( System.Xml.XmlNode node, QuestParent questBase, string phaseName )
	{
		ActionEventMessage message = ActionEventMessage.None;
		foreach( System.Xml.XmlAttribute attr in node.Attributes )
		{
			switch( attr.Name )
			{
			case "Index":
				// An unknown name makes Enum.Parse throw; without the attribute, the message stays
				// None.
				message = (ActionEventMessage)System.Enum.Parse(typeof(ActionEventMessage), attr.Value);
				break;
			default:
				UnityEngine.Debug.Log( string.Format("Invalid Parse EventMessage Error! {0}", attr.Name) );
				break;
			}
		}
	
		AddEventMessage(message);
	}

	public override void StartAction()
	{
		FFMonoBehaviourManager.Instance.SendEventActionMessage( m_message);
		CompleteAction();
	}

	public override string GetDetailExplain()
	{
		return string.Format("{0} Event를 발생 시킵니다.", m_message);
	}

	public void AddEventMessage(ActionEventMessage message)
	{
		m_message = message;
	}

	/// <summary>
	/// Never blocks processing, since the action finishes as soon as it starts.
	/// </summary>
	public override bool IsStopProcessByQuest()
	{
		return false;
	}
	
	private ActionEventMessage m_message;
}
