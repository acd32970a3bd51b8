using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rune screen of a teammate: its rune slots (as many as its grade's enhance count) and the
/// rune inventory. A rune of the inventory goes into the first empty slot (TeamData.Equip) and
/// leaves the inventory; a filled slot gives its rune back to the inventory (TeamData.UnEquip).
/// Exit hands back to the team screen.
/// </summary>
public class EnhancePanel : GuiPanel
{
    public CustomLabel m_nameLabel;
    public CustomButton[] m_slotButton;
    public UIGrid m_runeGrid;

    DelegateEnhanceExit m_exit;
    int m_unitIndex;

    public void OpenPanel(DelegateEnhanceExit exit, int unitIndex)
    {
        ShowPanel();

        m_exit = exit;
        m_unitIndex = unitIndex;
        Refresh();
    }

    void Refresh()
    {
        m_nameLabel.SetText(ScriptManager.Instance.GetUnitScript(m_unitIndex)._unitName);

        EnhanceRuneSaveData[] equipData = UserInfo.Instance.teamData.LoadEquipData(m_unitIndex)._equipData;
        int slotNum = GetSlotNum();
        for (int i = 0; i < m_slotButton.Length; ++i)
        {
            m_slotButton[i].SetActive(i < slotNum);
            m_slotButton[i].m_text.SetText(equipData[i] == null ? ScriptManager.Instance.GetText("EmptySlot") : RuneText(equipData[i]));
        }

        Util.RemoveGridChild(m_runeGrid);
        foreach (KeyValuePair<int, EnhanceRuneSaveData> pair in UserInfo.Instance.enhanceRuneData.GetEnhanceRuneList())
            Util.AddGridButton(m_runeGrid, pair.Key.ToString(), RuneText(pair.Value), gameObject, "EquipRune");
        m_runeGrid.repositionNow = true;
    }

    // 저장된 유닛만 룬을 낀다. 연습 동료에게는 칸이 없다.
    int GetSlotNum()
    {
        UnitSaveData saveData = UserInfo.Instance.teamData.LoadUnitData(m_unitIndex);
        return saveData == null ? 0 : saveData.enhanceSkillList._enhanceNum;
    }

    // "아이템 이름 주 능력치 +레벨"
    static string RuneText(EnhanceRuneSaveData rune)
    {
        return string.Format("{0} {1} +{2}", ScriptManager.Instance.GetItemScript(rune._itemIndex)._itemName,
            ScriptManager.Instance.GetText(rune._mainStatus[0]._status.ToString()), rune._mainStatus[0]._level);
    }

    // 목록의 룬(버튼 이름이 보관함 번호)을 첫 빈 칸에 낀다. 빈 칸이 없으면 그대로.
    public void EquipRune(GameObject button)
    {
        int arrayIndex = int.Parse(button.name);
        EnhanceRuneSaveData[] equipData = UserInfo.Instance.teamData.LoadEquipData(m_unitIndex)._equipData;
        int slot = System.Array.IndexOf(equipData, null);
        if (slot < 0 || slot >= GetSlotNum())
            return;

        UserInfo.Instance.teamData.Equip(m_unitIndex, slot, UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex));
        UserInfo.Instance.enhanceRuneData.UseItem(arrayIndex);
        Refresh();
    }

    // 누른 칸의 룬을 빼서 보관함으로 돌려보낸다.
    public void UnEquipRune(GameObject button)
    {
        int slot = System.Array.IndexOf(m_slotButton, button.GetComponent<CustomButton>());
        EnhanceRuneSaveData rune = UserInfo.Instance.teamData.LoadEquipData(m_unitIndex)._equipData[slot];
        if (rune == null)
            return;

        UserInfo.Instance.enhanceRuneData.AddEnhanceRune(rune);
        UserInfo.Instance.teamData.UnEquip(m_unitIndex, slot);
        Refresh();
    }

    public void Exit()
    {
        m_exit();
    }
}
