using UnityEngine;
using System;

/// <summary>
/// Fields of the buff that, on a message, lengthens the good or the bad buffs by some turns.
/// </summary>
public class STAddBuffByMessageBuffPanel : STBuffBasePanel
{
	public UIPopupList		m_eventMessageList;
	public UIInput			m_addBuffKeepTurnInput;
	public UIToggle			m_addBuffGoodToggle;

	// Use this for initialization
	void Start () 
	{
		SetComboboxItem( m_eventMessageList, typeof(ActionEventMessage) );
	}

	public override void SetData(ref BuffData currData)
	{
		currData._message = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_eventMessageList.value);
		currData._addBuffKeepTurn = (int)ParseInput( m_addBuffKeepTurnInput, currData._addBuffKeepTurn );
		currData._addBuffGood = m_addBuffGoodToggle.value;
	}

	public override void ShowData(ref BuffData currData)
	{
		m_eventMessageList.value = string.Format( "{0}", currData._message );
		m_addBuffKeepTurnInput.value = string.Format( "{0}", currData._addBuffKeepTurn );
		m_addBuffGoodToggle.value = currData._addBuffGood;
	}
}
