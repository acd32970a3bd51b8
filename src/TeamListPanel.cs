using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of teammates on the team screen: one entry a teammate, the practice teammate last.
/// </summary>
public class TeamListPanel : GuiPanel
{
    public UIGrid m_teamListGrid;

    public void OpenPanel()
    {
        ShowPanel();
        Refresh();
    }

    public void LockPanel()
    {
    }

    public void Refresh()
    {
        TeammateSort();
    }

    // 팀원 목록을 다시 만든다.
    public void TeammateSort()
    {
        Util.RemoveGridChild(m_teamListGrid);

        List<int> unitList = UserInfo.Instance.teamData.LoadUnitList();
        if (UserInfo.Instance.teamData.m_nabyData != null)
            unitList.Add(UserInfo.Instance.teamData.m_nabyData.unitIndex);

        for (int i = 0; i < unitList.Count; ++i)
        {
            GameObject obj = ResourceManager.Instance.ClonePrefab("TeamList");
            TeamList teamList = obj.GetComponent<TeamList>();
            teamList.SetUnit(unitList[i]);
            obj.name = teamList.unitScript._unitIndexName;
            Util.AddGridChild(obj, m_teamListGrid);
        }
    }

    public void AddNaby()
    {
        TeammateSort();
    }

    public void RemoveNaby()
    {
        TeammateSort();
    }
}
