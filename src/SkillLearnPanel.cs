using UnityEngine;

/// <summary>
/// The screen where a teammate learns a skill into an empty select slot: one entry a skill book
/// in the inventory whose skill can be learned and is not known by the unit yet. Learning
/// (TeamData.LearnSkill) uses up the book and redraws the skill screen. Leaving the practice
/// teammate closes it.
/// </summary>
public class SkillLearnPanel : GuiPanel
{
    public UIGrid m_bookGrid;

    int m_unitIndex;
    SkillSlotIndex m_slot;

    public void OpenPanel(int unitIndex, SkillSlotIndex slot)
    {
        ShowPanel();

        m_unitIndex = unitIndex;
        m_slot = slot;

        Util.RemoveGridChild(m_bookGrid);
        foreach (int itemIndex in UserInfo.Instance.invenData.LoadInvenList())
        {
            ItemScript item = ScriptManager.Instance.GetItemScript(itemIndex);
            if (item._itemType != ItemType.SkillBook || !ScriptManager.Instance.GetSkillScript(item._skillIndex)._enableLearn)
                continue;
            if (UserInfo.Instance.teamData.IsEnableLearnSkill(unitIndex, item._skillIndex))
                Util.AddGridButton(m_bookGrid, item._itemIndexName, ScriptManager.Instance.GetSkillScript(item._skillIndex)._skillName, gameObject, "LearnSkill");
        }
        m_bookGrid.repositionNow = true;
    }

    // 버튼 이름이 스킬북의 아이템 이름이다.
    public void LearnSkill(GameObject button)
    {
        ItemScript item = ScriptManager.Instance.GetItemScriptByIndexName(button.name);
        // 저장되지 않는 연습 동료는 배우지 못하고, 책도 그대로 남는다.
        if (UserInfo.Instance.teamData.LearnSkill(m_unitIndex, m_slot, item._skillIndex) != null)
            UserInfo.Instance.invenData.UseItem(item._itemIndex, 1);

        ClosePanel();
        TownScene.Instance.m_skillPanel.Refresh();
    }
}
