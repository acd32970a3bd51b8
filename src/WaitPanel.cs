/// <summary>
/// Covers the login menu while its cloud request is out. The menu blocks clicks when it sends the
/// request, so closing this panel is what lets them through again.
/// </summary>
public class WaitPanel : GuiPanel
{
    static WaitPanel instance;
    public static WaitPanel Instance
    {
        get { return instance; }
    }

    public override void Awake()
    {
        base.Awake();

        instance = this;
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        UIControllManager.Instance.BlockClick(false);
    }
}
