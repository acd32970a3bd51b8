/*
 * Grants set amounts of gold, soul and crystal when the quest action starts, then waits for the
 * player to dismiss a notice box. ParseAction reads the three amounts. StartAction builds the
 * notice text, shows the box and applies the changes to the inventory at once. The action
 * completes only when the OK button message arrives, and on a replay nothing is shown or granted.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : AssetsAction
/// 
/// 설 명 : 재화(강화석, 골드, 영혼) 변화 시킬 때 사용하는 액션 클래스
///         MessageBoxOK 를 통하여 재화를 획득 했음을 알려줍니다.
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class AssetsAction : QuestAction
{

    //////////////////////////////////////////////////////////////
    /// Field
    ///
    int m_gold;
    /// <summary>
    /// These amounts are set only by AddAssets. A zero amount is left out of the notice text.
    /// </summary>
    int m_soul;
    int m_crystal;


    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public AssetsAction() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // An absent attribute leaves its amount at 0. int.Parse throws on text that is not a
        // number.
        int gold = 0;
        int soul = 0;
        int crystal = 0;

        foreach (XmlAttribute attr in node.Attributes)
        {
            switch (attr.Name)
            {
                case "Gold":
                    gold = int.Parse(attr.Value);
                    break;
                case "Soul":
                    soul = int.Parse(attr.Value);
                    break;
                case "Crystal":
                    crystal = int.Parse(attr.Value);
                    break;
                default:
                    Debug.Log(string.Format("Invalid Parse Assets Error! {0}", attr.Name));
                    break;
            }
        }
        AddAssets(gold, soul, crystal);
    }
    public override void StartAction()
    {
        // A replay grants nothing again, so it goes straight on.
        if (QuestManager.Instance.replayQuest)
        {
            CompleteAction();
            return;
        }

        GameObject confirmObj = ResourceManager.Instance.ClonePrefab("MessageBoxOK", Vector3.zero);
        string instMsg = string.Empty;
        // Each non-zero amount adds a segment. For example, gold 100, soul 0 and crystal 5 give
        // "Gold 100 Crystal 5" followed by the fixed suffix. When gold is 0 the text starts with a
        // space.
        if (m_gold != 0)
        {
            instMsg += string.Format("Gold {0}", m_gold);
        }

        if (m_soul != 0)
        {
            instMsg += string.Format(" Soul {0}", m_soul);
        }

        if (m_crystal != 0)
        {
            instMsg += string.Format(" Crystal {0}", m_crystal);
        }
        instMsg += " 획득 하셨습니다.";

        confirmObj.GetComponent<MessageBoxOK>().SetExplain(instMsg);

        // The inventory changes as soon as the box appears, not when OK is pressed. All three
        // calls run, even for zero amounts.
        UserInfo.Instance.invenData.ChangeGold(m_gold);
        UserInfo.Instance.invenData.ChangeSoul(m_soul);
        UserInfo.Instance.invenData.ChangeCrystal(m_crystal);
    }

    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        // Only the OK click finishes the action, so the quest waits on this action until that
        // message arrives.
        if (msg != ActionEventMessage.ClickMessageOKButton)
            return;

        CompleteAction();
    }

    // 상세 설명 문자열
    public override string GetDetailExplain()
    {
        return string.Format("재화를 획득 하였습니다.");
    }

    // 재화 추가
    public void AddAssets(int gold, int soul, int crystal)
    {
        // This overwrites the amounts rather than adding to them, so a second call replaces the
        // earlier values.
        m_gold = gold;
        m_soul = soul;
        m_crystal = crystal;
    }
}
