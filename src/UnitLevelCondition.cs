/*
 * A condition that is satisfied once a unit reaches a target level. The unit is either a named
 * unit or, when the unit index is 0, any unit in the loaded team list. The target comes from the
 * UnitIndex and Level attributes. The check runs on Init and on each UnitLevelUp message; after
 * the first success the flag stays true and messages are ignored.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : UnitLevelCondition
/// 
/// 설명 : 캐릭터 레벨 조건
///         루비아 레벨 조건입니다. UnitIndex 가 0 이면 팀 원 중 충족되면 전부 충족되는 조건입니다.
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class UnitLevelCondition : ActiveCondition
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    private int m_unitIndex;
    private int m_level;          // 목표 레벨


    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public UnitLevelCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        int level = 0;
        // Without a UnitIndex attribute the index stays 0, which selects the check over all team
        // members.
        int unitIndex = 0;

        foreach (XmlAttribute attr in conditionNode.Attributes)
        {
            switch (attr.Name)
            {
                case "UnitIndex":
                    unitIndex = Util.ChangeFromUnitNameToUnitIndex(attr.Value);
                    break;
                case "Level":
                    level = int.Parse(attr.Value);
                    break;
                    default:
                    Debug.Log(string.Format("Invalid ActioveCondition!! {0}", attr.Name));
                    break;
            }
        }
        SetTargetLevel(unitIndex, level);
    }

    // 초기화
    public override void Init()
    {
        CheckUnitLevel();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (m_satisfyCondition)
            return;

        if (ActionEventMessage.UnitLevelUp != msg)
            return;

        CheckUnitLevel();
    }

    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 유닛 레벨을 체크한다.
    void CheckUnitLevel()
    {
        if (0 == m_unitIndex)
        {
            // One member at or above the target level is enough. The loop keeps running after a
            // match without changing the result.
            List<int> unitList = UserInfo.Instance.teamData.LoadUnitList();
            for (int i = 0; i < unitList.Count; ++i)
            {
                UnitSaveData data = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(unitList[i]);
                // For example, a target of 5 with members at levels 3 and 6 is satisfied by the
                // second member.
                if (data.level >= m_level)
                {
                    m_satisfyCondition = true;
                }
            }
        }
        else
        {
            UnitSaveData data = UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_unitIndex);
            // If the lookup returns null, the condition stays unsatisfied.
            if (null != data && data.level >= m_level)
            {
                m_satisfyCondition = true;
            }
        }
    }

    // 캐릭터 레벨 설정
    public void SetTargetLevel(int unitIndex, int level)
    {
        m_unitIndex = unitIndex;
        m_level = level;
    }
}
