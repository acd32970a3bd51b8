/// <summary>
/// Opens the review panel and completes when a ReviewEnd message arrives, ignoring every other
/// message.
/// </summary>
public class ReviewAction : QuestAction {
	public ReviewAction()
	{
	
	}
	public override void StartAction()
	{
		TownScene.Instance.m_reviewPanel.OpenPanel();
	}

	public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
	{
		if(msg != ActionEventMessage.ReviewEnd)
			return;

		CompleteAction();
	}
}
