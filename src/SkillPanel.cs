/// <summary>
/// The skill screen of a teammate; the team screen opens and closes it.
/// </summary>
public class SkillPanel : GuiPanel
{
    public void OpenPanel(DelegateSkillExit exit, int unitIndex)
    {
        ShowPanel();
    }
}
