using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The skill-data editor's scene: a skill picked from the list is shown in m_skillInfo, and Save
/// writes every skill back to GameData/SkillScriptList in the layout SkillScript.LoadSkillScript
/// reads. The skills are the ones ScriptManager loaded, so the editor works on the game's own data.
/// </summary>
public class SkillToolScene : FFMonoBehaviour
{
	static SkillToolScene instance;
	public static SkillToolScene Instance
	{
		get { return instance; }
	}

	public STSkillInfo				m_skillInfo;
	public ConnectionSkillPanel		m_connectionSkillPanel;
	public UIPopupList				m_skillList;

	SkillScript						m_currSkillData = null;

	public override void Awake()
	{
		base.Awake();

		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		m_skillList.items.Clear();
		foreach (KeyValuePair<string, SkillScript> item in GetSkilldataList())
		{
			m_skillList.items.Add( item.Key );
		}

		m_skillInfo.Reset();
	}

	public SortedDictionary<string, SkillScript> GetSkilldataList()
	{
		return ScriptManager.Instance.GetSkillScriptListBySkillIndexName();
	}

	public SkillScript GetSkillData( string skillIndexName )
	{
		return ScriptManager.Instance.GetSkillScriptBySkillIndexName( skillIndexName );
	}

	public SkillScript GetCurrSkillData()
	{
		return m_currSkillData;
	}

	/// <summary>
	/// The skill list's onChange: shows level 1 of the skill picked. The form first goes into the
	/// skill shown so far, as a level change does, so its edits are kept until Save.
	/// </summary>
	public void SelectSkill()
	{
		m_skillInfo.SaveData();

		m_currSkillData = GetSkillData( m_skillList.value );
		if (m_currSkillData == null)
		{
			m_skillInfo.Reset();
			return;
		}

		m_skillInfo.ShowData( m_currSkillData, 1 );
	}

	/// <summary>
	/// Like the other tools it writes under Assets, relative to the working directory (the project
	/// folder).
	/// </summary>
	public void Save()
	{
		m_skillInfo.SaveData();

		XmlDocument docu = new XmlDocument();
		XmlElement rootNode = docu.CreateElement( "ROOT" );
		docu.AppendChild( rootNode );

		foreach (SkillScript skill in ScriptManager.Instance.GetSkillScriptList().Values)
		{
			XmlElement skillElement = AddElement( rootNode, "Skill",
				"Index", skill._skillIndex, "IndexName", skill._skillIndexName, "PassiveSkill", skill._passiveSkill,
				"Type", skill._skillType, "EnableLearn", skill._enableLearn, "Target", skill._skillTargetType,
				"ActionType", skill._skillActionType, "NoDuplicate", skill._noDuplicate, "NoPurification", skill._noPurification,
				"NoRegist", skill._noRegist, "Overlap", skill._overlap, "GoodBuff", skill._goodBuff,
				"NoAdditional", skill._noAdditional, "ConnectionSkill", skill._connectionSkill );

			for (int level = 1; level <= SkillScript.maxLevel; ++level)
			{
				SkillLevelData data = skill._skillLevelData[level-1];
				XmlElement levelElement = AddElement( skillElement, "Level", "Level", level );
				AddElement( levelElement, "SkillData",
					"CoolTime", data._coolTime, "UseMana", data._useMana, "SkillValue1", data._skillValue1,
					"SkillValue2", data._skillValue2, "SkillValue3", data._skillValue3, "SkillValue4", data._skillValue4,
					"PD", data._pAtkPercent, "MD", data._mAtkPercent, "AttackerStatus", data._attackerStatus,
					"ApplyStatus", data._applyStatus, "ApplyStatusValue", data._applyStatusValue, "ConnectionTurn", data._connectionTurn,
					"RangeX", data._rangeSize.x, "RangeZ", data._rangeSize.z, "RangeSizeIndex", data._rangeSize.sizeIndex,
					"RadiusX", data._radiusSize.x, "RadiusZ", data._radiusSize.z, "RadiusSizeIndex", data._radiusSize.sizeIndex,
					"CameraZoom", data._cameraZoom, "CameraShakingPower", data._cameraShakingPower,
					"CameraShakingTime", data._cameraShakingTime, "ActiveSkillMessage", data._activeSkillMessage,
					"UseEssence", data._useEssence, "UseEssenceIndex", data._useEssenceIndex );

				foreach (BuffData buff in data._buffList)
				{
					AddElement( levelElement, "Buff",
						"KeepTurn", buff._keepTurn, "Type", buff._buffType, "Effect", buff._effectName,
						"ActiveMessage", buff._activeMessage, "TargetIndex", buff._targetIndex, "Status", buff._statIndex,
						"Value", buff._value, "MaxValue", buff._maxValue, "AddValue", buff._addValue,
						"CheckTileSizeX", buff._checkTileSize.x, "CheckTileSizeZ", buff._checkTileSize.z,
						"CheckTileSizeIndex", buff._checkTileSize.sizeIndex, "TargetStatus", buff._targetStatIndex,
						"TargetValue", buff._targetValue, "TargetValueUp", buff._targetValueUp, "TargetNum", buff._targetNum,
						"TargetNumUp", buff._targetNumUp, "EventMessage", buff._message, "CheckOurTeam", buff._checkOurTeam,
						"AddBuffKeepTurn", buff._addBuffKeepTurn, "AddBuffGood", buff._addBuffGood );
				}
			}
		}

		docu.Save( "Assets/Resources/GameData/SkillScriptList.xml" );
	}

	/// <summary>
	/// Appends an element whose attributes come in name, value pairs, each value written as text.
	/// </summary>
	XmlElement AddElement( XmlNode parent, string name, params object[] attributes )
	{
		XmlElement element = parent.OwnerDocument.CreateElement( name );
		for (int i = 0; i < attributes.Length; i += 2)
		{
			element.SetAttribute( (string)attributes[i], string.Format("{0}", attributes[i+1]) );
		}
		parent.AppendChild( element );
		return element;
	}
}
