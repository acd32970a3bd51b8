/// <summary>
/// The list of teammates on the team screen. Its entries come with the team screen's view; until
/// then the calls below have no entry to lock, sort or redraw.
/// </summary>
public class TeamListPanel : GuiPanel
{
    public void OpenPanel()
    {
        ShowPanel();
    }

    public void LockPanel()
    {
    }

    public void Refresh()
    {
        TeammateSort();
    }

    public void TeammateSort()
    {
    }

    public void AddNaby()
    {
        TeammateSort();
    }

    public void RemoveNaby()
    {
        TeammateSort();
    }
}
