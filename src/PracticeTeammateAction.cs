/*
 * Quest step that adds a practice teammate at a given level or removes one, depending on the Add
 * flag, and completes on the first frame after StartAction.
 */
using UnityEngine;
using System.Xml;

public class PracticeTeammateAction : QuestAction
{
    /// <summary>
    /// False when Add is absent, so by default the step removes the practice teammate.
    /// </summary>
    private bool m_add;
    /// <summary>
    /// Level for an added teammate, 1 unless Level overrides it; not used when removing.
    /// </summary>
    private int m_level = 1;
    private bool m_complete;

    public PracticeTeammateAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "Level":
                    m_level = int.Parse(attribute.Value);
                    break;

                case "Add":
                    m_add = bool.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse AddPracticeTeammateAction Error! {0}", attribute.Name));
                    break;
            }
        }
    }

    public override void UpdateFrame()
    {
        if(m_complete) return;

        m_complete  = true;
        CompleteAction();
    }

	public override void StartAction()
	{
		if(m_add)
			UserInfo.Instance.teamData.AddPracticeTeamMate(m_level);
		else
			UserInfo.Instance.teamData.RemovePracticeTeamMate();

        // Completion is deferred to UpdateFrame, which completes once per start.
        m_complete  = false;
	}
}
