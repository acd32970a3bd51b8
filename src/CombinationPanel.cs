/// <summary>
/// The combination screen of a teammate; the team screen opens and closes it.
/// </summary>
public class CombinationPanel : GuiPanel
{
    public void OpenPanel(int unitIndex)
    {
        ShowPanel();
    }
}
