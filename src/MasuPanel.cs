/// <summary>
/// Tells the player that a Masu dungeon has opened.
/// </summary>
public class MasuPanel : GuiPanel
{
    public void OpenPanel()
    {
        ShowPanel();
    }
}
