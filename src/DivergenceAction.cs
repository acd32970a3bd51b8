/*
 * Quest step that branches the quest. Each Message child maps an event message to a phase name.
 * The first mapped message received after StartAction switches the parent quest to that phase.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class DivergenceAction : QuestAction
{
    /// <summary>
    /// Set once a branch is taken, so later messages, even other mapped ones, cannot change the
    /// phase again; StartAction clears it.
    /// </summary>
    private bool m_divergenceComplete;
    /// <summary>
    /// Keys are ActionEventMessage values and values are phase name strings; the map is filled
    /// during parsing and is not cleared by StartAction.
    /// </summary>
    private Hashtable m_divergenceActionList = new Hashtable();

    public DivergenceAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            switch (childNode.Name)
            {
                case "Message":
                    ActionEventMessage index = ActionEventMessage.None;
                    string phaseMame = string.Empty;

                    foreach (XmlAttribute attribute in childNode.Attributes)
                    {
                        switch (attribute.Name)
                        {
                            case "Index":
                                // Enum.Parse throws on a message name that is not an
                                // ActionEventMessage member.
                                index = (ActionEventMessage)(System.Enum.Parse(typeof(ActionEventMessage), attribute.Value));
                                break;

                            case "PhaseName":
                                phaseMame = attribute.Value;
                                break;

                            default:
                                Debug.Log(string.Format("Invalid Parse Divergence Error! {0}", attribute.Name));
                                break;
                        }
                    }

                    // With no Index attribute the key is ActionEventMessage.None; with no
                    // PhaseName attribute the value is an empty string.
                    SetSelect(index, phaseMame);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Divergence Error! {0}", childNode.Name));
                    break;
            }
        }
    }

	public override void StartAction()
	{
		m_divergenceComplete	= false;
	}

    public override string GetDetailExplain()
    {
		return string.Format("분기를 기다리고 있습니다.");
    }

	public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
	{
		if(!m_divergenceActionList.Contains(msg)) return;
		if(m_divergenceComplete) return;

		m_divergenceComplete	= true;
		m_parent.ChangePhase((string)m_divergenceActionList[msg]);
	}

	public void SetSelect(ActionEventMessage message, string phaseName)
	{
		// Hashtable.Add throws ArgumentException on a duplicate key, so each message may appear
		// only once per divergence.
		m_divergenceActionList.Add(message, phaseName);
	}
}
