/*
 * Checks whether the player has cleared a given stage, then either completes the action or fails
 * the quest. The stage comes from the Index attribute, converted from a stage name. StartAction
 * completes at once only on a replay; otherwise the verdict comes on the first UpdateFrame.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////
///
/// class : CheckCompleteStageAction
///
/// 설명 : 스테이지 완료 여부를 확인하고 완료 및 실패시키는 클래스.
///
///////////////////////////////////////////////////////////////////////
public class CheckCompleteStageAction : QuestAction
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_stageIndex;

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public CheckCompleteStageAction() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // Without an Index attribute the stage stays 0, and UpdateFrame then checks stage 0.
        int index = 0;

        foreach (XmlAttribute attr in node.Attributes)
        {
            switch (attr.Name)
            {
                case "Index":
                    index = Util.ChangeFromStageNameToStageIndex(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid Parse ParseCheckStageComplete Error! {0}", attr.Name));
                    break;
            }
        }
        SetStageIndex(index);
    }

    // 갱신
    public override void UpdateFrame()
    {
        // The decision comes on the first frame this runs. There is no waiting state, so a stage
        // not yet cleared fails the quest at once rather than being checked again later.
        if (UserInfo.Instance.stageData.IsCompleteStage(m_stageIndex))
        {
            CompleteAction();
        }
        else
        {
            m_parent.SetQuestFail();
        }
    }

    // 액션 시작 할 때 처리해야 할 것들
    public override void StartAction()
    {
        if (QuestManager.Instance.replayQuest)
        {
            CompleteAction();
        }
    }

    // 스테이지 인덱스 설정
    public void SetStageIndex(int stageIndex)
    {
        m_stageIndex = stageIndex;
    }

    // 퀘스트 처리가 멈춰야 하는지 반환
    public override bool IsStopProcessByQuest()
    {
        // Returns false, so the caller that asks does not halt quest processing for this action.
        return false;
    }
}
