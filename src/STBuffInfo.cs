/*
 * Edits one buff in a skill level's buff list, shown as one row of the grid in STSkillInfo. The
 * common buff fields are edited here, while ChangeType shows one of six type-specific sub-panels,
 * and SetData, ShowData and Reset then forward to that sub-panel. m_arrayIndex is the row's
 * position in the buff list; Init sets it and RemoveBuff uses it.
 */
using UnityEngine;
using System;

public class STBuffInfo : FFMonoBehaviour 
{
	public int				m_arrayIndex;

	public UIInput			m_keepTurnInput;

	public UIPopupList		m_buffTypeList;
	public UIPopupList		m_effectList;

	public UIPopupList		m_activeMessageList;
	public UIPopupList		m_targetIndexList;

	/// <summary>
	/// The sub-panel for the selected buff type, or null when the type has none; only ChangeType
	/// sets it.
	/// </summary>
	STBuffBasePanel			m_currPanel = null;

	public STAddStatBuffPanel						m_addStatBuffPanel;
	public STAddBuffAroundUnitByMessageBuffPanel	m_addBuffAroundUnitByMessageBuffPanel;
	public STAccumStatByMessageBuffPanel			m_accumStatByMessageBuffPanel;
	public STAddTargetStatByMessageBuffPanel		m_addTargetStatByMessageBuffPanel;
	public STAddHpTargetStatByMessageBuffPanel		m_addHpTargetStatByMessagBuffPanel;
	public STAddBuffByMessageBuffPanel				m_addBuffByMessageBuffPanel;

	// Use this for initialization
	void Start () 
	{
		// SetComboboxItem
		for (BuffType i = BuffType.None; i < BuffType.Max; ++i)
		{
			m_buffTypeList.items.Add( string.Format("{0}", i ) );
		}

		for (ActionEventMessage i = ActionEventMessage.None; i < ActionEventMessage.Max; ++i)
		{
			m_activeMessageList.items.Add( string.Format("{0}", i ) );
		}

		m_targetIndexList.items.Clear();	
		for (BuffTargetIndex i = BuffTargetIndex.None; i < BuffTargetIndex.Max; ++i)
		{
			m_targetIndexList.items.Add (string.Format("{0}", i));
		}

		m_effectList.items.Clear();
		// The empty first item lets a buff have no effect; the remaining items are the names of
		// the prefabs found under the BuffFx resources folder.
		m_effectList.items.Add( string.Empty );
		UnityEngine.Object[] bufffx = Resources.LoadAll("Prefab/BattlePrefab/BuffFx");
		foreach (GameObject fx in bufffx)
		{
			m_effectList.items.Add( fx.name );
		}
	}
	
	public void Init(int arrayIndex)
	{
		m_arrayIndex = arrayIndex;
	}

	public void SetData(ref BuffData currData)
	{
		// Fields the active panel does not write keep their stored values.
		// An empty turn count leaves the stored value; non-numeric text throws.
		if (m_keepTurnInput.value != null && m_keepTurnInput.value != string.Empty)
		{
			currData._keepTurn = int.Parse( m_keepTurnInput.value );
		}
		currData._buffType = (BuffType)Enum.Parse( typeof(BuffType), m_buffTypeList.value );
		currData._effectName = m_effectList.value;

		currData._activeMessage = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_activeMessageList.value);
		currData._targetIndex = (BuffTargetIndex)Enum.Parse(typeof(BuffTargetIndex), m_targetIndexList.value);

		// 버프마다 OnSave따로하기.
		if (m_currPanel != null)
		{
			// Which sub-panel writes here depends on the type ChangeType last handled, not on the
			// type read from the popup above.
			m_currPanel.SetData( ref currData );
		}
	}

	public void ShowData(BuffData currData)
	{
		m_buffTypeList.value = currData._buffType.ToString();
		m_keepTurnInput.value = currData._keepTurn.ToString();
		m_effectList.value = currData._effectName;
		
		m_activeMessageList.value = currData._activeMessage.ToString();
		m_targetIndexList.value = currData._targetIndex.ToString();
		
		if (m_currPanel != null)
		{
			m_currPanel.ShowData( ref currData );
		}
	}

	public void Reset()
	{
		// Reset writes only the form; the stored BuffData changes when SetData next runs.
		m_keepTurnInput.value = string.Format ("{0}", 0);

		m_buffTypeList.value = string.Format("None");
		m_effectList.value = string.Format( string.Empty );

		m_activeMessageList.value = "None";
		
		if (m_currPanel != null)
		{
			m_currPanel.Reset();
		}
	}

	public void ChangeType()
	{
		if (m_currPanel != null)
		{
			// The previous sub-panel is hidden first, so at most one is visible after the switch.
			m_currPanel.gameObject.SetActive( false );
		}

		BuffType type = (BuffType)Enum.Parse(typeof(BuffType), m_buffTypeList.value);
		// Several buff types share a panel; for example, AccumStatBuff and EssenceBuff both use
		// the accumulate-stat panel. GiveDamageBuff, UseEssenceBuff and any unlisted type get no
		// panel, which leaves only the common fields to edit.
		switch (type)
		{
		case BuffType.AddStatBuff:
		case BuffType.AddPercentStatBuff:
		case BuffType.PassiveStatBuff:
		case BuffType.FixDamageBuff:
		case BuffType.DamageReflectionBuff:
		case BuffType.ProvocationBuff:
		case BuffType.TimeBombBuff:
			m_currPanel = m_addStatBuffPanel;
			break;
		case BuffType.AddBuffAroundUnitByMessageBuff:
			m_currPanel = m_addBuffAroundUnitByMessageBuffPanel;
			break;
		case BuffType.AccumStatByMessageBuff:
		case BuffType.AccumPercentStatByMessageBuff:
		case BuffType.AccumStatBuff:
		case BuffType.AccumPercentStatBuff:
		case BuffType.AddStackBuff:
		case BuffType.EssenceBuff:
			m_currPanel = m_accumStatByMessageBuffPanel;
			break;
		case BuffType.AddTargetStatByMessageBuff:
			m_currPanel = m_addTargetStatByMessageBuffPanel;
			break;
		case BuffType.AddHpByMessageBuff:
		case BuffType.AddMpByMessageBuff:
		case BuffType.InstanceMpTargetStatBuff:
		case BuffType.InstanceHpTargetStatBuff:
		case BuffType.SleepBuff:
			m_currPanel = m_addHpTargetStatByMessagBuffPanel;
			break;
		case BuffType.AddBuffByMessageBuff:
			m_currPanel = m_addBuffByMessageBuffPanel;
			break;
		case BuffType.GiveDamageBuff:
			m_currPanel = null;
			break;
		case BuffType.UseEssenceBuff:
			m_currPanel = null;
			break;
			
		default:
			m_currPanel = null;
			break;
		}

		if (m_currPanel != null)
		{
			m_currPanel.gameObject.SetActive( true );
		}
	}

	public void RemoveBuff()
	{
		// STSkillInfo saves the whole form, removes the entry at this index and rebuilds every
		// row, so later rows are renumbered.
		SkillToolScene.Instance.m_skillInfo.RemoveBuff( m_arrayIndex );
	}
}
