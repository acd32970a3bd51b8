using System.Text;

/// <summary>
/// The combination screen of a unit: the recipe of GameData/Combination named after the unit (gold
/// and materials, with what the player has). A unit that can be combined and is not on the team yet
/// joins it for the recipe. Its exit is the team screen's CombinationExit.
/// </summary>
public class CombinationPanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public CustomLabel m_costLabel;
    public CustomButton m_combinationButton;

    int m_unitIndex;

    public void OpenPanel(int unitIndex)
    {
        ShowPanel();

        m_unitIndex = unitIndex;
        Refresh();
    }

    void Refresh()
    {
        UnitScript unitScript = ScriptManager.Instance.GetUnitScript(m_unitIndex);
        CombinationScript script = GetScript(unitScript);
        m_nameLabel.SetText(unitScript._unitName);
        m_costLabel.SetText(string.Empty);
        if (script == null)
        {
            m_combinationButton.SetEnable(false);
            return;
        }

        InvenData invenData = UserInfo.Instance.invenData;
        int goldIndex = Util.ChangeFromItemNameToItemIndex("Gold");
        bool enable = UserInfo.Instance.teamData.LoadUnitData(m_unitIndex) == null && invenData.IsHaveItem(goldIndex, script._gold);
        StringBuilder cost = new StringBuilder(CostLine(goldIndex, script._gold));
        foreach (MaterialData material in script._materialList)
        {
            enable &= invenData.IsHaveItem(material._itemIndex, material._num);
            cost.Append("\n").Append(CostLine(material._itemIndex, material._num));
        }
        m_costLabel.SetText(cost.ToString());
        m_combinationButton.SetEnable(enable);
    }

    static CombinationScript GetScript(UnitScript unitScript)
    {
        return unitScript._combination ? ScriptManager.Instance.GetCombinationScript(unitScript._unitIndexName) : null;
    }

    // "이름 필요 / 가진 수"
    static string CostLine(int itemIndex, int num)
    {
        return string.Format("{0} {1} / {2}", ScriptManager.Instance.GetItemScript(itemIndex)._itemName, num, UserInfo.Instance.invenData.GetItemNum(itemIndex));
    }

    public void Combination()
    {
        CombinationScript script = GetScript(ScriptManager.Instance.GetUnitScript(m_unitIndex));
        UserInfo.Instance.invenData.ChangeGold(-script._gold);
        foreach (MaterialData material in script._materialList)
            UserInfo.Instance.invenData.UseItem(material._itemIndex, material._num);

        UserInfo.Instance.teamData.AddTeamMate(m_unitIndex);
        UserInfo.Instance.playerData.numCombination += 1;
        Refresh();
    }
}
