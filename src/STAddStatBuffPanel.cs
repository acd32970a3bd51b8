using UnityEngine;
using System;

/// <summary>
/// Fields of the buffs that add to one stat: the stat and the amount.
/// </summary>
public class STAddStatBuffPanel : STBuffBasePanel
{
	public UIPopupList		m_statList;
	public UIInput			m_valueInput;

	// Use this for initialization
	void Start () 
	{
		SetComboboxItem( m_statList, typeof(StatusIndex) );
	}

	public override void SetData(ref BuffData currData)
	{
		currData._statIndex = (StatusIndex)Enum.Parse(typeof(StatusIndex), m_statList.value);
		currData._value = ParseInput( m_valueInput, currData._value );
	}

	public override void ShowData(ref BuffData currData)
	{
		m_statList.value = string.Format( "{0}", currData._statIndex );
		m_valueInput.value = string.Format( "{0}", currData._value );
	}
}
