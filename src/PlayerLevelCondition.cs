/*
 * A condition that is satisfied once the player unit's saved level reaches the level from the
 * Level attribute. The check runs on Init, on every UpdateFrame and on each CompleteStage message.
 * Once true, the condition stays true: every entry point returns early and nothing resets it.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : PlayerLevelCondition
/// 
/// 설명 : 캐릭터의 레벨을 확인하여 조건을 충족하는지 확인하는 클래스
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class PlayerLevelCondition : ActiveCondition
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_level;          // 목표 레벨

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public PlayerLevelCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        // Without a Level attribute the target stays 0, which any saved level meets.
        int level = 0;
        
        foreach (XmlAttribute attr in conditionNode.Attributes)
        {
            switch (attr.Name)
            {
                case "Level":
                    level = int.Parse(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid ActioveCondition!! {0}", attr.Name));
                    break;
            }
        }
        SetTargetLevel(level);
    }

    // 초기화
    public override void Init()
    {
        CheckPlayerLevel();
    }

    // 갱신
    public override void UpdateFrame()
    {
        // The per-frame check also catches level changes that come without a CompleteStage
        // message.
        if (m_satisfyCondition)
            return;

        CheckPlayerLevel();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (m_satisfyCondition)
            return;

        if (ActionEventMessage.CompleteStage != msg)
            return;

        CheckPlayerLevel();
    }

    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 플레이어 레벨을 체크한다.
    void CheckPlayerLevel()
    {
        // The target is reached at equality: with m_level 10, level 10 satisfies the condition and
        // level 9 does not.
        if (UserInfo.Instance.teamData.GetPlayerUnitSaveData().level < m_level)
            return;

        m_satisfyCondition = true;
    }

    // 캐릭터 레벨 설정
    public void SetTargetLevel(int level)
    {
        m_level = level;
    }
}
