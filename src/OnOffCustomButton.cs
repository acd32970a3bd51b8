/*
 * Toggle button: each click flips m_isSelect and shows or hides the select sprite before the
 * normal click dispatch. With m_clickOff false, a click can only turn it on.
 */
using UnityEngine;

public class OnOffCustomButton : SelectCustomButton {
	
	private bool m_isSelect = false;

	public bool m_clickOff = true;

	public override void ClickButtonMsg(string index)
	{
		m_isSelect = m_isSelect == true ? false : true;

		if(m_clickOff == false)
			m_isSelect = true;

		m_select.gameObject.SetActive(m_isSelect);

		base.ClickButtonMsg(index);
	}

	public bool onOff
	{
		get
		{
			return m_isSelect;
		}
		set
		{
			m_isSelect = value;
			m_select.gameObject.SetActive(value);
		}
	}

}
