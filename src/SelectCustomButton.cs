/*
 * Button with an extra select sprite. RefreshProperty also makes that sprite pixel-perfect once on
 * request, and ShowSelect stores the flag and shows or hides the sprite.
 */
using UnityEngine;

public class SelectCustomButton : CustomButton {
	
	public UISprite 	m_select;
	public string       m_selectName;
	public bool 		m_perfectPixelSelect;
	
	public override void RefreshProperty()
	{
		base.RefreshProperty();
		
		if(m_perfectPixelSelect)
		{
			m_perfectPixelSelect = false;
			m_select.MakePixelPerfect();
		}
	}

	public virtual void ShowSelect(bool _select)
	{
		select = _select;
		m_select.gameObject.SetActive(select);
	}
	
	public bool select
	{
		get;
		set;
	}

}
