/*
 * Lists skills as buttons so that one can be chosen as the current skill's connection skill.
 * OpenPanel copies the scene's skill data into a sorted dictionary keyed by name, builds one
 * button per entry, then filters the buttons through ChangeSkillType. Clicking a button passes its
 * object name, which is the skill's IndexName, to STSkillInfo.SelectConnectionSkill and then
 * closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConnectionSkillPanel : GuiPanel
{
	public UIPanel			m_dragPanel;
	public UIGrid			m_buttolList;
	public UIPopupList		m_skillTypeList;

	/// <summary>
	/// The key is the display name, so buttons appear in name order, and of two skills that share a
	/// name only the first one met is kept.
	/// </summary>
	public SortedDictionary<string, SkillScript> m_skillList = new SortedDictionary<string, SkillScript>();

	// Use this for initialization
	public void Start()
	{
		// ++ steps through each underlying value from None up to but not including Max, so None
		// comes first and serves as the entry that shows every skill.
		for ( SkillType i = SkillType.None; i < SkillType.Max; ++ i )
		{
			m_skillTypeList.items.Add( string.Format("{0}", i) );
		}
	}

	public void OpenPanel()
	{
		ShowPanel();

		foreach( KeyValuePair<string, SkillScript> item in SkillToolScene.Instance.GetSkilldataList() )
		{
			SkillScript skill = item.Value;
			if (m_skillList.ContainsKey( skill._skillName ))
			{
				Debug.Log( string.Format("Skill Duplicate!! Index={0}, Name={1}", skill._skillIndexName, skill._skillName) );
				continue;
			}

			m_skillList.Add( skill._skillName,skill );
		}
		
		foreach( KeyValuePair<string, SkillScript> item in m_skillList )
		{
			SkillScript skill = item.Value;

			GameObject obj = ResourceManager.Instance.ClonePrefab("CustomButton");
			// The object name carries the IndexName, which both the click handler and the type
			// filter read back to find the skill.
			obj.name = skill._skillIndexName;

			CustomButton buttonComponent = obj.GetComponent<CustomButton>();
			buttonComponent.m_text.SetText( skill._skillName );

			Util.AddGridChild( obj, m_buttolList );

			UIEventListener listener = UIEventListener.Get( obj );
			listener.onClick += SkillLoadButtonClick;
		}

		m_skillTypeList.value = SkillType.ConnectionSkill.ToString();
		ChangeSkillType();

		m_buttolList.repositionNow = true;
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
		// Clearing here lets the next OpenPanel rebuild without meeting the previous entries as
		// duplicates.
		m_skillList.Clear();
		Util.RemoveGridChild( m_buttolList );
	}

	void SkillLoadButtonClick(GameObject clickObject)
	{
		SkillToolScene.Instance.m_skillInfo.SelectConnectionSkill( clickObject.name );
		ClosePanel();
	}

	public void ChangeSkillType()
	{
		if (m_skillTypeList.value == string.Empty)
		{
			return;
		}

		Util.ResetDragPanelPosition( m_dragPanel );

		SkillType skillType = (SkillType)Enum.Parse( typeof(SkillType), m_skillTypeList.value );

		// 처음에 모두 활성화시킴. ㅡㅡ;
		for (int i = 0; i < m_buttolList.transform.childCount; ++i )
		{
			// Showing every button first lets a new filter bring back buttons that an earlier
			// filter hid; with None, nothing is hidden after this.
			m_buttolList.transform.GetChild(i).gameObject.SetActive( true );
		}

		// 모두가 아닐경우
		if (skillType != SkillType.None )
		{
			for (int i = 0; i < m_buttolList.transform.childCount; ++i )
			{
				GameObject obj = m_buttolList.transform.GetChild(i).gameObject;

				SkillScript skillScript = SkillToolScene.Instance.GetSkillData( obj.name );
				// A button with no matching skill data is logged and stays visible.
				if (skillScript == null)
				{
					Debug.Log( string.Format("LoadButtonname is Invalid ={0}", obj.name) );
					continue;
				}

				if ( skillScript._skillType != skillType )
				{
					obj.SetActive( false );
				}
			}
		}

		m_buttolList.repositionNow = true;
	}

	void Exit()
	{
		ClosePanel();
	}
}
