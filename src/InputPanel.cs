/// <summary>
/// The name input of the town; the info panel opens it and closes it when the input is complete.
/// </summary>
public class InputPanel : GuiPanel
{
    public void OpenPanel()
    {
        ShowPanel();
    }
}
