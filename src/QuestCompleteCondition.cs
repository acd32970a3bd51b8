/*
 * A condition that is satisfied once quest data reports the target quest as removed, which is the
 * completion test this code uses. The target index comes from a quest name converted by Util. The
 * check runs on Init and on each RecieveQuestReward message. After the first true result the
 * condition stays satisfied and ignores further messages.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : QuestCompleteCondition
/// 
/// 설명 : 퀘스트를 완료 했는지 확인 하는 클래스
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class QuestCompleteCondition : ActiveCondition
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_questIndex;          // 목표 퀘스트

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public QuestCompleteCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        // Without a QuestIndex attribute, the target stays 0.
        int questIndex = 0;

        foreach (XmlAttribute attr in conditionNode.Attributes)
        {
            switch (attr.Name)
            {
                case "QuestIndex":
                    questIndex = Util.ChangeFromQuestNameToQuestIndex(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid ActioveCondition!! {0}", attr.Name));
                    break;
            }
        }
        SetTargetQuest(questIndex);
    }

    // 초기화
    public override void Init()
    {
        CheckQuestComplete();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (m_satisfyCondition)
            return;

        // Only receiving a reward triggers a recheck, so a removal by any other path is seen only
        // at the next Init.
        if (ActionEventMessage.RecieveQuestReward != msg)
            return;

        CheckQuestComplete();
    }

    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 종료여부를 확인 한다.
    void CheckQuestComplete()
    {
        // A false result leaves m_satisfyCondition unchanged, so this never clears a satisfied
        // state.
        if (false == UserInfo.Instance.questData.IsRemoveQuest(m_questIndex))
            return;

        m_satisfyCondition = true;
    }

    // 퀘스트 설정
    public void SetTargetQuest(int index)
    {
        m_questIndex = index;
    }
}
