/*
 * Lets the user pick an effect prefab and an attach point, then adds an effect key to the
 * controller panel at the playhead's current value. ShowPanel clears the choice, EffectSelect
 * fills a grid with one button per prefab, and a button click stores the name and empties the
 * grid. Any Select* button stores the attach point and calls SetEffect, which adds the key only
 * when both are set and then closes.
 */
using Random = UnityEngine.Random;
using UnityEngine;


public class SDToolEffectPanel : FFMonoBehaviour
{
	EffectAttachIndex m_attachIndex;
	string m_effectName;
	public UILabel m_selectLabel;
	public UIPanel m_effectListPanel;
	public UIGrid m_effectListGrid;
	
	/// <summary>
	/// Opening clears any earlier choice, so a pick never carries over between uses.
	/// </summary>
	public void ShowPanel(bool show)
	{
		gameObject.SetActive(show);
		if(show == true)
		{
			m_effectName = string.Empty;
			m_attachIndex = EffectAttachIndex.None;
			RefreshLabel();
		}
	}
	
	public void EffectSelect()
	{
		m_effectListPanel.gameObject.SetActive(true);
		// The list is filled anew each time, so one opened twice holds each effect once.
		Util.RemoveGridChild(m_effectListGrid);
		SetEffectButton();
	}
	
	public void SelectAttacker()
	{
		m_attachIndex = EffectAttachIndex.Attacker;
		SetEffect();
	}
	
	public void SelectDefender()
	{
		m_attachIndex = EffectAttachIndex.Defender;
		SetEffect();
	}
	
	public void SelectWeapon()
	{
		m_attachIndex = EffectAttachIndex.Weapon;
		SetEffect();
	}
	
	public void SelectAttackerAttach()
	{
		m_attachIndex = EffectAttachIndex.AttackerAttach;
		SetEffect();
	}
	
	public void SelectDefenderAttach()
	{
		m_attachIndex = EffectAttachIndex.DefenderAttach;
		SetEffect();
	}
	
	public void SelectWeaponAttach()
	{
		m_attachIndex = EffectAttachIndex.WeaponAttach;
		SetEffect();
	}
	
	/// <summary>
	/// Closes the panel either way: choosing an attach point before an effect just closes it with
	/// nothing added. Keys added here always have a zero offset.
	/// </summary>
	public void SetEffect()
	{
		if(m_attachIndex != EffectAttachIndex.None && m_effectName != string.Empty)
		{
			SDToolControllerPanel.Instance.AddEffectDirection(m_attachIndex, m_effectName, Vector3.zero, SDToolControllerPanel.Instance.m_effectSlider.value);
		}

		CencelButton();
	}

	public void CencelButton()
	{
		ShowPanel(false);
	}
	
	/// <summary>
	/// Each prefab from the Fx and BuffFx folders becomes a button named after it, since
	/// EffectButtonClick reads the clicked object's name. Its label is the first child that holds a
	/// UILabel.
	/// </summary>
	void SetEffectButton()
	{
		Object[] objList = Resources.LoadAll("Prefab/BattlePrefab/Fx/");
		for(int i = 0; i<objList.Length; ++i)
		{
			GameObject obj = objList[i] as GameObject;
			GameObject cloneObj = ResourceManager.Instance.ClonePrefab("ToolButton");
			cloneObj.name = obj.name;
			for(int j = 0; j < cloneObj.transform.childCount; ++j)
			{
				Transform t = cloneObj.transform.GetChild(j);
				if(t.GetComponent<UILabel>() != null)
				{
					UILabel label = t.GetComponent<UILabel>();
					label.text = obj.name;
					break;
				}
			}
			Util.AddGridChild(cloneObj, m_effectListGrid);
			
			UIEventListener el = UIEventListener.Get(cloneObj);
			el.onClick += EffectButtonClick;
		}
		
		objList = Resources.LoadAll("Prefab/BattlePrefab/BuffFx/");
		for(int i = 0; i<objList.Length; ++i)
		{
			GameObject obj = objList[i] as GameObject;
			GameObject cloneObj = ResourceManager.Instance.ClonePrefab("ToolButton");
			cloneObj.name = obj.name;
			for(int j = 0; j < cloneObj.transform.childCount; ++j)
			{
				Transform t = cloneObj.transform.GetChild(j);
				if(t.GetComponent<UILabel>() != null)
				{
					UILabel label = t.GetComponent<UILabel>();
					label.text = obj.name;
					break;
				}
			}
			Util.AddGridChild(cloneObj, m_effectListGrid);
			
			UIEventListener el = UIEventListener.Get(cloneObj);
			el.onClick += EffectButtonClick;
		}
		
		// Asks the grid to lay out the new buttons.
		m_effectListGrid.repositionNow = true;
	}
	
	void EffectButtonClick(GameObject clickObject)
	{
		m_effectName = clickObject.name;
		RefreshLabel();
		
		for(int i =0; i < m_effectListGrid.transform.childCount; ++i)
		{
			Destroy(m_effectListGrid.transform.GetChild(i).gameObject);
		}
		// Destroy only takes effect at frame end, so detaching empties the grid's child list at
		// once.
		m_effectListGrid.transform.DetachChildren();
		m_effectListPanel.gameObject.SetActive(false);
	}
	
	void RefreshLabel()
	{
		m_selectLabel.text = string.Format("SelectEffect : {0}", m_effectName);
	}
}
