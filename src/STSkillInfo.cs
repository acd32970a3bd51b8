/*
 * Shows and edits the current skill one level at a time: m_level is the 1-based level on screen,
 * and level n is stored at _skillLevelData[n-1]. ShowData fills the form, hands that level's data
 * to STSkillLevelInfo and builds one STBuffInfo row per buff. SetData writes the form back, the
 * level fields through STSkillLevelInfo and the buffs row by row. Changing the level and adding or
 * removing a buff all call SetData first, so unsaved edits go into the skill before the rows are
 * rebuilt. The connection skill is picked in ConnectionSkillPanel, which calls back into
 * SelectConnectionSkill.
 */
using UnityEngine;
using System;

public class STSkillInfo : FFMonoBehaviour 
{
	public CustomLabel m_skillIndexLabel;
	public CustomLabel m_skillIndexNameLabel;
	public CustomLabel m_skillNameLabel;

	public UIPopupList m_skillLevelList;
	public UIToggle		m_passiveSkillToggle;
	public UIPopupList m_skillTypeList;
	public UIToggle		m_enableLearnToggle;
	public UIPopupList m_skillTargetTypeList;
	public UIPopupList m_skillActionTypeList;

	public CustomLabel	m_skillDirectionLabel;
	public CustomLabel	m_connectionSkillLabel;

	public UIToggle		m_noDuplicateToggle;
	public UIToggle		m_noPurificationToggle;
	public UIToggle		m_noRegistToggle;
	public UIToggle		m_overlapToggle;
	public UIToggle		m_goodBuffToggle;
	public UIToggle		m_noAdditionalBuffToggle;

	public UIPopupList	m_activeBuffMessageList;
	public UIPopupList	m_targetIndexList;

	public UIGrid		m_buffListGrid;
	public STSkillLevelInfo m_skillLevelInfo;

	/// <summary>
	/// The level shown, from 1 to SkillScript.maxLevel; calls to SetData pass it so that edits
	/// return to the level they were made on.
	/// </summary>
	int					m_level = 1;

	// Use this for initialization
	void Start () 
	{
		m_skillTypeList.items.Clear();
		// The skill type, target type and action type lists start at EssentialSkill, EnemyTarget
		// and NormalAttack, so enum members before those are not offered.
		for (SkillType i = SkillType.EssentialSkill; i < SkillType.Max; ++i )
		{
			m_skillTypeList.items.Add (string.Format("{0}", i));
		}

		m_skillTargetTypeList.items.Clear();
		for (TargetType i = TargetType.EnemyTarget; i < TargetType.Max; ++i)
		{
			m_skillTargetTypeList.items.Add (string.Format("{0}", i));
		}

		m_skillActionTypeList.items.Clear();
		for(SkillActionType i = SkillActionType.NormalAttack; i < SkillActionType.Max; ++i)
		{
			m_skillActionTypeList.items.Add (string.Format("{0}", i));
		}

		m_activeBuffMessageList.items.Clear();
		for (ActionEventMessage i = ActionEventMessage.None; i < ActionEventMessage.Max; ++i)
		{
			m_activeBuffMessageList.items.Add (string.Format("{0}", i));
		}

		m_targetIndexList.items.Clear();	
		for (BuffTargetIndex i = BuffTargetIndex.None; i < BuffTargetIndex.Max; ++i)
		{
			m_targetIndexList.items.Add (string.Format("{0}", i));
		}
	}

	/// <summary>
	/// level is 1-based and selects _skillLevelData[level-1]; _connectionSkill is not written here,
	/// so the choice made in SelectConnectionSkill survives every save.
	/// </summary>
	public void SetData( ref SkillScript currData, int level )
	{
		// member 
		currData._passiveSkill = m_passiveSkillToggle.value;
		// Enum.Parse throws unless each of these popups holds a listed name.
		currData._skillType = (SkillType)Enum.Parse( typeof(SkillType), m_skillTypeList.value );
		currData._enableLearn = m_enableLearnToggle.value;
		currData._skillTargetType = (TargetType)Enum.Parse( typeof(TargetType), m_skillTargetTypeList.value );
		currData._skillActionType = (SkillActionType)Enum.Parse( typeof(SkillActionType), m_skillActionTypeList.value );
		currData._noDuplicate = m_noDuplicateToggle.value;
		currData._noPurification = m_noPurificationToggle.value;
		currData._noRegist = m_noRegistToggle.value;
		currData._overlap = m_overlapToggle.value;
		currData._goodBuff = m_goodBuffToggle.value;
		currData._noAdditional = m_noAdditionalBuffToggle.value;

		//strcut skilllevelData
		m_skillLevelInfo.SetData( ref currData._skillLevelData[level-1] );

		// The level's buff list is rebuilt from the grid rows in order, so the row order becomes
		// the saved order. Row i shows buff i and starts from it, so fields no panel covers are
		// kept.
		BuffData[] storedList = currData._skillLevelData[level-1]._buffList.ToArray();
		currData._skillLevelData[level-1]._buffList.Clear();
		// buffList
		for (int i = 0; i < m_buffListGrid.transform.childCount; ++i)
		{
			BuffData buffData = storedList[i];

			GameObject buffObj = m_buffListGrid.transform.GetChild( i ).gameObject;
			STBuffInfo buffInfo = buffObj.GetComponent<STBuffInfo>();
			buffInfo.SetData( ref buffData );

			currData._skillLevelData[level-1]._buffList.Add( buffData );
		}
	}

	public void ShowData( SkillScript data, int level )
	{
		// m_level is set before the level popup, so ChangeLevel, which returns when the popup
		// already equals m_level, does nothing for this value.
		m_level = level;

		// member
		m_skillIndexLabel.SetTextArgument( "스킬인덱스 : {0}", data._skillIndex );
		m_skillIndexNameLabel.SetTextArgument( "스킬인덱스네임 : {0}", data._skillIndexName );
		m_skillNameLabel.SetTextArgument( "스킬네임 : {0}", data._skillName );

		m_passiveSkillToggle.value = data._passiveSkill;
		m_skillTypeList.value = string.Format("{0}", data._skillType);
		m_enableLearnToggle.value = data._enableLearn;

		m_skillLevelList.value = string.Format("{0}", level);
		m_skillTargetTypeList.value = string.Format("{0}", data._skillTargetType);
		m_skillActionTypeList.value = string.Format("{0}", data._skillActionType);

		m_skillDirectionLabel.SetText( data._skillIndexName );
		m_connectionSkillLabel.SetTextArgument( "연결스킬 : {0}", data._connectionSkill );

		m_noDuplicateToggle.value = data._noDuplicate;
		m_noPurificationToggle.value = data._noPurification;
		m_noRegistToggle.value = data._noRegist;
		m_overlapToggle.value = data._overlap;
		m_goodBuffToggle.value = data._goodBuff;
		m_noAdditionalBuffToggle.value = data._noAdditional;

		// skillLevelData
		m_skillLevelInfo.ShowData( ref data._skillLevelData[level-1] );

		// buffList
		Util.RemoveGridChild( m_buffListGrid );
		// Init(i) gives each new row its list position, which is the index that RemoveBuff later
		// receives.
		for (int i = 0; i < data._skillLevelData[level-1]._buffList.Count; ++i)
		{
			GameObject obj = ResourceManager.Instance.ClonePrefab("BuffPanel");
			STBuffInfo buffInfo = obj.GetComponent<STBuffInfo>();
			buffInfo.Init( i );
			buffInfo.ShowData( data._skillLevelData[level-1]._buffList[i] );

			Util.AddGridChild( obj, m_buffListGrid );
		}
		m_buffListGrid.repositionNow = true;
	}

	/// <summary>
	/// Clears the form and the buff rows and sets the shown level back to 1; no skill data changes.
	/// </summary>
	public void Reset()
	{
		m_level = 1;
		m_skillIndexLabel.SetText( "스킬인덱스 :" );
		m_skillIndexNameLabel.SetText( "스킬인덱스네임 :" );
		m_skillNameLabel.SetText( "스킬네임 :" );
		
		m_passiveSkillToggle.value = false;
		m_skillTypeList.value = string.Format("None");
		m_enableLearnToggle.value = false;
		
		m_skillLevelList.value = string.Format("{0}", 1);
		m_skillTargetTypeList.value = string.Format("EnemyTarget");
		m_skillActionTypeList.value = string.Format("NormalAttack");
		
		m_skillDirectionLabel.SetText( string.Empty );
		m_connectionSkillLabel.SetText( "연결스킬 :" );
		
		m_noDuplicateToggle.value = false;
		m_noPurificationToggle.value = false;
		m_noRegistToggle.value = false;
		m_overlapToggle.value = false;
		m_goodBuffToggle.value = false;
		m_noAdditionalBuffToggle.value = false;

		m_activeBuffMessageList.value = "None";

		m_skillLevelInfo.Reset();
		Util.RemoveGridChild( m_buffListGrid );
	}

	public void SkillLevelUp()
	{
		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}

		// Past maxLevel the choice wraps to 1. This only sets the popup; saving the old level and
		// showing the new one are ChangeLevel's work.
		int selectLevel = m_level + 1;

		if (selectLevel > SkillScript.maxLevel)
		{
			selectLevel = 1;
		}

		m_skillLevelList.value = string.Format("{0}", selectLevel);
	}

	public void SKillLevelDown()
	{
		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}

		// Below 1 the choice wraps to maxLevel; for example, from level 1 the popup gets maxLevel.
		int selectLevel = m_level - 1;
		
		if (selectLevel < 1)
		{
			selectLevel = SkillScript.maxLevel;
		}
		
		m_skillLevelList.value = string.Format("{0}", selectLevel);
	}

	public void ChangeLevel()
	{
		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}

		// Picking the level already shown does nothing; otherwise int.Parse needs the popup to
		// hold a number.
		if (m_level == int.Parse( m_skillLevelList.value ))
		{
			return;
		}

		// The form is saved into the level being left before m_level changes. For example, with
		// m_level 1 and the popup at 2, the edits go to _skillLevelData[0], and then level 2 is
		// shown.
		SetData( ref skillScript, m_level );
		m_level = int.Parse( m_skillLevelList.value );
		ShowData( skillScript, m_level );
	}

	public void SaveData()
	{
		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}

		// Writes the form into the shown level of the skill that SkillToolScene holds.
		SetData( ref skillScript, m_level );
	}

	public void AddBuff()
	{
		ActionEventMessage activeBuffMessage = (ActionEventMessage)Enum.Parse( typeof(ActionEventMessage), m_activeBuffMessageList.value );
		// When no message is chosen, no buff is added.
		if (activeBuffMessage == ActionEventMessage.None)
		{
			return;
		}

		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}
		// Saving first keeps the edits in the existing rows, which are rebuilt below.
		SetData( ref skillScript, m_level );

		BuffData buffData = new BuffData();
		// The new buff starts from the values Reset gives it, then takes its activation message
		// and target index from the two popups.
		buffData.Reset();
		buffData._activeMessage = activeBuffMessage;
		buffData._targetIndex = (BuffTargetIndex)Enum.Parse(typeof(BuffTargetIndex), m_targetIndexList.value);
		skillScript._skillLevelData[m_level-1]._buffList.Add( buffData );

		Util.RemoveGridChild( m_buffListGrid );
		// Only the buff rows are rebuilt; the other fields keep what the form already shows.
		for (int i = 0; i < skillScript._skillLevelData[m_level-1]._buffList.Count; ++i)
		{
			GameObject obj = ResourceManager.Instance.ClonePrefab("BuffPanel");
			STBuffInfo buffInfo = obj.GetComponent<STBuffInfo>();
			buffInfo.Init( i );
			buffInfo.ShowData( skillScript._skillLevelData[m_level-1]._buffList[i] );
			
			Util.AddGridChild( obj, m_buffListGrid );
		}
		m_buffListGrid.repositionNow = true;
	}

	public void RemoveBuff( int arrayIndex )
	{
		// re show data;
		SkillScript skillScript = SkillToolScene.Instance.GetCurrSkillData();
		if (skillScript == null)
		{
			return;
		}
		// The form goes into the skill first, so the rebuild below keeps its unsaved edits.
		SetData( ref skillScript, m_level );
		// RemoveAt shifts later buffs down: with three buffs, removing index 1 moves buff 2 to
		// index 1, and ShowData renumbers the rows to match. arrayIndex must be within the list.
		skillScript._skillLevelData[m_level-1]._buffList.RemoveAt( arrayIndex );

		ShowData( skillScript, m_level );
	}

	public void ConnectionSkill()
	{
		if (SkillToolScene.Instance.GetCurrSkillData() == null)
		{
			return;
		}

		// The panel opens only when a skill is loaded, since the picked name is written into that
		// skill.
		SkillToolScene.Instance.m_connectionSkillPanel.OpenPanel();
	}

	/// <summary>
	/// skillName is the IndexName of the skill picked in ConnectionSkillPanel; it becomes the shown
	/// skill's connection skill.
	/// </summary>
	public void SelectConnectionSkill(string skillName)
	{
		SkillToolScene.Instance.GetCurrSkillData()._connectionSkill = skillName;
		m_connectionSkillLabel.SetTextArgument( "연결스킬 : {0}", skillName );
	}
}
