/// <summary>
/// The rebirth screen of a teammate; the team screen opens and closes it.
/// </summary>
public class RebirthPanel : GuiPanel
{
    public void OpenPanel(DelegateRebirthExit exit, int unitIndex, int grade)
    {
        ShowPanel();
    }
}
