/*
 * Makes the player press one specific UI button. StartAction spawns a highlight effect on that
 * button and blocks clicks on everything else. A matching ClickButton message sets a flag, and on
 * the next UpdateFrame the block is lifted, the effect is released and the action completes. Under
 * an auto test, the button is clicked from code right after setup.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : ButtonAction
/// 
/// 설 명 : 버튼을 누르게 하는 액션. 현재 배틀씬 밖에서만 동작 합니다.
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class ButtonAction : QuestAction
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    bool m_complete = false;
    /// <summary>
    /// A matching click sets this flag and UpdateFrame reads it, so the cleanup runs in the frame
    /// loop rather than inside the message handler.
    /// </summary>
    bool m_end = false;

    ClickButtonEffect m_effect;
    
    string m_clickIndex;                                // 클릭해야 할 버튼의 인덱스
    /// <summary>
    /// -1 means any array index matches. ParseAction leaves this value when there is no ArrayIndex
    /// attribute.
    /// </summary>
    int m_arrayIndex = -1;                           // 클릭해야 할 버튼의 배열 인덱스

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public ButtonAction() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attr in node.Attributes)
        {
            switch (attr.Name)
            {
                case "ButtonIndex":
                    m_clickIndex = attr.Value;
                    break;
                case "ArrayIndex":
                    m_arrayIndex = int.Parse(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid Parse Button Error! {0} Name={1}", attr.Name, questBase.questName));
                    break;
            }
        }
    }

    // 갱신
    public override void UpdateFrame()
    {
        if (false == m_end)
            return;

        // Clicks stay blocked for everything except the target button until this line runs.
        UIControllManager.Instance.BlockClick(false, string.Empty);
        m_effect.Release();
        CompleteAction();
    }

    // 액션 시작
    public override void StartAction()
    {
        // Both flags are reset so that a restarted action cannot finish from an earlier click.
        m_complete = false;
        m_end = false;

        GameObject obj = ResourceManager.Instance.ClonePrefab("ClickButtonEffect");
        m_effect = obj.GetComponent<ClickButtonEffect>();
        m_effect.SetButton(m_clickIndex, m_arrayIndex);

        UIControllManager.Instance.BlockClick(true, m_clickIndex);

        if (AutoTestManager.Instance)
        {
            UIControllManager.Instance.GetCustomButton(m_clickIndex, m_arrayIndex).ClickButtonMsg(m_clickIndex);
        }
    }

    // 액션 완료 메시지
    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (ActionEventMessage.ClickButton != msg)
            return;

        if (m_complete)
            return;

        // paramList carries the button name and then the array index. An element of the wrong type
        // throws an InvalidCastException.
        string clickButton = (string)paramList[0];
        int arrayIndex = (int)paramList[1];
        if (m_clickIndex != clickButton)
            return;
        
        // With m_arrayIndex 2, a click at index 3 is ignored. With -1, any index passes once the
        // name matches.
        if (m_arrayIndex != -1 && arrayIndex != m_arrayIndex)
            return;

        m_end = true;
    }

    // 상세 설명 문자열
    public override string GetDetailExplain()
    {
        return string.Format("Button {0}을 누르기를 기다리고 있습니다.", m_clickIndex);
    }
}
