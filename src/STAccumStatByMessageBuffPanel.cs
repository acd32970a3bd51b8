using UnityEngine;
using System;

/// <summary>
/// Fields of the buffs that pile up on one stat: the stat, its start value, what each message (or
/// turn) adds and the most it reaches.
/// </summary>
public class STAccumStatByMessageBuffPanel : STBuffBasePanel
{
	public UIPopupList		m_statList;
	public UIInput			m_valueInput;
	public UIInput			m_addValueInput;
	public UIInput			m_maxValueInput;

	public UIPopupList		m_eventMessageList;

	// Use this for initialization
	void Start () 
	{
		SetComboboxItem( m_statList, typeof(StatusIndex) );
		SetComboboxItem( m_eventMessageList, typeof(ActionEventMessage) );
	}

	public override void SetData(ref BuffData currData)
	{
		currData._statIndex = (StatusIndex)Enum.Parse(typeof(StatusIndex), m_statList.value);
		currData._value = ParseInput( m_valueInput, currData._value );
		currData._addValue = ParseInput( m_addValueInput, currData._addValue );
		currData._maxValue = ParseInput( m_maxValueInput, currData._maxValue );
		currData._message = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_eventMessageList.value);
	}

	public override void ShowData(ref BuffData currData)
	{
		m_statList.value = string.Format( "{0}", currData._statIndex );
		m_valueInput.value = string.Format( "{0}", currData._value );
		m_addValueInput.value = string.Format( "{0}", currData._addValue );
		m_maxValueInput.value = string.Format( "{0}", currData._maxValue );
		m_eventMessageList.value = string.Format( "{0}", currData._message );
	}
}
