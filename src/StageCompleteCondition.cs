/*
 * A condition that is satisfied once stage data reports the target stage complete. The stage comes
 * from a stage name converted through Util. The check runs on Init, so a stage cleared earlier
 * counts at once, and again on each CompleteStage message. Once true, the condition stays true and
 * later messages are ignored.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : StageCompleteCondition
/// 
/// 설명 : 스테이지 완료 확인
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class StageCompleteCondition : ActiveCondition
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_stageIndex;

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public StageCompleteCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        // Without a StageIndex attribute, the target stays stage 0.
        int index = 0;

        foreach (XmlAttribute attr in conditionNode.Attributes)
        {
            switch (attr.Name)
            {
                case "StageIndex":
                    index = Util.ChangeFromStageNameToStageIndex(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid ActioveCondition!! {0}", attr.Name));
                    break;
            }
        }
        SetTargetStage(index);
    }

    // 초기화
    public override void Init()
    {
        CheckCompleteStage();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (m_satisfyCondition)
            return;

        // Other messages are ignored, so a completion reported any other way is seen only at the
        // next Init.
        if (ActionEventMessage.CompleteStage != msg)
            return;

        CheckCompleteStage();
    }

    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 스테이지 클리어 여부를 확인 한다.
    void CheckCompleteStage()
    {
        // This only ever sets the flag to true, never to false.
        if (false == UserInfo.Instance.stageData.IsCompleteStage(m_stageIndex))
            return;

        m_satisfyCondition = true;
    }

    // 대상 스테이지 설정
    public void SetTargetStage(int stageIndex)
    {
        m_stageIndex = stageIndex;
    }
}
