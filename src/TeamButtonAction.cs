/*
 * Guides the player to press one unit's button in the team list. StartAction finds that unit's
 * entry in the team list grid, places a click effect on its button and turns on BlockClick for
 * that button. The first UpdateFrame after the matching ClickButton message turns the block off,
 * releases the effect and completes the action.
 */
using UnityEngine;

public class TeamButtonAction : QuestAction {	
	public override void ParseAction( System.Xml.XmlNode node, QuestParent questBase, string phaseName )
	{
		int unitIndex = 0;
		foreach( System.Xml.XmlAttribute attr in node.Attributes )
		{
			switch( attr.Name )
			{
			case "UnitIndex":
				unitIndex = Util.ChangeFromUnitNameToUnitIndex(attr.Value);
				break;
			default:
				UnityEngine.Debug.Log( string.Format("Invalid Parse Button Error! {0}", attr.Name) );
				break;
			}
		}

		m_unitIndex = unitIndex;
	}

	/// <summary>
	/// Completion waits for the next frame instead of happening inside the message handler.
	/// </summary>
	public override void UpdateFrame()
	{
		if(m_end == false)
			return;
		
		UIControllManager.Instance.BlockClick(false, string.Empty);
		m_effect.Release();
		CompleteAction();
	}

	public override void StartAction()
	{
		m_complete = false;
	
		m_end = false;
		m_buttonIndex = null;
		for( int i = 0; i < TownScene.Instance.m_teamManager.m_teamListPanel.m_teamListGrid.transform.childCount; ++i  )
		{
			TeamList list = TownScene.Instance.m_teamManager.m_teamListPanel.m_teamListGrid.transform.GetChild( i ).GetComponent<TeamList>();
			if( list.unitScript._unitIndex != m_unitIndex ) continue;
				m_buttonIndex = list.m_button.m_buttonIndex;
				m_arrayIndex = list.m_button.m_sameButtonArrayIndex;
			break;		
		}
		
		// When no entry matches the unit, the action completes at once with no effect.
		if(m_buttonIndex == null)
		{
			CompleteAction();
			return ;
		}


		GameObject effect = ResourceManager.Instance.ClonePrefab("ClickButtonEffect");
		m_effect = effect.GetComponent<ClickButtonEffect>();
		m_effect.SetButton(m_buttonIndex, m_arrayIndex);
		UIControllManager.Instance.BlockClick(true, m_buttonIndex);


		// Under automated testing, the button is clicked in code straight away.
		if(AutoTestManager.Instance)
		{
			var btn = UIControllManager.Instance.GetCustomButton(m_buttonIndex, m_arrayIndex);

			btn.ClickButtonMsg( m_buttonIndex);
		}
	}


	public override void OccurEventActionMessage(ActionEventMessage msg, params object [] paramList)
	{
		if( msg != ActionEventMessage.ClickButton ) return ;
		if( m_complete ) return;
		string buttonIndex = ((string)paramList[0]);
		int arrayIndex = (int)paramList[1];

		if( buttonIndex != m_buttonIndex ) return ;
		// A stored array index of zero accepts a click from any button with this id; otherwise the
		// two indices must match.
		if( m_arrayIndex != 0 && arrayIndex != m_arrayIndex ) return ;
		
		m_end = true;

	}

	public override string GetDetailExplain()
	{
		return string.Format("Button {0}을 누르기를 기다리고 있습니다.", m_unitIndex);
	}

	private bool m_complete;
	private	bool m_end;
	private ClickButtonEffect m_effect;
	private int m_unitIndex;
	private string m_buttonIndex;
	private int m_arrayIndex;
}
