/*
 * A condition that is satisfied while the player owns no enhance runes. CheckAssets is true only
 * when the total rune count is zero or below, and the result is refreshed on Init and on each
 * GainItem message.
 */
using UnityEngine;

public class LackEnhanceRuneItemCondition : ActiveCondition
{

    public LackEnhanceRuneItemCondition()
    {
    }


    // 초기화
    public override void Init()
    {
        m_satisfyCondition = CheckAssets();
    }

    // 액션 완료 메시지
    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (ActionEventMessage.GainItem != msg)
            return;

        m_satisfyCondition = CheckAssets();
    }

    // 해당 조건 달성 여부 확인
    public override bool CheckSatisfyConditionYet()
    {
        return CheckAssets();
    }

    // 재화 가진 여부 확인
    bool CheckAssets()
    {
        if (UserInfo.Instance.enhanceRuneData.GetTotalNum() > 0)
            return false;

        return true;
    }
}
