/// <summary>
/// The strengthen screen of a teammate; the team screen opens and closes it.
/// </summary>
public class StrengthenPanel : GuiPanel
{
    public void OpenPanel(int unitIndex)
    {
        ShowPanel();
    }
}
