/// <summary>
/// The evolution screen of a teammate; the team screen opens and closes it.
/// </summary>
public class EvolutionPanel : GuiPanel
{
    public void OpenPanel(DelegateEvolutionExit exit, int unitIndex, int grade)
    {
        ShowPanel();
    }
}
