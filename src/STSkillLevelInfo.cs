/*
 * Edits the fields of one skill level: costs, attack percents, an applied status, essence use,
 * four generic values, range and area sizes, camera settings and an activation message.
 * STSkillInfo passes the shown level's SkillLevelData by ref to ShowData and SetData, and calls
 * Reset to clear the form. Text inputs hold numbers and popups hold enum names. ShowData writes
 * them with string.Format or ToString, and SetData reads them back with int.Parse, float.Parse and
 * Enum.Parse.
 */
using UnityEngine;
using System;

public class STSkillLevelInfo : FFMonoBehaviour
{
	public UIInput 		m_coolTimeInput;
	public UIInput 		m_useManaInput;
	public UIInput		m_PAInput;
	public UIInput		m_MAInput;
	public UIToggle		m_attackerStatusToggle;
	public UIPopupList	m_applyStatusList;
	public UIInput      m_applyStatusValueInput;

	public UIInput		m_connectionTurnInput;

	public UIToggle		m_useEssenceToggle;
	public UIPopupList	m_useEssenceIndexList;

	public UIInput		m_skillValue1Input;
	public UIInput		m_skillValue2Input;
	public UIInput		m_skillValue3Input;
	public UIInput		m_skillValue4Input;

	public UIInput      m_rangeXInput;
	public UIInput      m_rangeZInput;
	public UIPopupList  m_rangeSizeTypeLIst;
	
	public UIInput      m_sizeXInput;
	public UIInput      m_sizeZInput;
	public UIPopupList  m_sizeSizeTypeLIst;
	
	public UIInput      m_cameraZoomInput;
	public UIInput      m_cameraShakingPowerInput;
	public UIInput      m_cameraShakingTimeInput;
	
	public UIPopupList	m_activeSkillMessageList;

	// Use this for initialization
	void Start () 
	{
		// Each popup lists enum names up to but not including Max, the text that ShowData writes
		// and Enum.Parse reads; the tile size lists start at Rhomboidal, the value Reset uses.
		m_applyStatusList.items.Clear();
		for (StatusIndex i = StatusIndex.None; i < StatusIndex.Max; ++i)
		{
			m_applyStatusList.items.Add (string.Format("{0}", i));
		}

		m_rangeSizeTypeLIst.items.Clear();
		for (TileSizeIndex i = TileSizeIndex.Rhomboidal; i < TileSizeIndex.Max; ++i)
		{
			m_rangeSizeTypeLIst.items.Add (string.Format("{0}", i));
		}

		m_sizeSizeTypeLIst.items.Clear();
		for (TileSizeIndex i = TileSizeIndex.Rhomboidal; i < TileSizeIndex.Max; ++i)
		{
			m_sizeSizeTypeLIst.items.Add (string.Format("{0}", i));
		}

		m_activeSkillMessageList.items.Clear();
		for (ActionEventMessage i = ActionEventMessage.None; i < ActionEventMessage.Max; ++i)
		{
			m_activeSkillMessageList.items.Add (string.Format("{0}", i));
		}

		m_useEssenceIndexList.items.Clear();
		for (UseEssenceIndex i = UseEssenceIndex.None; i < UseEssenceIndex.Max; ++i)
		{
			m_useEssenceIndexList.items.Add (string.Format("{0}", i));
		}
	}

	/// <summary>
	/// Every text input follows one rule: an empty input leaves the stored value as it is, and
	/// anything else is parsed and replaces it.
	/// </summary>
	public void SetData( ref SkillLevelData currData )
	{
		// member
		if (m_coolTimeInput.value != null && m_coolTimeInput.value != string.Empty)
		{
			// Cool time, mana, the attack percents, connection turn, the range and size parts and
			// the camera fields use int.Parse, so text with a decimal point such as 1.5 throws;
			// the apply status value and the four skill values accept fractions.
			currData._coolTime = int.Parse( m_coolTimeInput.value );
		}
		if ( m_useManaInput.value != null && m_useManaInput.value != string.Empty )
		{
			currData._useMana = int.Parse( m_useManaInput.value );
		}

		if ( m_PAInput.value != null && m_PAInput.value != string.Empty )
		{
			currData._pAtkPercent = int.Parse( m_PAInput.value );
		}
		if ( m_MAInput.value != null && m_MAInput.value != string.Empty )
		{
			currData._mAtkPercent = int.Parse( m_MAInput.value );
		}

		currData._attackerStatus = m_attackerStatusToggle.value;
		// The apply status, essence index and activation message popups are parsed without an
		// empty check, so each must hold a listed name.
		currData._applyStatus = (StatusIndex)Enum.Parse( typeof(StatusIndex), m_applyStatusList.value );
		if ( m_applyStatusValueInput.value != null && m_applyStatusValueInput.value != string.Empty )
		{
			currData._applyStatusValue = float.Parse( m_applyStatusValueInput.value );
		}
		if ( m_connectionTurnInput.value != null && m_connectionTurnInput.value != string.Empty )
		{
			currData._connectionTurn = int.Parse( m_connectionTurnInput.value );
		}
		// The essence toggle and index are stored independently, so the index is saved even when
		// the toggle is off.
		currData._useEssence = m_useEssenceToggle.value;
		currData._useEssenceIndex = (UseEssenceIndex)Enum.Parse( typeof(UseEssenceIndex), m_useEssenceIndexList.value );

		if (m_skillValue1Input.value != null && m_skillValue1Input.value != string.Empty)
		{
			currData._skillValue1 = float.Parse( m_skillValue1Input.value );
		}
		
		if (m_skillValue2Input.value != null && m_skillValue2Input.value != string.Empty)
		{
			currData._skillValue2 = float.Parse( m_skillValue2Input.value );
		}
		
		if (m_skillValue3Input.value != null && m_skillValue3Input.value != string.Empty)
		{
			currData._skillValue3 = float.Parse( m_skillValue3Input.value );
		}

		if (m_skillValue4Input.value != null && m_skillValue4Input.value != string.Empty)
		{
			currData._skillValue4 = float.Parse( m_skillValue4Input.value );
		}

		// Struct
		if (m_rangeXInput.value != null && m_rangeXInput.value != string.Empty)
		{
			currData._rangeSize.x = int.Parse( m_rangeXInput.value );
		}
		if (m_rangeZInput.value != null && m_rangeZInput.value != string.Empty)
		{
			currData._rangeSize.z = int.Parse( m_rangeZInput.value );
		}
		// Unlike the other popups, the size-type popups are skipped when empty.
		if (m_rangeSizeTypeLIst.value != null && m_rangeSizeTypeLIst.value != string.Empty)
		{
			currData._rangeSize.sizeIndex = (TileSizeIndex)Enum.Parse(typeof(TileSizeIndex), m_rangeSizeTypeLIst.value );
		}

		// struct
		if (m_sizeXInput.value != null && m_sizeXInput.value != string.Empty)
		{
			currData._radiusSize.x = int.Parse( m_sizeXInput.value );
		}
		if (m_sizeZInput.value != null && m_sizeZInput.value != string.Empty)
		{
			currData._radiusSize.z = int.Parse( m_sizeZInput.value );
		}
		if (m_sizeSizeTypeLIst.value != null && m_sizeSizeTypeLIst.value != string.Empty)
		{
			currData._radiusSize.sizeIndex = (TileSizeIndex)Enum.Parse(typeof(TileSizeIndex), m_sizeSizeTypeLIst.value );
		}

		if (m_cameraZoomInput.value != null && m_cameraZoomInput.value != string.Empty)
		{
			currData._cameraZoom = int.Parse( m_cameraZoomInput.value );
		}
		if (m_cameraShakingPowerInput.value != null && m_cameraShakingPowerInput.value != string.Empty)
		{
			currData._cameraShakingPower = int.Parse( m_cameraShakingPowerInput.value );
		}
		if (m_cameraShakingTimeInput.value != null && m_cameraShakingTimeInput.value != string.Empty)
		{
			currData._cameraShakingTime = int.Parse( m_cameraShakingTimeInput.value );
		}

		currData._activeSkillMessage = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_activeSkillMessageList.value);
	}

	public void ShowData( ref SkillLevelData currData )
	{
		// Numbers are written under the current culture, the same culture that int.Parse and
		// float.Parse use in SetData.
		m_coolTimeInput.value = string.Format( "{0}", currData._coolTime );
		m_useManaInput.value = string.Format( "{0}", currData._useMana );

		m_PAInput.value = string.Format ("{0}", currData._pAtkPercent);
		m_MAInput.value = string.Format ("{0}", currData._mAtkPercent);

		m_attackerStatusToggle.value = currData._attackerStatus;
		// Enum values become their names, matching the popup items that Start added.
		m_applyStatusList.value = currData._applyStatus.ToString();
		m_applyStatusValueInput.value = currData._applyStatusValue.ToString();
		m_connectionTurnInput.value = currData._connectionTurn.ToString();
		m_useEssenceToggle.value = currData._useEssence;
		m_useEssenceIndexList.value = currData._useEssenceIndex.ToString();

		m_skillValue1Input.value = string.Format("{0}", currData._skillValue1);
		m_skillValue2Input.value = string.Format("{0}", currData._skillValue2);
		m_skillValue3Input.value = string.Format("{0}", currData._skillValue3);
		m_skillValue4Input.value = string.Format("{0}", currData._skillValue4);

		m_rangeXInput.value = string.Format("{0}", currData._rangeSize.x );
		m_rangeZInput.value = string.Format("{0}", currData._rangeSize.z);
		m_rangeSizeTypeLIst.value = string.Format("{0}", currData._rangeSize.sizeIndex );

		m_sizeXInput.value = string.Format("{0}", currData._radiusSize.x );
		m_sizeZInput.value = string.Format("{0}", currData._radiusSize.z);
		m_sizeSizeTypeLIst.value = string.Format("{0}", currData._radiusSize.sizeIndex );

		m_cameraZoomInput.value = string.Format("{0}", currData._cameraZoom);
		m_cameraShakingPowerInput.value = string.Format("{0}", currData._cameraShakingPower);
		m_cameraShakingTimeInput.value = string.Format("{0}", currData._cameraShakingTime);

		m_activeSkillMessageList.value = string.Format("{0}", currData._activeSkillMessage);
	}

	public void Reset()
	{
		// Reset only fills the form with zeros, None and Rhomboidal; the level data changes only
		// when SetData next runs.
		m_coolTimeInput.value = "0";
		m_useManaInput.value = "0";
		
		m_PAInput.value = "0";
		m_MAInput.value = "0";
		
		m_attackerStatusToggle.value = false;
		m_applyStatusList.value = "None";
		m_connectionTurnInput.value = "0";
		m_applyStatusValueInput.value = "0";
		
		m_useEssenceToggle.value = false;
		m_useEssenceIndexList.value = "None";
		
		m_skillValue1Input.value = "0";
		m_skillValue2Input.value = "0";
		m_skillValue3Input.value = "0";
		m_skillValue4Input.value = "0";
		
		m_rangeXInput.value = "0";
		m_rangeZInput.value = "0";
		m_rangeSizeTypeLIst.value = "Rhomboidal";
		
		m_sizeXInput.value = "0";
		m_sizeZInput.value = "0";
		m_sizeSizeTypeLIst.value = "Rhomboidal";
		
		m_cameraZoomInput.value = "0";
		m_cameraShakingPowerInput.value = "0";
		m_cameraShakingTimeInput.value = "0";
		
		m_activeSkillMessageList.value = "None";
	}
}
