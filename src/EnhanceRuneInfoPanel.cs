/// <summary>
/// Shows one rune's icon, with no click handler, and its status grid when opened; a click closes
/// the panel.
/// </summary>
public class EnhanceRuneInfoPanel : GuiPanel
{
    public EnhanceRuneIcon m_gainItem;
    public EnhanceRuneStatusGrid m_enhanceInfoGrid;

    public void OpenPanel(EnhanceRuneSaveData saveData)
    {
        ShowPanel();

        SetInfo(saveData);
    }

    public void SetInfo(EnhanceRuneSaveData runeData)
    {
        m_gainItem.SetIcon(runeData, null);
        m_enhanceInfoGrid.SetEnhanceStatus(runeData);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public void OnClick()
    {
        ClosePanel();
    }
}
