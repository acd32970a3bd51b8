/*
 * Moves the owning quest to a named phase when the action starts. ParseAction reads the target
 * name from the PhaseName attribute, and StartAction passes it to the parent quest's ChangePhase.
 * The action never calls CompleteAction itself and leaves what follows to the phase change.
 */
using UnityEngine;
using System.Xml;
using System.Xml.XPath;

///////////////////////////////////////////////////////////////////////////////////////
// 
// class :ChangePhaseAction.cs
// 
// 설명 : 퀘스트 페이즈를 넘기는 액션입니다. 완료 지점에 추가해 줍니다.
// 
///////////////////////////////////////////////////////////////////////////////////////
public class ChangePhaseAction : QuestAction
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    string m_changePhaseName;       // 넘어갈 페이즈 이름

    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public ChangePhaseAction() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // This stays empty when there is no PhaseName attribute, and StartAction then passes the
        // empty name on.
        string changePhaseName = string.Empty;

        foreach (XmlAttribute attr in node.Attributes)
        {
            switch (attr.Name)
            {
                case "PhaseName":
                    changePhaseName = attr.Value;
                    break;
                default:
                    Debug.Log(string.Format("Invalid Parse ChangePhase Error! {0}", attr.Name));
                    break;
            }
        }
        SetPhase(changePhaseName);
    }

    // 액션 시작
    public override void StartAction()
    {
        m_parent.ChangePhase(m_changePhaseName);
    }

    // 페이즈 이름 설정
    public void SetPhase(string phaseName)
    {
        m_changePhaseName = phaseName;
    }
}
