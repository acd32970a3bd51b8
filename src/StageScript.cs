/*
 * Builds stage definitions from an XML resource whose ROOT element holds one element per stage.
 * LoadScript passes each child to LoadXmlData, which fills a freshly Reset StageScript from the
 * stage's attributes. LoadXmlData then routes each grandchild to one of four reward loaders by
 * element name. The position of each child under a stage element selects its StageRewardScript
 * slot, so the first child fills slot 0, the second slot 1, and so on. Each parsed stage goes into
 * three caller-supplied lookups at once: by number, by type and by index name. IsExceptStory later
 * checks a unit against the six excluded-unit slots.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class StageScript
{
	public int _stageIndex;
	public string _stageIndexName;
	public string _stageName;
	public int _nextStageIndex;
	public bool _enableShowMap;
	public bool _enableRandom;
	public StageType _type;
	public int _maxEntry;
	public int _useActionPoint;
	public int _useStamina;
	public int _monsterLevel;
	public int _openTime;
	/// <summary>
	/// Six unit slots filled from ExceptMember0 to ExceptMember5; a value of 0 marks an empty slot,
	/// which IsExceptStory skips.
	/// </summary>
	public int[] _exceptMember = new int[6];
	/// <summary>
	/// One reward set per difficulty, indexed by the position of the difficulty element under the
	/// stage node, so a stage element may have at most five children.
	/// </summary>
	public StageRewardScript[] _stageReward = new StageRewardScript[5];
	
	public StageScript()
	{	
	}
	
	/// <summary>
	/// Restores the load defaults. LoadXmlData calls this before reading attributes, so any
	/// attribute missing from the XML keeps these values; for example, a stage without EntryMax
	/// ends up with _maxEntry 1. Every reward slot gets a new, emptied object rather than reusing
	/// the old one.
	/// </summary>
	public void Reset()
	{
		this._stageIndex = 0;
		this._stageIndexName = string.Empty;
		this._stageName = string.Empty;
		this._nextStageIndex = 0;		
		this._enableShowMap = false;
		this._enableRandom = false;
		this._type = StageType.None;
		this._maxEntry = 1;
		this._useActionPoint = 0;
		this._useStamina = 0;
		this._monsterLevel = 0;
		this._openTime = 0;
		
		for (int i = 0; i < this._exceptMember.Length; i++) {
			this._exceptMember[i] = 0;
		}
		
		for (int i = 0; i < this._stageReward.Length; i++) {
			StageRewardScript stageReward = new StageRewardScript();
			stageReward.Reset();
			this._stageReward[i] = stageReward;
		}
	}
	
	/// <summary>
	/// Copies the scalar fields and the excluded-unit values element by element, so the two
	/// instances keep separate arrays; _stageReward on this instance is left as it is. The source's
	/// _exceptMember must have at least as many entries as this one.
	/// </summary>
	public void CopyData(StageScript data)
	{
		this._stageIndex = data._stageIndex;
		this._stageIndexName = data._stageIndexName;
		this._stageName = data._stageName;
		this._nextStageIndex = data._nextStageIndex;
		this._enableShowMap = data._enableShowMap;
		this._enableRandom = data._enableRandom;
		this._type = data._type;
		this._maxEntry = data._maxEntry;
		this._useActionPoint = data._useActionPoint;
		this._useStamina = data._useStamina;
		this._monsterLevel = data._monsterLevel;
		this._openTime = data._openTime;
		
		for (int i = 0; i < this._exceptMember.Length; i++) {
			this._exceptMember[i] = data._exceptMember[i];
		}
	}
	
	/// <summary>
	/// Fills all three maps. Stages are stored with Add, so a stage number or index name that is
	/// already present throws out of the method, and the stages before it stay registered.
	/// listByType gets one list per StageType, holding its stages in file order.
	/// </summary>
	public static void LoadScript(string fileName, Dictionary<int, StageScript> list, Dictionary<StageType, List<StageScript>> listByType, SortedDictionary<string, StageScript> listByIndexName)
	{
		// A missing resource gives null here, so reading .text below throws
		// NullReferenceException.
		TextAsset xmlObject = Resources.Load(fileName) as TextAsset;
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlObject.text);
		XmlNode nodes = xmlDoc.SelectSingleNode("ROOT");
		
		for (int i = 0; i < nodes.ChildNodes.Count; i++) {
			XmlNode node = nodes.ChildNodes[i];
			StageScript script = LoadXmlData(node);
			// The display name is not read from the XML; it is looked up from the index name after
			// parsing, so _stageName stays empty through LoadXmlData.
			script._stageName = ScriptManager.Instance.GetText(script._stageIndexName, false);
			list.Add(script._stageIndex, script);
			
			// Creates the per-type list the first time a type appears, so the Add below always has
			// a target.
			if (!listByType.ContainsKey(script._type)) {
				List<StageScript> sortList = new List<StageScript>();
				listByType[script._type] = sortList;
			}
			
			listByType[script._type].Add(script);
			listByIndexName.Add(script._stageIndexName, script);
		}
	}
	
	/// <summary>
	/// Attributes are matched by exact name. Unknown ones are logged and ignored, while a malformed
	/// number, boolean or enum name throws from Parse and aborts the whole load.
	/// </summary>
	private static StageScript LoadXmlData(XmlNode node)
	{		
		StageScript script = new StageScript();
		script.Reset();
		
		for (int i = 0; i < node.Attributes.Count; i++) {

			XmlAttribute attr = node.Attributes[i];

			switch (attr.Name) {
				case "StageIndex":
					script._stageIndex = int.Parse(attr.Value);
					break;
				case "StageIndexName":
					script._stageIndexName = attr.Value;
					break;
				case "Type":
					// Type must be a StageType member name spelled exactly, because this
					// Enum.Parse overload is case-sensitive; a numeric string is also accepted.
					script._type = (StageType)Enum.Parse(typeof(StageType), attr.Value);
					break;
				case "EntryMax":
					script._maxEntry = int.Parse(attr.Value);
					break;
                case "EnableRandom":
                    script._enableRandom = bool.Parse(attr.Value);
					break;
				case "EnableShowMap":
					script._enableShowMap = bool.Parse(attr.Value);
					break;
				case "NextStageIndex":
					script._nextStageIndex = int.Parse(attr.Value);
					break;
				case "ActionPoint":
					script._useActionPoint = int.Parse(attr.Value);
					break;
				case "Stamina":
					script._useStamina = int.Parse(attr.Value);
					break;
				case "MonsterLevel":
					script._monsterLevel = int.Parse(attr.Value);
					break;	
				case "OpenTime":
					script._openTime = int.Parse(attr.Value);
					break;	
				case "ExceptMember0":
					script._exceptMember[0] = int.Parse(attr.Value);
					break;
				case "ExceptMember1":
					script._exceptMember[1] = int.Parse(attr.Value);
					break;
				case "ExceptMember2":
					script._exceptMember[2] = int.Parse(attr.Value);
					break;
				case "ExceptMember3":
					script._exceptMember[3] = int.Parse(attr.Value);
					break;
				case "ExceptMember4":
					script._exceptMember[4] = int.Parse(attr.Value);
					break;
				case "ExceptMember5":
					script._exceptMember[5] = int.Parse(attr.Value);
					break;
				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
					break;
			}			
		}
		
		// Each child is a difficulty block whose own name is never checked. Its position i is the
		// reward slot, and its children are dispatched by element name into _stageReward[i].
		for (int i = 0; i < node.ChildNodes.Count; i++) {
			XmlNode difficultNode = node.ChildNodes[i];
			
			for (int j = 0; j < difficultNode.ChildNodes.Count; j++) {
				
				XmlNode subNode = difficultNode.ChildNodes[j];
				
				switch (subNode.Name) {
					case "ClearReward":
						LoadClearRewardXmlData(subNode, script, i);
						break;
					case "FirstClearReward":
						LoadFirstClearRewardXmlData(subNode, script, i);
						break;
					case "DropItem":
						LoadDropItemXmlData(subNode, script, i);
						break;
					case "SurelyItem":
						LoadSurelyItemXmlData(subNode, script, i);
						break;
					default:
						Debug.Log(string.Format("Invalid XmlNode name={0}", subNode.Name));
						break;
				}
			}
		}
		
		return script;
	}
	
	/// <summary>
	/// Reads the ItemList children of a ClearReward element into the clear reward of slot
	/// difficult; other element names are logged and skipped.
	/// </summary>
	private static void LoadClearRewardXmlData(XmlNode node, StageScript script, int difficult)
	{
		for (int i = 0; i < node.ChildNodes.Count; i++) {
			XmlNode subNode = node.ChildNodes[i];
			
			if (subNode.Name != "ItemList") {
				Debug.Log(string.Format("LoadClearRewardXmlData!! name={0}", subNode.Name));
				continue;
			}
			
			int itemIndex = 0;
			int itemNum = 0;
			
			for (int j = 0; j < subNode.Attributes.Count; j++) {
				XmlAttribute attr = subNode.Attributes[j];
				switch (attr.Name) {
					case "ItemIndex":
						itemIndex = int.Parse(attr.Value);
						break;
					case "ItemNum":
						itemNum = int.Parse(attr.Value);
						break;
					default:
						Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
						break;
				}
			}
			
			// An entry missing either attribute keeps 0 and is skipped, as is an explicit 0; for
			// example, ItemIndex=5 with no ItemNum is logged, not added.
			if (itemIndex == 0 || itemNum == 0) {
				Debug.Log(string.Format("LoadClearRewardXmlData!! itemIndex={0}, itemNum={1}", itemIndex, itemNum));
			} else {								
				script._stageReward[difficult]._clearReward.AddItem(itemIndex, itemNum);
			}
		}
	}
	
	/// <summary>
	/// Follows the same rules as LoadClearRewardXmlData, but entries go into the first-clear reward
	/// of the slot.
	/// </summary>
	private static void LoadFirstClearRewardXmlData(XmlNode node, StageScript script, int difficult)
	{
		for (int i = 0; i < node.ChildNodes.Count; i++) {
			XmlNode subNode = node.ChildNodes[i];
			
			if (subNode.Name != "ItemList") {
				Debug.Log(string.Format("LoadClearRewardXmlData!! name={0}", subNode.Name));
				continue;
			}
			
			int itemIndex = 0;
			int itemNum = 0;
			
			for (int j = 0; j < subNode.Attributes.Count; j++) {
				XmlAttribute attr = subNode.Attributes[j];
				switch (attr.Name) {
					case "ItemIndex":
						itemIndex = int.Parse(attr.Value);
						break;
					case "ItemNum":
						itemNum = int.Parse(attr.Value);
						break;
					default:
						Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
						break;
				}
			}
			
			if (itemIndex == 0 || itemNum == 0) {
				Debug.Log(string.Format("LoadFirstClearRewardXmlData!! itemIndex={0}, itemNum={1}", itemIndex, itemNum));
			} else {								
				script._stageReward[difficult]._firstClearReward.AddItem(itemIndex, itemNum);
			}
		}
	}
	
	/// <summary>
	/// Reads the slot's drop settings: the Gold, Soul and ItemChance attributes on the DropItem
	/// element itself, then one drop-table entry per DropItemList child.
	/// </summary>
	private static void LoadDropItemXmlData(XmlNode node, StageScript script, int difficult)
	{
		for (int i = 0; i < node.Attributes.Count; i++) {
			XmlAttribute attr = node.Attributes[i];
			
			switch (attr.Name) {
				case "Gold":
					// InvariantCulture makes '.' the decimal separator whatever the device locale,
					// so 0.5 parses the same everywhere.
					script._stageReward[difficult]._dropAssets._gold = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "Soul":
					script._stageReward[difficult]._dropAssets._soul = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "ItemChance":
					script._stageReward[difficult]._dropAssets._chance = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
					break;
				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
					break;
			}			
		}
		
		for (int i = 0; i < node.ChildNodes.Count; i++) {
			XmlNode subNode = node.ChildNodes[i];
			
			if (subNode.Name != "DropItemList") {
				Debug.Log(string.Format("LoadDropItemXmlData!! name={0}", subNode.Name));
				continue;
			}
			
			ItemDropType itemDrop = ItemDropType.None;
			float itemChance = 0;
			
			for (int j = 0; j < subNode.Attributes.Count; j++) {
				XmlAttribute attr = subNode.Attributes[j];
				switch (attr.Name) {
					case "ItemDropIndex":
						itemDrop = (ItemDropType)System.Enum.Parse(typeof(ItemDropType), attr.Value);
						break;
					case "ItemDropChance":
						itemChance = float.Parse(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
						break;
					default:
						Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
						break;
				}
			}
			
			// Entries with no ItemDropIndex, the None name or a zero chance are logged and not
			// added to the table.
			if (itemDrop == ItemDropType.None || itemChance == 0) {
				Debug.Log(string.Format("LoadDropItemXmlData!! dropType={0}, dropChance={1}", itemDrop, itemChance));
			} else {
				script._stageReward[difficult]._dropAssets._dropTable.Add(itemDrop, itemChance);
			}
		}
	}
	
	/// <summary>
	/// Collects ItemDropIndex values from SurelyItemList children into a plain list, so repeats are
	/// kept and order follows the file; None is skipped.
	/// </summary>
	private static void LoadSurelyItemXmlData(XmlNode node, StageScript script, int difficult)
	{
		for (int i = 0; i < node.ChildNodes.Count; i++) {
			XmlNode subNode = node.ChildNodes[i];
			
			if (subNode.Name != "SurelyItemList") {
				Debug.Log(string.Format("LoadDropItemXmlData!! name={0}", subNode.Name));
				continue;
			}
			
			ItemDropType itemDrop = ItemDropType.None;
			
			for (int j = 0; j < subNode.Attributes.Count; j++) {
				XmlAttribute attr = subNode.Attributes[j];
				switch (attr.Name) {
					case "ItemDropIndex":
						itemDrop = (ItemDropType)System.Enum.Parse(typeof(ItemDropType), attr.Value);
						break;
					default:
						Debug.Log(string.Format("Invalid Attribute name={0}", attr.Name));
						break;
				}
			}
			
			if (itemDrop == ItemDropType.None) {
				Debug.Log(string.Format("LoadSurelyItemXmlData!! dropType={0}", itemDrop));
			} else {								
				script._stageReward[difficult]._surelyDropItemList.Add(itemDrop);
			}
		}
	}
	
	/// <summary>
	/// Reports whether unitIndex is in one of the excluded slots. Zero slots are empty and skipped,
	/// so a query for 0 always returns false. For example, with slots {0, 12, 0, 0, 0, 0}, 12
	/// returns true at i = 1.
	/// </summary>
	public bool IsExceptStory(int unitIndex)
	{
		for (int i = 0; i < this._exceptMember.Length; i++) {
			if (this._exceptMember[i] == 0) {
				continue;
			}
			if (this._exceptMember[i] != unitIndex) {
				continue;
			}
			return true;
		}
		
		return false;
	}
}

/// <summary>
/// Holds one difficulty slot's rewards: the clear and first-clear RewardAssets, the drop settings
/// and the SurelyItem list.
/// </summary>
public class StageRewardScript
{
	public RewardAssets _clearReward = new RewardAssets();
	public RewardAssets _firstClearReward = new RewardAssets();
	public DropAsset _dropAssets = new DropAsset();
	public List<ItemDropType> _surelyDropItemList = new List<ItemDropType>();
	
	public StageRewardScript()
	{	
	}
	
	public void Reset()
	{
		this._clearReward.Reset();
		this._firstClearReward.Reset();
		this._dropAssets.Reset();
		this._surelyDropItemList.Clear();
	}
	
	/// <summary>
	/// Passes this instance's members first and the source's second to the static Copy helpers. The
	/// surely-drop list is appended to without being cleared, so entries already here remain;
	/// copying onto a new or Reset instance gives a matching list.
	/// </summary>
	public void CopyData(StageRewardScript data)
	{
		RewardAssets.Copy(this._clearReward, data._clearReward);
		RewardAssets.Copy(this._firstClearReward, data._firstClearReward);
		DropAsset.Copy(this._dropAssets, data._dropAssets);
		for (int i = 0; i < data._surelyDropItemList.Count; i++) {
			this._surelyDropItemList.Add(data._surelyDropItemList[i]);
		}
	}
}
