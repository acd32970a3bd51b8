/// <summary>
/// A short message from the text table over the screen, until its button closes it.
/// </summary>
public class PopupInfo : GuiPanel
{
    static PopupInfo instance;
    public static PopupInfo Instance
    {
        get { return instance; }
    }

    public CustomLabel m_label;

    public override void Awake()
    {
        base.Awake();

        instance = this;
        // 부를 때까지 숨어 있는다.
        gameObject.SetActive(false);
    }

    public void SetTextIndex(string textIndex)
    {
        ShowPanel();
        m_label.SetTextIndex(textIndex);
    }

    public void SetTextIndexArgument(string textIndex, params object[] args)
    {
        ShowPanel();
        m_label.SetTextIndexArgument(textIndex, args);
    }
}
