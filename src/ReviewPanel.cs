/// <summary>
/// Asks the player for a review of the game; its OK closes it and sends ReviewEnd.
/// </summary>
public class ReviewPanel : GuiPanel
{
	public void OpenPanel()
	{
		ShowPanel();
	}

	public void EndReview()
	{
		ClosePanel();
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.ReviewEnd);
	}
}
