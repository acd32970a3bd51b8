/*
 * Quest step that sets FFMonoBehaviourManager.lockBackFunction to the parsed Lock flag when it
 * starts and completes immediately.
 */
using UnityEngine;
using System.Xml;

public class LockBackFunctionAction : QuestAction
{
    /// <summary>
    /// False unless a Lock attribute sets it; bool.Parse throws on text other than true or false.
    /// </summary>
    private bool m_lockBackFunction;

    public LockBackFunctionAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Lock":
                    m_lockBackFunction = bool.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse AddEndCondition Error! {0}", attribute.Name));
                    break;
            }
        }
    }

    public override void Release()
    {
    }

    public override void UpdateFrame()
    {
    }

	public override void StartAction()
	{
		FFMonoBehaviourManager.Instance.lockBackFunction	= m_lockBackFunction;
		CompleteAction();
	}
}
