/*
 * Edits the fields of a buff whose type uses this panel: a stat index and value, a target stat
 * index and value, and an event message. STBuffInfo activates this panel in ChangeType and then
 * calls ShowData, SetData and Reset through STBuffBasePanel.
 */
using UnityEngine;
using System;

public class STAddTargetStatByMessageBuffPanel : STBuffBasePanel
{
	public UIPopupList		m_statList;
	public UIInput			m_valueInput;

	public UIPopupList		m_targetStatList;
	public UIInput			m_targetValueInput;

	public UIPopupList		m_eventMessageList;

	// Use this for initialization
	void Start () 
	{
		// SetComboboxItem
		m_statList.items.Clear();
		// Each popup lists enum names from None up to but not including Max, the same text that
		// ShowData writes and Enum.Parse reads.
		for (StatusIndex i = StatusIndex.None; i < StatusIndex.Max; ++i)
		{
			m_statList.items.Add( string.Format("{0}", i ) );
		}

		m_targetStatList.items.Clear();
		for (StatusIndex i = StatusIndex.None; i < StatusIndex.Max; ++i)
		{
			m_targetStatList.items.Add( string.Format("{0}", i ) );
		}

		m_eventMessageList.items.Clear();
		for (ActionEventMessage i = ActionEventMessage.None; i < ActionEventMessage.Max; ++i)
		{
			m_eventMessageList.items.Add (string.Format("{0}", i));
		}
	}

	public override void SetData(ref BuffData currData)
	{
		// Enum.Parse throws unless the popup holds one of the listed names.
		currData._statIndex = (StatusIndex)Enum.Parse(typeof(StatusIndex), m_statList.value);

		// An empty value input leaves the stored number; text that is not a number makes
		// float.Parse throw.
		if (m_valueInput.value != null && m_valueInput.value != string.Empty)
		{
			currData._value = float.Parse(m_valueInput.value);
		}

		currData._targetStatIndex = (StatusIndex)Enum.Parse(typeof(StatusIndex), m_targetStatList.value);

		if (m_targetValueInput.value != null && m_targetValueInput.value != string.Empty)
		{
			currData._targetValue = float.Parse(m_targetValueInput.value);
		}

		currData._message = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_eventMessageList.value);
	}

	public override void ShowData(ref BuffData currData)
	{
		m_statList.value = string.Format( "{0}", currData._statIndex );
		m_valueInput.value = string.Format("{0}", currData._value);

		m_targetStatList.value = string.Format( "{0}", currData._targetStatIndex );
		m_targetValueInput.value = string.Format ("{0}", currData._targetValue);

		m_eventMessageList.value = string.Format ("{0}", currData._message);
	}
	public override void Reset()
	{
		// Reset clears only the form to None and 0; the BuffData keeps its values until SetData
		// next runs.
		m_statList.value = string.Format( "None" );
		m_valueInput.value = string.Format ("{0}", 0);

		m_targetStatList.value = string.Format( "None" );
		m_targetValueInput.value = string.Format ("{0}", 0);

		m_eventMessageList.value = string.Format ("None");
	}
}
