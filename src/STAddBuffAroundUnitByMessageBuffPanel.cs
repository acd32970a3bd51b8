using UnityEngine;
using System;

/// <summary>
/// Fields of the buff that, on a message, lengthens the good or the bad buffs of the units in an
/// area around its holder, of its own team or the other.
/// </summary>
public class STAddBuffAroundUnitByMessageBuffPanel : STBuffBasePanel
{
	public UIInput			m_checkTileSizeXInput;
	public UIInput			m_checkTileSizeZInput;
	public UIPopupList		m_checkTileSizeList;
	public UIToggle			m_checkOurTeamToggle;

	public UIPopupList		m_eventMessageList;
	public UIInput			m_addBuffKeepTurnInput;
	public UIToggle			m_addBuffGoodToggle;

	// Use this for initialization
	void Start () 
	{
		SetComboboxItem( m_checkTileSizeList, typeof(TileSizeIndex) );
		SetComboboxItem( m_eventMessageList, typeof(ActionEventMessage) );
	}

	public override void SetData(ref BuffData currData)
	{
		currData._checkTileSize.x = (int)ParseInput( m_checkTileSizeXInput, currData._checkTileSize.x );
		currData._checkTileSize.z = (int)ParseInput( m_checkTileSizeZInput, currData._checkTileSize.z );
		currData._checkTileSize.sizeIndex = (TileSizeIndex)Enum.Parse(typeof(TileSizeIndex), m_checkTileSizeList.value);
		currData._checkOurTeam = m_checkOurTeamToggle.value;
		currData._message = (ActionEventMessage)Enum.Parse(typeof(ActionEventMessage), m_eventMessageList.value);
		currData._addBuffKeepTurn = (int)ParseInput( m_addBuffKeepTurnInput, currData._addBuffKeepTurn );
		currData._addBuffGood = m_addBuffGoodToggle.value;
	}

	public override void ShowData(ref BuffData currData)
	{
		m_checkTileSizeXInput.value = string.Format( "{0}", currData._checkTileSize.x );
		m_checkTileSizeZInput.value = string.Format( "{0}", currData._checkTileSize.z );
		m_checkTileSizeList.value = string.Format( "{0}", currData._checkTileSize.sizeIndex );
		m_checkOurTeamToggle.value = currData._checkOurTeam;
		m_eventMessageList.value = string.Format( "{0}", currData._message );
		m_addBuffKeepTurnInput.value = string.Format( "{0}", currData._addBuffKeepTurn );
		m_addBuffGoodToggle.value = currData._addBuffGood;
	}
}
