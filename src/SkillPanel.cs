using UnityEngine;

/// <summary>
/// The skill screen of a teammate: its skills by slot, and its select slots (as many as its grade
/// allows), empty ones too. A picked slot's skill is strengthened (TeamData.StrengthenSkill, up to
/// the skills' max level) or, in a select slot, removed (TeamData.RemoveSkill); an empty select
/// slot learns a skill in the learn panel. Exit hands back to the team screen.
/// </summary>
public class SkillPanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public UIGrid m_skillGrid;
    public CustomButton m_strengthenButton;
    public CustomButton m_removeButton;
    public CustomButton m_learnButton;

    DelegateSkillExit m_exit;
    int m_unitIndex;
    SkillSlotIndex m_selectSlot;

    public void OpenPanel(DelegateSkillExit exit, int unitIndex)
    {
        ShowPanel();

        m_exit = exit;
        m_unitIndex = unitIndex;
        m_selectSlot = SkillSlotIndex.SlotNum;
        Refresh();
    }

    public void Refresh()
    {
        m_nameLabel.SetText(ScriptManager.Instance.GetUnitScript(m_unitIndex)._unitName);

        Util.RemoveGridChild(m_skillGrid);
        UnitSaveData saveData = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
        for (SkillSlotIndex slot = SkillSlotIndex.Start; saveData != null && slot < SkillSlotIndex.SlotNum; ++slot)
        {
            SkillSaveData skill = saveData.skillListInfo[(int)slot];
            if (skill == null && !IsOpenSelectSlot(saveData, slot))
                continue;

            string text = skill == null ? ScriptManager.Instance.GetText("EmptySlot") : string.Format("{0} Lv.{1}", ScriptManager.Instance.GetSkillScript(skill._skillIndex)._skillName, skill._level);
            CustomButton button = Util.AddGridButton(m_skillGrid, slot.ToString(), text, gameObject, "SelectSlot");
            if (slot == m_selectSlot)
                button.m_background.spriteName = "Select";
        }
        m_skillGrid.repositionNow = true;

        SkillSaveData selectSkill = m_selectSlot == SkillSlotIndex.SlotNum ? null : saveData.skillListInfo[(int)m_selectSlot];
        m_strengthenButton.SetEnable(selectSkill != null && selectSkill._level < SkillScript.maxLevel);
        m_removeButton.SetEnable(selectSkill != null && m_selectSlot >= SkillSlotIndex.Select1);
        m_learnButton.SetEnable(selectSkill == null && m_selectSlot != SkillSlotIndex.SlotNum);
    }

    // 등급이 허락하는 선택 슬롯: Select1 부터 _selectSkillnum 개.
    static bool IsOpenSelectSlot(UnitSaveData saveData, SkillSlotIndex slot)
    {
        return slot >= SkillSlotIndex.Select1 && slot < SkillSlotIndex.Select1 + saveData.selectSkillNum;
    }

    // 버튼 이름이 슬롯 이름이다.
    public void SelectSlot(GameObject button)
    {
        m_selectSlot = (SkillSlotIndex)System.Enum.Parse(typeof(SkillSlotIndex), button.name);
        Refresh();
    }

    public void StrengthenSkill()
    {
        UserInfo.Instance.teamData.StrengthenSkill(m_unitIndex, m_selectSlot);
        Refresh();
    }

    public void RemoveSkill()
    {
        UserInfo.Instance.teamData.RemoveSkill(m_unitIndex, m_selectSlot);
        Refresh();
    }

    public void LearnSkill()
    {
        TownScene.Instance.m_skillLearnPanel.OpenPanel(m_unitIndex, m_selectSlot);
    }

    public void Exit()
    {
        m_exit();
    }
}
