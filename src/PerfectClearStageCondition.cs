/*
 * Becomes true once the stage data reports a nonzero perfect-clear value. It checks on Init and on
 * each CompleteStage message until then, and nothing here sets it back to false.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : PerfectClearStageCondition
/// 
/// 설 명 : 퍼펙트 클리어 했는지 여부를 체크하는 클래스
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class PerfectClearStageCondition : ActiveCondition
{
    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public PerfectClearStageCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 초기화
    public override void Init()
    {
        CheckCompleteStage();
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        // Once satisfied, all later messages are ignored.
        if (m_satisfyCondition)
            return;

        if (ActionEventMessage.CompleteStage != msg)
            return;

        CheckCompleteStage();
    }

    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 스테이지 클리어 여부를 확인 한다.
    private void CheckCompleteStage()
    {
        // Any nonzero result counts, whatever stage it names.
        if (0 ==UserInfo.Instance.stageData.GetPerfectClearStage())
            return;

        m_satisfyCondition = true;
    }
}
