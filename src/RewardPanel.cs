/// <summary>
/// Shows the clear reward of a finished quest.
/// </summary>
public class RewardPanel : GuiPanel
{
    public void OpenPanel(int questIndex, string questName, RewardAssets reward)
    {
        ShowPanel();
    }
}
