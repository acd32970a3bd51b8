using UnityEngine;
using System;

/// <summary>
/// Fields of the buffs that give hit or mana points on a message when the target's stat, or the
/// number of targets, is above or below a mark.
/// </summary>
public class STAddHpTargetStatByMessageBuffPanel : STBuffBasePanel
{
	public UIInput			m_valueInput;

	public UIPopupList		m_targetStatList;
	public UIInput			m_targetValueInput;
	public UIToggle			m_targetValueUpToggle;
	public UIInput			m_targetNumInput;
	public UIToggle			m_targetNumUpToggle;

	public UIPopupList		m_eventMessageList;

	// Use this for initialization
	void Start () 
	{
		SetComboboxItem( m_targetStatList, typeof(StatusIndex) );
		SetComboboxItem( m_eventMessageList, typeof(ActionEventMessage) );
	}

	public override void SetData(ref BuffData currData)
	{
		currData._value = ParseInput( m_valueInput, currData._value );
		currData._targetStatIndex = (StatusIndex)Enum.Parse(typeof(StatusIndex), m_targetStatList.value);
		currData._targetValue = ParseInput( m_targetValueInput, currData._targetValue );
		currData._targetValueUp = m_targetValueUpToggle.value;
		currData._targetNum = (int)ParseInput( m_targetNumInput, currData._targetNum );
		currData._targetNumUp = m_targetNumUpToggle.value;
		currData._message = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_eventMessageList.value);
	}

	public override void ShowData(ref BuffData currData)
	{
		m_valueInput.value = string.Format( "{0}", currData._value );
		m_targetStatList.value = string.Format( "{0}", currData._targetStatIndex );
		m_targetValueInput.value = string.Format( "{0}", currData._targetValue );
		m_targetValueUpToggle.value = currData._targetValueUp;
		m_targetNumInput.value = string.Format( "{0}", currData._targetNum );
		m_targetNumUpToggle.value = currData._targetNumUp;
		m_eventMessageList.value = string.Format( "{0}", currData._message );
	}
}
