/*
 * Quest step that asks QuestManager to load a chosen quest. On its first frame after StartAction
 * it calls LoadNextQuest once and completes. On a replayed quest it completes at once without
 * loading.
 */
using UnityEngine;
using System.Xml;

public class LoadNextQuestAction : QuestAction
{
    private int m_questIndex;
	/// <summary>
	/// Guards UpdateFrame so LoadNextQuest runs only once per start.
	/// </summary>
	private bool m_loadComplete;

    public LoadNextQuestAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int questIndex  = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {   
			    case "QuestIndex":
                    // The quest index stays 0 when QuestIndex is absent.
                    questIndex  = Util.ChangeFromQuestNameToQuestIndex(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse ChangePhase Error! {0}", attribute.Name));
                    break;
            }
        }

        SetQuestIndex(questIndex);
    }

    public override void UpdateFrame()
    {
		if(m_loadComplete) return;

		m_loadComplete	= true;

        QuestManager.Instance.LoadNextQuest(m_questIndex);
        CompleteAction();
    }

	public override void StartAction()
	{
		if(QuestManager.Instance.replayQuest)
		{
			CompleteAction();
			return;
		}

		m_loadComplete	= false;
	}

    public void SetQuestIndex(int index)
    {
        m_questIndex    = index;
    }
}
