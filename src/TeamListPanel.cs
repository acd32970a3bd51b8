using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of the team screen: one entry a teammate, then the met units that can be made by
/// combination and are not on the team yet, the practice teammate last. An entry picks its unit.
/// </summary>
public class TeamListPanel : GuiPanel
{
    public UIGrid m_teamListGrid;

    public void OpenPanel()
    {
        ShowPanel();
        Refresh();

        // 목록은 열릴 때 첫 유닛을 고른다.
        TeammatePanel.Instance.TeamSelect(m_teamListGrid.transform.childCount == 0 ? 0 : m_teamListGrid.GetChild(0).GetComponent<TeamList>().unitScript._unitIndex);
    }

    // 하위 패널이 열려 있는 동안 다른 팀원을 고를 수 없다. Refresh 가 목록을 새로 만들면 풀린다.
    public void LockPanel()
    {
        foreach (Transform child in m_teamListGrid.transform)
            child.GetComponent<TeamList>().m_button.SetEnable(false);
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
        foreach (int meetUnit in UserInfo.Instance.teamData.LoadMeetUnitList())
        {
            if (ScriptManager.Instance.GetUnitScript(meetUnit)._combination && !unitList.Contains(meetUnit))
                unitList.Add(meetUnit);
        }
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
