/*
 * Quest step that adds a unit to the team if it is not already a member and opens the town join
 * panel for it. It completes once the panel reports its hide effect finished, and then broadcasts
 * JoinActionEnd.
 */
using UnityEngine;
using System.Xml;

public class JoinAction : QuestAction
{
    private int m_index;

    public JoinAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int teamMateIndex = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "UnitIndex":
                    teamMateIndex = Util.ChangeFromUnitNameToUnitIndex(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Join Error! {0}", attribute.Name));
                    break;
            }
        }

        AddJoin(teamMateIndex);
    }

    public override void Release()
    {
    }

    public override void UpdateFrame()
    {
		// Polled every frame; CompleteAction runs before the JoinActionEnd message is sent.
		if(TownScene.Instance.m_joinPanel.IsCompleteHideEffect())
		{
			CompleteAction();
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.JoinActionEnd);
		}
    }

    public override void StartAction()
    {
        // Checking membership first keeps a unit that has already joined from being added a second
        // time.
        if (UserInfo.Instance.teamData.GetTeamMateByUnitIndex(m_index) == null)
        {
            UserInfo.Instance.teamData.AddTeamMate(m_index, false);
        }

		TownScene.Instance.m_joinPanel.OpenPanel(m_index);

		// With an AutoTestManager present, OpenPanel is called a second time for the same unit.
		if (AutoTestManager.Instance != null)
		{
			TownScene.Instance.m_joinPanel.OpenPanel(m_index);
		}
	}

    public override string GetDetailExplain()
    {
        // Looks up the unit's name from ScriptManager on each call.
        UnitScript unitScript = ScriptManager.Instance.GetUnitScript(m_index);
		return string.Format("{0}를 팀에 영입 합니다.", unitScript._unitName);
    }

    public void AddJoin(int index)
    {
        m_index = index;
    }
}
