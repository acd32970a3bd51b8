/// <summary>
/// The rune screen of a teammate; the team screen opens and closes it.
/// </summary>
public class EnhancePanel : GuiPanel
{
    public void OpenPanel(DelegateEnhanceExit exit, int unitIndex)
    {
        ShowPanel();
    }
}
