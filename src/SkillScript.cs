/*
 * Loads skill definitions from an XML text resource into SkillScript objects and registers each
 * one in two dictionaries, one keyed by numeric index and one by index name. For each child of
 * ROOT, LoadXmlData reads the skill's attributes, looks up a display name, and passes each child
 * node to LoadLevelData. LoadLevelData fills one of five SkillLevelData slots through
 * LoadSkillInfo and LoadBuffData, then builds that level's explanation text by filling
 * placeholders in a localized template. The level array starts with null slots, so Reset must run
 * on a SkillScript before CopyData or any loading writes into it.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// One skill: its top-level flags plus five SkillLevelData records, one per level, stored at index
/// Level - 1.
/// </summary>
public class SkillScript
{
	public int _skillIndex;
	public string _skillIndexName;
	public string _skillName;
	public bool _passiveSkill;
	public SkillType _skillType;
	public bool _enableLearn;
	public TargetType _skillTargetType;
	public SkillActionType _skillActionType;
	public bool _noDuplicate;
	public bool _noPurification;
	public bool _noRegist;
	public bool _overlap;
	public bool _goodBuff;
	public bool _noAdditional;
	// 연결 스킬(IndexName).
	public string _connectionSkill;

	/// <summary>
	/// The number of levels a skill has, the length of _skillLevelData.
	/// </summary>
	public static int maxLevel
	{
		get { return 5; }
	}

	/// <summary>
	/// The size 5 matches maxLevel. The slots are null until Reset fills them, and CopyData and
	/// LoadLevelData both index into them without a null check.
	/// </summary>
	public SkillLevelData[] _skillLevelData = new SkillLevelData[5];

	//--------------------------------------------------------
	// データリセット
	//--------------------------------------------------------
	public void Reset()
	{
		// -1 and empty strings mark a skill whose attributes were never read. LoadXmlData relies
		// on these defaults for any attribute the XML omits.
		_skillIndex = -1;
		_skillIndexName = string.Empty;
		_skillName = string.Empty;
		_passiveSkill = false;
		_skillType = SkillType.None;
		_enableLearn = false;
		_skillTargetType = TargetType.EnemyTarget;
		_skillActionType = SkillActionType.NormalAttack;
		_noDuplicate = false;
		_noPurification = false;
		_noRegist = false;
		_overlap = false;
		_goodBuff = false;
		_noAdditional = false;
		_connectionSkill = string.Empty;

		// Fresh SkillLevelData objects replace the old ones rather than being cleared in place.
		// Any outside reference to a previous level object keeps its old contents.
		for (int i = 0; i < _skillLevelData.Length; i++ )
		{
			SkillLevelData skilldata;
			skilldata = new SkillLevelData();
			skilldata.Reset();
			_skillLevelData[i] = skilldata;
		}
	}

	//------------------------------------------------------------------------------
	// データコピー
	//------------------------------------------------------------------------------
	public void CopyData(SkillScript data)
	{
		// Scalars and strings are assigned directly. Level data goes through
		// SkillLevelData.CopyData into this object's existing slots, so both this and data must
		// have had Reset run, or the indexing below fails on null.
		_skillIndex			= data._skillIndex;
		_skillIndexName		= data._skillIndexName;
		_skillName			= data._skillName;
		_passiveSkill		= data._passiveSkill;
		_skillType			= data._skillType;
		_enableLearn		= data._enableLearn;
		_skillTargetType	= data._skillTargetType;
		_skillActionType	= data._skillActionType;
		_noDuplicate		= data._noDuplicate;
		_noPurification		= data._noPurification;
		_noRegist			= data._noRegist;
		_overlap			= data._overlap;
		_goodBuff			= data._goodBuff;
		_noAdditional		= data._noAdditional;
		_connectionSkill	= data._connectionSkill;

		// The loop length comes from this object's array, so data's array must be at least as
		// long. Both use the fixed size 5.
		for (int i = 0; i < _skillLevelData.Length; i++)
		{
			_skillLevelData[i].CopyData(data._skillLevelData[i]);
		}
	}

	//--------------------------------------------------------
	// スキルデータ読み込み
	//--------------------------------------------------------
	public static void LoadSkillScript(string fileName, ref Dictionary<int, SkillScript> list, ref SortedDictionary<string, SkillScript> listByIndexName)
	{
		// Resources.Load returns null when no asset of that name exists, and the as-cast yields
		// null for a non-text asset. Either way, the next-but-one line throws before any skill is
		// added.
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);

		// Every child of the ROOT element is read as one skill. Each must be an element, because
		// LoadXmlData reads its Attributes collection.
		XmlNode nodeCategory = xmlDoc.SelectSingleNode("ROOT");
		for (int i = 0; i < nodeCategory.ChildNodes.Count; i++)
		{
			XmlNode node = nodeCategory.ChildNodes[i];
			SkillScript data = LoadXmlData(node);
			// Dictionary.Add throws on a duplicate key. Two skills with the same Index, or the
			// same IndexName on the next line, stop the load. The skills read before that remain
			// in the dictionaries.
			list.Add(data._skillIndex, data);
			// A skill with no IndexName attribute is keyed by the empty string left by Reset, so a
			// second such skill also throws here.
			listByIndexName.Add(data._skillIndexName, data);
		}
	}

	//------------------------------------------------------------------------------
	// XMLデータ読み込み
	//------------------------------------------------------------------------------
	private static SkillScript LoadXmlData(XmlNode node)
	{
		SkillScript data = new SkillScript();
		// Reset fills the five level slots and sets the defaults that stay in place for any
		// attribute the element lacks.
		data.Reset();

		//----------------------------------------
		// 属性値読み込み
		//----------------------------------------
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			// Attribute order in the XML does not matter. Each recognised name writes one field;
			// unknown names only produce a log line. The Parse calls throw on malformed values,
			// and Enum.Parse is case-sensitive and throws on a name the enum does not define.
			XmlAttribute attribute = node.Attributes[i];
			switch(attribute.Name)
			{
				case "Index":
					data._skillIndex = int.Parse(attribute.Value);
					break;
				case "IndexName":
					data._skillIndexName = attribute.Value;
					break;
				case "PassiveSkill":
					data._passiveSkill = bool.Parse(attribute.Value);
					break;
				case "Type":
					data._skillType = (SkillType)System.Enum.Parse(typeof(SkillType), attribute.Value);
					break;
				case "EnableLearn":
					data._enableLearn = bool.Parse(attribute.Value);
					break;
				case "Target":
					data._skillTargetType = (TargetType)System.Enum.Parse(typeof(TargetType), attribute.Value);
					break;
				case "ActionType":
					data._skillActionType = (SkillActionType)System.Enum.Parse(typeof(SkillActionType), attribute.Value);
					break;
				case "NoDuplicate":
					data._noDuplicate = bool.Parse(attribute.Value);
					break;
				case "NoPurification":
					data._noPurification = bool.Parse(attribute.Value);
					break;
				case "NoRegist":
					data._noRegist = bool.Parse(attribute.Value);
					break;
				case "Overlap":
					data._overlap = bool.Parse(attribute.Value);
					break;
				case "GoodBuff":
					data._goodBuff = bool.Parse(attribute.Value);
					break;
				case "NoAdditional":
					data._noAdditional = bool.Parse(attribute.Value);
					break;
				case "ConnectionSkill":
					data._connectionSkill = attribute.Value;
					break;
				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
					break;
			}
		}

		// スクリプトにスキル名の文言がなかった場合はIndexNameをそのまま使う
		data._skillName = ScriptManager.Instance.GetText(data._skillIndexName, false);
		// The name lookup runs after the attribute loop, because it is keyed by the IndexName just
		// read. With no text entry, the name falls back to the IndexName, so a skill with
		// IndexName "Abc" and no entry is named "Abc".
		if (data._skillName == null)
		{
			data._skillName = data._skillIndexName;
		}

		//----------------------------------------
		// レベル毎の情報を読み込み
		//----------------------------------------
		for (int i = 0; i < node.ChildNodes.Count; i++)
		{
			// Every child node is handed to LoadLevelData whatever its element name. Several
			// children with the same Level write into the same slot.
			XmlNode n = node.ChildNodes[i];
			LoadLevelData(ref data, n);
		}

		return data;
	}

	//------------------------------------------------------------------------------
	// レベル毎のデータ読み込み
	//------------------------------------------------------------------------------
	private static void LoadLevelData(ref SkillScript data, XmlNode node)
	{
		// Level is 1-based and becomes array index level - 1. For example, Level="3" fills
		// _skillLevelData[2]. Values outside 1..5 throw IndexOutOfRangeException wherever the slot
		// is first indexed, and a node with no Level attribute fills level 1.
		int level = 1;	// デフォルトはレベル1

		// 属性値読み込み
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			XmlAttribute attribute = node.Attributes[i];
			switch(attribute.Name)
			{
				case "Level":
					level = int.Parse(attribute.Value);
					break;
				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
					break;
			}
		}

		// Children are handled in document order. Buff entries are appended, so their list
		// positions follow their order in the XML. Child names other than Buff and SkillData are
		// skipped without a log line.
		for (int l = 0; l < node.ChildNodes.Count; l++)
		{
			XmlNode n = node.ChildNodes[l];

			switch(n.Name)
			{
				case "Buff":
					// BuffData is a struct, so it is built in a local, passed by ref to be filled,
					// and its value is then copied into the list.
					BuffData buffData;
					buffData = new BuffData();
					buffData.Reset();
					LoadBuffData(ref buffData, n);
					data._skillLevelData[level-1]._buffList.Add(buffData);
					break;
				case "SkillData":
					// A SkillData child sets fields of the existing level object in place. A
					// second SkillData child for the same level overwrites only the attributes it
					// names.
					LoadSkillInfo(ref data._skillLevelData[level-1], n);
					break;
			}
		}

		// 説明文の設定(スクリプト内にあれば)
		string explain = ScriptManager.Instance.GetText(string.Format("{0}Explain", data._skillIndexName), true);
		// The template is keyed by IndexName plus "Explain". For example, IndexName "Abc" uses key
		// "AbcExplain". The placeholders are filled only after all of this level node's children
		// are parsed, so they show this level's final values. When there is no template, _explain
		// keeps whatever it held before, empty after Reset.
		if (explain != null)
		{
			// 説明文内の置き換え処理
			explain = explain.Replace("$ConnectionTurn",	data._skillLevelData[level-1]._connectionTurn.ToString());
			// Each Replace substitutes every occurrence of its token. A placeholder whose
			// condition below is false stays in the text as written.
			explain = explain.Replace("$PAttack",			data._skillLevelData[level-1]._pAtkPercent.ToString());
			explain = explain.Replace("$MAttack",			data._skillLevelData[level-1]._mAtkPercent.ToString());
			// 状態異常
			if (data._skillLevelData[level-1]._applyStatus != StatusIndex.None)
			{
				// The status name is the localized text looked up with the enum member's name as
				// key. When _applyStatus is None, both $ApplyStatus and $ApplyValue are left
				// untouched.
				explain = explain.Replace("$ApplyStatus",	ScriptManager.Instance.GetText(data._skillLevelData[level-1]._applyStatus.ToString(), false));
				explain = explain.Replace("$ApplyValue",	data._skillLevelData[level-1]._applyStatusValue.ToString());
			}

			// ライン攻撃
			explain = explain.Replace("$RadiusZ",			string.Format("{0}", data._skillLevelData[level-1]._radiusSize.z));

			// バフデバフ参照
			if (data._skillLevelData[level-1]._buffList.Count > 0)
			{
				// Unprefixed tokens read the first buff in the list, $1 tokens the second, and $2
				// tokens the third. A level with two buffs fills $ and $1 tokens, and leaves any
				// $2 token as it is.
				explain = explain.Replace("$KeepTurn",		string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._keepTurn));
				explain = explain.Replace("$Value",			string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._value));
				explain = explain.Replace("$MaxValue",		string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._maxValue));
				explain = explain.Replace("$TargetValue",	string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._targetValue));
				explain = explain.Replace("$AddBuffKeepTurn", string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._addBuffKeepTurn));
				explain = explain.Replace("$CheckTile",		string.Format("{0}", data._skillLevelData[level-1]._buffList[0]._checkTileSize.GetLongestSize() ));
				// $Status is filled only when the buff names a status. Otherwise the token stays
				// in the text.
				if (data._skillLevelData[level-1]._buffList[0]._statIndex != StatusIndex.None)
				{
					explain = explain.Replace("$Status", Util.StatusIndexToString( data._skillLevelData[level-1]._buffList[0]._statIndex) );
				}
			}
			// The second buff is reached only when at least two Buff children were read for this
			// level, counted in document order.
			if (data._skillLevelData[level-1]._buffList.Count > 1)
			{
				explain = explain.Replace("$1KeepTurn",		string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._keepTurn));
				explain = explain.Replace("$1Value",		string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._value));
				explain = explain.Replace("$1MaxValue",		string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._maxValue));
				explain = explain.Replace("$1TargetValue",	string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._targetValue));
				explain = explain.Replace("$1AddBuffKeepTurn", string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._addBuffKeepTurn));
				explain = explain.Replace("$1CheckTile",	string.Format("{0}", data._skillLevelData[level-1]._buffList[1]._checkTileSize.GetLongestSize() ));
				if (data._skillLevelData[level-1]._buffList[1]._statIndex != StatusIndex.None)
				{
					explain = explain.Replace("$1Status", Util.StatusIndexToString( data._skillLevelData[level-1]._buffList[1]._statIndex) );
				}
			}
			if (data._skillLevelData[level-1]._buffList.Count > 2)
			{
				explain = explain.Replace("$2KeepTurn",		string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._keepTurn));
				explain = explain.Replace("$2Value",		string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._value));
				explain = explain.Replace("$2MaxValue",		string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._maxValue));
				explain = explain.Replace("$2TargetValue",	string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._targetValue));
				explain = explain.Replace("$2AddBuffKeepTurn", string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._addBuffKeepTurn));				
				explain = explain.Replace("$2CheckTile",	string.Format("{0}", data._skillLevelData[level-1]._buffList[2]._checkTileSize.GetLongestSize() ));
				if (data._skillLevelData[level-1]._buffList[2]._statIndex != StatusIndex.None)
				{
					explain = explain.Replace("$2Status", Util.StatusIndexToString( data._skillLevelData[level-1]._buffList[2]._statIndex) );
				}
			}
		
			// The finished text is stored on the level named by this node. Other levels get their
			// own text only from their own level nodes.
			data._skillLevelData[level-1]._explain = explain;
		}
	}

	//------------------------------------------------------------------------------
	// バフデータ読み込み
	//------------------------------------------------------------------------------
	private static void LoadBuffData(ref BuffData data, XmlNode node)
	{
		// 属性値読み込み
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			// Attributes not present keep the values set by Reset before this call. The ref
			// parameter is needed because BuffData is a struct; without it, the writes would land
			// on a copy.
			XmlAttribute attribute = node.Attributes[i];
			switch(attribute.Name)
			{
				case "KeepTurn":
					data._keepTurn = int.Parse(attribute.Value);
					break;
				case "Type":
					data._buffType = (BuffType)System.Enum.Parse(typeof(BuffType), attribute.Value);
					break;
				case "Effect":
					data._effectName = attribute.Value;
					break;
				case "ActiveMessage":
					data._activeMessage = (ActionEventMessage)System.Enum.Parse(typeof(ActionEventMessage), attribute.Value);
					break;
				case "TargetIndex":
					data._targetIndex = (BuffTargetIndex)System.Enum.Parse(typeof(BuffTargetIndex), attribute.Value);
					break;
				case "Status":
					data._statIndex = (StatusIndex)System.Enum.Parse(typeof(StatusIndex), attribute.Value);
					break;
				case "Value":
					// float.Parse uses the current culture, so the decimal separator it accepts
					// depends on the device's culture settings.
					data._value = float.Parse(attribute.Value);
					break;
				case "MaxValue":
					data._maxValue = float.Parse(attribute.Value);
					break;
				case "AddValue":
					data._addValue = float.Parse(attribute.Value);
					break;
				case "CheckTileSizeX":
					// The tile size is set field by field. Its sizeIndex stays at whatever
					// _checkTileSize.Reset left unless CheckTileSizeIndex is given.
					data._checkTileSize.x = int.Parse(attribute.Value);
					break;
				case "CheckTileSizeZ":
					data._checkTileSize.z = int.Parse(attribute.Value);
					break;
				case "CheckTileSizeIndex":
					data._checkTileSize.sizeIndex = (TileSizeIndex)System.Enum.Parse(typeof(TileSizeIndex), attribute.Value);
					break;
				case "TargetStatus":
					data._targetStatIndex = (StatusIndex)System.Enum.Parse(typeof(StatusIndex), attribute.Value);
					break;
				case "TargetValue":
					data._targetValue = float.Parse(attribute.Value);
					break;
				case "TargetValueUp":
					data._targetValueUp = bool.Parse(attribute.Value);
					break;
				case "TargetNum":
					data._targetNum = int.Parse(attribute.Value);
					break;
				case "TargetNumUp":
					data._targetNumUp = bool.Parse(attribute.Value);
					break;
				case "EventMessage":
					data._message = (ActionEventMessage)System.Enum.Parse(typeof(ActionEventMessage), attribute.Value);
					break;
				case "CheckOurTeam":
					data._checkOurTeam = bool.Parse(attribute.Value);
					break;
				case "AddBuffKeepTurn":
					data._addBuffKeepTurn = int.Parse(attribute.Value);
					break;
				case "AddBuffGood":
					data._addBuffGood = bool.Parse(attribute.Value);
					break;

				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
					break;
			}
		}
	}	
	
	//------------------------------------------------------------------------------
	// スキル情報データ読み込み
	//------------------------------------------------------------------------------
	private static void LoadSkillInfo(ref SkillLevelData data, XmlNode node)
	{
		// 属性値読み込み
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			// Writes straight into the level object held in the array slot. Attributes not named
			// here keep their SkillLevelData.Reset defaults, and unknown names are only logged.
			XmlAttribute attribute = node.Attributes[i];
			switch(attribute.Name)
			{
				case "CoolTime":
					data._coolTime = int.Parse(attribute.Value);
					break;
				case "UseMana":
					data._useMana = int.Parse(attribute.Value);
					break;
				case "SkillValue1":
					data._skillValue1 = float.Parse(attribute.Value);
					break;
				case "SkillValue2":
					data._skillValue2 = float.Parse(attribute.Value);
					break;
				case "SkillValue3":
					data._skillValue3 = float.Parse(attribute.Value);
					break;
				case "SkillValue4":
					data._skillValue4 = float.Parse(attribute.Value);
					break;
				case "PD":
					// The XML names PD and MD fill the physical and magic attack percentages used
					// by the $PAttack and $MAttack placeholders.
					data._pAtkPercent = int.Parse(attribute.Value);
					break;
				case "MD":
					data._mAtkPercent = int.Parse(attribute.Value);
					break;
				case "AttackerStatus":
					data._attackerStatus = bool.Parse(attribute.Value);
					break;
				case "ApplyStatus":
					data._applyStatus = (StatusIndex)System.Enum.Parse(typeof(StatusIndex), attribute.Value);
					break;
				case "ApplyStatusValue":
					data._applyStatusValue = float.Parse(attribute.Value);
					break;
				case "ConnectionTurn":
					data._connectionTurn = int.Parse(attribute.Value);
					break;
				case "RangeX":
					data._rangeSize.x = int.Parse(attribute.Value);
					break;
				case "RangeZ":
					data._rangeSize.z = int.Parse(attribute.Value);
					break;
				case "RangeSizeIndex":
					data._rangeSize.sizeIndex = (TileSizeIndex)System.Enum.Parse(typeof(TileSizeIndex), attribute.Value);
					break;
				case "RadiusX":
					data._radiusSize.x = int.Parse(attribute.Value);
					break;
				case "RadiusZ":
					data._radiusSize.z = int.Parse(attribute.Value);
					break;
				case "RadiusSizeIndex":
					data._radiusSize.sizeIndex = (TileSizeIndex)System.Enum.Parse(typeof(TileSizeIndex), attribute.Value);
					break;
				case "CameraZoom":
					data._cameraZoom = int.Parse(attribute.Value);
					break;
				case "CameraShakingPower":
					data._cameraShakingPower = int.Parse(attribute.Value);
					break;
				case "CameraShakingTime":
					data._cameraShakingTime = int.Parse(attribute.Value);
					break;
				case "ActiveSkillMessage":
					data._activeSkillMessage = (ActionEventMessage)System.Enum.Parse(typeof(ActionEventMessage), attribute.Value);
					break;
				case "UseEssence":
					data._useEssence = bool.Parse(attribute.Value);
					break;
				case "UseEssenceIndex":
					data._useEssenceIndex = (UseEssenceIndex)System.Enum.Parse(typeof(UseEssenceIndex), attribute.Value);
					break;
				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
					break;
			}
		}
	}	
}

//-----------------------------------------------------------------------
//レベルデータ
//-----------------------------------------------------------------------
public class SkillLevelData
{
	/// <summary>
	/// Per-level numbers for one skill. LoadSkillInfo fills the scalars, LoadLevelData appends the
	/// buffs, and the explanation text is built last from these values.
	/// </summary>
	public int							_coolTime;				// クールタイム
	public int							_useMana;				// 使用マナ
	public int							_pAtkPercent;			// 物理攻撃%
	public int							_mAtkPercent;			// 魔法攻撃%
	public bool							_attackerStatus;		// 攻撃者準拠
	public StatusIndex					_applyStatus;			// 解る状態変化
	public float						_applyStatusValue;		// 解る状態変化の数値
	public int							_connectionTurn;		// 接続ターン
	public bool							_useEssence;			// エッセンスを使うか
	public UseEssenceIndex				_useEssenceIndex;		//エッセンス名

	// 汎用スキルデータ
	public float						_skillValue1;
	public float						_skillValue2;
	public float						_skillValue3;
	public float						_skillValue4;

	public TileSize						_rangeSize;             // 射程距離
	public TileSize						_radiusSize;			// 効果範囲

	public int							_cameraZoom;			// カメラの拡大角度
	public int							_cameraShakingPower;	// カメラを揺らす強さ
	public int							_cameraShakingTime;		// カメラを揺らす時間
	public ActionEventMessage			_activeSkillMessage;	// スキル動作メッセージ
	/// <summary>
	/// Created once with the object. Reset clears it, and LoadLevelData and CopyData append to it.
	/// </summary>
	public List<BuffData>				_buffList = new List<BuffData>();
	public string						_explain;				// 説明文

	//------------------------------------------------------------------------------
	// データリセット
	//------------------------------------------------------------------------------
	public void Reset()
	{
		// Called from SkillScript.Reset on each freshly created level object before any XML is
		// read.
		_coolTime				= 0;
		_useMana				= 0;
		_pAtkPercent			= 0;
		_mAtkPercent			= 0;
		_attackerStatus			= false;
		_applyStatus			= StatusIndex.None;
		_applyStatusValue		= 0;
		_connectionTurn			= 0;
		_useEssence				= false;
		_useEssenceIndex		= UseEssenceIndex.None;
		_skillValue1			= 0;
		_skillValue2			= 0;
		_skillValue3			= 0;
		_skillValue4			= 0;
		_rangeSize.Reset();
		// After the tile size's own Reset, the shape index is set to Rhomboidal for both range and
		// radius. This is the shape a level has when RangeSizeIndex or RadiusSizeIndex is absent.
		_rangeSize.sizeIndex	= TileSizeIndex.Rhomboidal;
		_radiusSize.Reset();
		_radiusSize.sizeIndex	= TileSizeIndex.Rhomboidal;
		_cameraZoom				= 0;
		_cameraShakingPower		= 0;
		_cameraShakingTime		= 0;
		_activeSkillMessage		= ActionEventMessage.None;
		_buffList.Clear();
		_explain				= string.Empty;
	}
	
	//------------------------------------------------------------------------------
	// データコピー
	//------------------------------------------------------------------------------
	public void CopyData(SkillLevelData data)
	{
		// Scalar fields, the two tile sizes and the explanation text are assigned from data. Buffs
		// are handled separately below.
		_coolTime				= data._coolTime;
		_useMana				= data._useMana;
		_pAtkPercent			= data._pAtkPercent;
		_mAtkPercent			= data._mAtkPercent;
		_attackerStatus			= data._attackerStatus;
		_applyStatus			= data._applyStatus;
		_applyStatusValue		= data._applyStatusValue;
		_connectionTurn			= data._connectionTurn;
		_useEssence				= data._useEssence;
		_useEssenceIndex		= data._useEssenceIndex;
		_skillValue1			= data._skillValue1;
		_skillValue2			= data._skillValue2;
		_skillValue3			= data._skillValue3;
		_skillValue4			= data._skillValue4;
		_rangeSize				= data._rangeSize;
		_radiusSize				= data._radiusSize;
		_cameraZoom				= data._cameraZoom;
		_cameraShakingPower		= data._cameraShakingPower;
		_cameraShakingTime		= data._cameraShakingTime;
		_activeSkillMessage		= data._activeSkillMessage;
		_explain				= data._explain;

		// Each of data's buffs is appended to this list, and what the list held before the call is
		// kept. SkillScript.CopyData copies into level objects that Reset has just emptied, so
		// there the result has exactly data's buffs.
		for (int i = 0; i < data._buffList.Count; i++)
		{
			BuffData newdata;
			newdata = new BuffData();
			newdata.Reset();
			// Assigning a struct copies its value, so each appended entry is independent of data's
			// list. The freshly reset value built just above is replaced by the copy.
			newdata = data._buffList[i];
			_buffList.Add(newdata);
		}
	}
};

//------------------------------------------------------------------------------
// バフやデバフのデータ用構造体
//------------------------------------------------------------------------------
public struct BuffData
{
	/// <summary>
	/// A buff or debuff read from one Buff element. Being a struct, it is copied on each assignment
	/// and on each add to or read from a list. To change an entry held in a list, read it into a
	/// local, change the local, and write it back.
	/// </summary>
	public int						_keepTurn;				// 持続ターン
	public BuffType					_buffType;				// 種別
	public string					_effectName;			// エフェクト名
	public ActionEventMessage		_activeMessage;			// スキルメッセージ
	public BuffTargetIndex			_targetIndex;			// 対象者
	public StatusIndex				_statIndex;				// ステータス
	public float					_maxValue;				// 最大値
	public float					_addValue;				// 加算値
	public float					_value;					// 加算数値
	public TileSize					_checkTileSize;			// 対象の範囲
	public StatusIndex				_targetStatIndex;		// 対象の条件となるステータス
	public float					_targetValue;			// 上記の数値
	public bool						_targetValueUp;			// これより大きいか小さいか
	public int						_targetNum;
	public bool						_targetNumUp;
	public ActionEventMessage		_message;				// システムメッセージ
	public bool						_checkOurTeam;			// 同じチームかどうかを確認したいか
	public int						_addBuffKeepTurn;		// バフやデバフを付け足した場合に追加で加算されるターン
	public bool						_addBuffGood;			// 加算されるバフがグットかバットか

	//------------------------------------------------------------------------------
	// データリセット
	//------------------------------------------------------------------------------
	public void Reset()
	{
		// Sets the defaults that any attribute missing from a Buff element keeps, since
		// LoadLevelData calls this before LoadBuffData.
		_keepTurn			= 0;
		_buffType			= BuffType.None;
		_effectName			= string.Empty;
		_activeMessage		= ActionEventMessage.None;
		_targetIndex		= BuffTargetIndex.None;
		_statIndex			= StatusIndex.None;
		_maxValue			= 0;
		_addValue			= 0;
		_value				= 0;
		// Unlike the level tile sizes, the shape index here is left at whatever the tile size's
		// own Reset sets.
		_checkTileSize.Reset();
		_targetStatIndex	= StatusIndex.None;
		_targetValue		= 0;
		_targetValueUp		= false;
		_targetNum			= 0;
		_targetNumUp		= false;
		_message			= ActionEventMessage.None;
		_checkOurTeam		= false;
		_addBuffKeepTurn	= 0;
		_addBuffGood		= false;
	}
};
