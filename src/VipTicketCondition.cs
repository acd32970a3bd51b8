using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : VipTicketCondition
/// 
/// 설명 : VIP 열차권을 사용 했는지 여부
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class VipTicketCondition : ActiveCondition
{

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public VipTicketCondition() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///
    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        
    }

    // 초기화
    public override void Init()
    {
        // Takes no XML settings; the state is read entirely from playerData on each check and can
        // go false again.
        m_satisfyCondition = CheckCondition();
    }

    // 액션 완료 메시지
    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        // UseItem is the only message that refreshes the cached flag.
        if (ActionEventMessage.UseItem != msg)
            return;

        m_satisfyCondition = CheckCondition();
    }

    // 해당 조건 달성 여부 확인
    public override bool CheckSatisfyConditionYet()
    {
        return CheckCondition();
    }


    //////////////////////////////////////////////////////////////
    /// Private Method
    ///
    // 아이템 사용 여부 확인
    private bool CheckCondition()
    {
        return UserInfo.Instance.playerData.IsApplyVip();
    }
}
