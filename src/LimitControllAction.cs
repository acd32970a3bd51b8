/*
 * Quest step that copies its Limit flag into BattleScene.isControllLimit when it starts and
 * completes immediately.
 */
using UnityEngine;
using System.Xml;

public class LimitControllAction : QuestAction
{
    bool m_limit;

    public LimitControllAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // A missing Limit attribute leaves the flag false, so the step then clears the limit;
        // bool.Parse accepts true or false in any letter case and throws on other text.
        bool limit = false;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Limit":
                    limit = bool.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse AddEndCondition Error! {0}", attribute.Name));
                    break;
            }
        }

        SetLimit(limit);
    }

    public override void Release()
    {
    }

    /// <summary>
    /// This empty override means the base class's one-second tick is skipped.
    /// </summary>
    public override void UpdateFrame()
    {
    }

    public override void StartAction()
    {
		BattleScene.Instance.isControllLimit = m_limit;
		CompleteAction();
    }

    public void SetLimit(bool limit)
    {
        m_limit = limit;
    }
}
