/// <summary>
/// The strengthen screen of a teammate: a level up (TeamData.LevelUp) for the soul that the level
/// table asks of a unit at its level, up to the unit's max level. Its exit is the team screen's
/// StrengthenExit.
/// </summary>
public class StrengthenPanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public CustomLabel m_levelLabel;
    public CustomLabel m_costLabel;
    public CustomButton m_strengthenButton;

    int m_unitIndex;

    public void OpenPanel(int unitIndex)
    {
        ShowPanel();

        m_unitIndex = unitIndex;
        Refresh();
    }

    void Refresh()
    {
        UnitSaveData saveData = UserInfo.Instance.teamData.LoadUnitData(m_unitIndex);
        m_nameLabel.SetText(ScriptManager.Instance.GetUnitScript(m_unitIndex)._unitName);
        if (saveData == null)
        {
            m_levelLabel.SetText(string.Empty);
            m_costLabel.SetText(string.Empty);
            m_strengthenButton.SetEnable(false);
            return;
        }

        int soul = GetSoulCost(saveData.level);
        m_levelLabel.SetText(string.Format("{0} (Max : {1})", saveData.level, Util.GetMaxLevel(saveData)));
        m_costLabel.SetText(string.Format("{0} {1}", ScriptManager.Instance.GetItemScriptByIndexName("Soul")._itemName, soul));
        m_strengthenButton.SetEnable(saveData.level < Util.GetMaxLevel(saveData) && UserInfo.Instance.invenData.IsHaveItem(Util.ChangeFromItemNameToItemIndex("Soul"), soul));
    }

    int GetSoulCost(int level)
    {
        return ScriptManager.Instance.GetLevelExpTable(level)._unitExp;
    }

    public void Strengthen()
    {
        UnitSaveData saveData = UserInfo.Instance.teamData.LoadUnitData(m_unitIndex);
        UserInfo.Instance.invenData.ChangeSoul(-GetSoulCost(saveData.level));
        UserInfo.Instance.teamData.LevelUp(m_unitIndex);
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.UnitLevelUp, m_unitIndex);
        Refresh();
    }
}
