/*
 * Quest step that adds affinity points to one unit. ParseAction reads the unit and the amount from
 * XML into fields. StartAction opens an OK message box naming the unit and the amount, and applies
 * the increase to team data. The step completes when a ClickMessageOKButton message arrives.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// Step that raises a unit's affinity, shows by how much in an OK message box and completes only
/// once that box's OK button is clicked.
/// </summary>
public class ConnectionPointAction : QuestAction
{
    /// <summary>
    /// Unit index is resolved from the name in the UnitIndex attribute and stays 0 if that
    /// attribute is absent.
    /// </summary>
    private int m_unitIndex;
    private int m_connectionPoint;

    public ConnectionPointAction()
    {
    }

    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        int unitIndex = 0;
        int connectionPoint = 0;

        foreach (XmlAttribute attribute in node.Attributes)
        {
            switch (attribute.Name)
            {
                case "UnitIndex":
                    unitIndex = Util.ChangeFromUnitNameToUnitIndex(attribute.Value);
                    break;

                case "Point":
                    // int.Parse throws on a non-numeric Point value, which aborts the parse.
                    connectionPoint = int.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Parse Connection Error! {0}", attribute.Name));
                    break;
            }
        }

		// Fields are set only after every attribute has been read, so attribute order does not
		// matter; unknown attributes are logged and ignored.
		AddConnectionPoint(unitIndex, connectionPoint);
    }

	public override void StartAction()
	{
		UnitScript unitScript = ScriptManager.Instance.GetUnitScript(m_unitIndex);
		GameObject messageObjectOK = ResourceManager.Instance.ClonePrefab("MessageBoxOK", Vector3.zero);
		MessageBoxOK messagePanel = messageObjectOK.GetComponent<MessageBoxOK>();
		messagePanel.SetExplain(string.Format("{0}의 호감도가 {1}상승 하였습니다.", unitScript._unitName, m_connectionPoint));		
		// The points are added as soon as the box opens, before any click; the click only ends the
		// step.
		UserInfo.Instance.teamData.AddConnectionPoint(m_unitIndex, m_connectionPoint);
	}

	public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
	{
		if(msg != ActionEventMessage.ClickMessageOKButton)
			return;

		CompleteAction();
	}

    public override string GetDetailExplain()
    {
		return string.Format("호감도가 상승합니다.");
    }

    public void AddConnectionPoint(int index, int point)
    {
        m_unitIndex = index;
        m_connectionPoint = point;
    }
}
