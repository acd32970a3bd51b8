/*
 * Loads item definitions from an XML resource, fills in localized names and descriptions, and
 * registers every item in four lookups: by index, drop grade, item type and index name.
 * LoadXmlData maps attributes onto a reset ItemScript. LoadScript then chooses the display text by
 * item type. Soul stones combine a unit name with a grade digit taken from the index name. Skill
 * books use the referenced skill. All other items look up text keyed by their index name. Text,
 * unit and skill data are read through ScriptManager.Instance during the load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ItemScript
{
	public int _itemIndex;
	public string _itemIndexName;
	public string _itemName;
	public bool _enableSell;
	public ItemDropType _dropType;
	public int _price;
	public ItemType _itemType;
	public bool _dontRemove;
	public int _skillIndex;
	public string _icon;
	public int _nextGradeItem;
	public bool _enableUse;
	public ItemActionType _actionType;
	public string _explain;

	public ItemScript()
	{
	}
	
	public void Reset()
	{
		_itemIndex = 0;
		_itemIndexName = string.Empty;
		_itemName = string.Empty;
		_enableSell = false;
		_dropType = ItemDropType.Grade1;
		_price = 0;
		_itemType = ItemType.None;
		_dontRemove = false;
		_skillIndex = 0;
		_icon = string.Empty;
		_nextGradeItem = 0;
		_enableUse = false;
		_actionType = ItemActionType.None;
		_explain = string.Empty;
	}

	/// <summary>
	/// Copies all fourteen fields one by one, including the display text set during loading.
	/// </summary>
	public void CopyData(ItemScript data)
	{
		this._itemIndex = data._itemIndex;
		this._itemIndexName = data._itemIndexName;
		this._itemName = data._itemName;
		this._enableSell = data._enableSell;
		this._dontRemove = data._dontRemove;
		this._dropType = data._dropType;
		this._price = data._price;
		this._itemType = data._itemType;
		this._skillIndex = data._skillIndex;
		this._icon = data._icon;
		this._nextGradeItem = data._nextGradeItem;
		this._enableUse = data._enableUse;
		this._actionType = data._actionType;
		this._explain = data._explain;
	}
	
	public static void LoadScript(string fileName, Dictionary<ItemDropType, List<ItemScript>> listByGrade, Dictionary<ItemType, List<ItemScript>> listByType, Dictionary<int, ItemScript> list, SortedDictionary<string, ItemScript> listByIndexName)
	{
		// The eight soul-stone texts are fetched once, before the loop, and reused for every soul
		// stone.
		string soulStone = ScriptManager.Instance.GetText("SoulStone", false);
		string soulStoneExplain = ScriptManager.Instance.GetText("SoulStoneExplain", false);
		string highSoulStone = ScriptManager.Instance.GetText("HighSoulStone", false);
		string highSoulStoneExplain = ScriptManager.Instance.GetText("HighSoulStoneExplain", false);
		string uniqueSoulStone = ScriptManager.Instance.GetText("UniqueSoulStone", false);
		string uniqueSoulStoneExplain = ScriptManager.Instance.GetText("UniqueSoulStoneExplain", false);
		string leagendSoulStone = ScriptManager.Instance.GetText("LegendSoulStone", false);
		string leagendSoulStoneExplain = ScriptManager.Instance.GetText("LegendSoulStoneExplain", false);
		
		
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		
		XmlNode nodeRoot = xmlDoc.SelectSingleNode("ROOT");
		
		for (int i = 0; i < nodeRoot.ChildNodes.Count; ++i)
		{
			XmlNode node = nodeRoot.ChildNodes[i];
			// XmlNode names such as "#comment", "#text" and "#whitespace" contain '#', so comments
			// and text between elements are skipped here.
			if (node.Name.IndexOf("#") != -1)
				continue;
		
			ItemScript script = LoadXmlData(node);

			if (script._itemType == ItemType.SoulStone)
			{
				// For an index name of "Player_3", the unit part is "Player" and the grade is 3.
				// Only one character after the underscore is read, so "X_12" gives grade 1. A soul
				// stone with no underscore keeps the empty name and explanation set by Reset.
				int findIndex = script._itemIndexName.IndexOf("_");
				if (findIndex != -1)
				{
					string unitIndexName = script._itemIndexName.Substring(0, findIndex);
					// Substring throws if the underscore is the last character, and int.Parse
					// throws if the character after it is not a digit.
					int costumByGrade = int.Parse(script._itemIndexName.Substring(findIndex+1, 1));

					if (unitIndexName == "Player")
					{
						// "Player" is not looked up as a unit. The literal token "%p" is placed in
						// the text instead.
						unitIndexName = "%p";
					}
					else
					{	
						UnitScript unitScript = ScriptManager.Instance.GetUnitScriptByUnitIndexName(unitIndexName);
						unitIndexName = unitScript._unitName;
					}

					// In these three languages the soul-stone texts are format patterns that
					// receive the unit name as {0}. Other languages put the unit name directly in
					// front of the text. A grade matching none of the four branches leaves the
					// name and explanation empty.
					if (ScriptManager.Instance.languageIndex == LanguageIndex.Chinese_ch ||
						ScriptManager.Instance.languageIndex == LanguageIndex.Chinese_th ||
						ScriptManager.Instance.languageIndex == LanguageIndex.English)
					{
						if (costumByGrade == (int)UnitGrade.Soul)
						{
							script._itemName = string.Format(soulStone, unitIndexName);
							script._explain = string.Format(soulStoneExplain, unitIndexName);
						}
						else if (costumByGrade == (int)UnitGrade.UltraNational)
						{
							script._itemName = string.Format(highSoulStone, unitIndexName);
							script._explain = string.Format(highSoulStoneExplain, unitIndexName);
						}
						else if (costumByGrade == (int)UnitGrade.Unique)
						{
							script._itemName = string.Format(uniqueSoulStone, unitIndexName);
							script._explain = string.Format(uniqueSoulStoneExplain, unitIndexName);
						}
						else if (costumByGrade == (int)UnitGrade.Legend)
						{
							script._itemName = string.Format(leagendSoulStone, unitIndexName);
							script._explain = string.Format(leagendSoulStoneExplain, unitIndexName);
						}
					}
					else
					{
						if (costumByGrade == (int)UnitGrade.Soul)
						{
							script._itemName = string.Format("{0}{1}", unitIndexName, soulStone);
							script._explain = string.Format("{0}{1}", unitIndexName, soulStoneExplain);
						}
						else if (costumByGrade == (int)UnitGrade.UltraNational)
						{
							script._itemName = string.Format("{0}{1}", unitIndexName, highSoulStone);
							script._explain = string.Format("{0}{1}", unitIndexName, highSoulStoneExplain);
						}
						else if (costumByGrade == (int)UnitGrade.Unique)
						{
							script._itemName = string.Format("{0}{1}", unitIndexName, uniqueSoulStone);
							script._explain = string.Format("{0}{1}", unitIndexName, uniqueSoulStoneExplain);
						}
						else if (costumByGrade == (int)UnitGrade.Legend)
						{
							script._itemName = string.Format("{0}{1}", unitIndexName, leagendSoulStone);
							script._explain = string.Format("{0}{1}", unitIndexName, leagendSoulStoneExplain);
						}
					}
				}
			}
			else if (script._itemType == ItemType.SkillBook)
			{
				SkillScript skillScript = ScriptManager.Instance.GetSkillScript(script._skillIndex);

				// The SkillBookExplain text serves as the name pattern, with the skill name as
				// {0}. The explanation comes from SkillBookLearn, filled with the localized skill
				// type and the skill name. The type text is keyed by the enum's string form.
				script._itemName = string.Format(ScriptManager.Instance.GetText("SkillBookExplain", false), skillScript._skillName);
				string skillType = ScriptManager.Instance.GetText(string.Format("{0}", skillScript._skillType), false);
				script._explain = string.Format(ScriptManager.Instance.GetText("SkillBookLearn", false), skillType, skillScript._skillName);
			}
			else
			{
				script._itemName = ScriptManager.Instance.GetText(script._itemIndexName, false);
				// For an index name "Potion", the name comes from key "Potion" and the explanation
				// from key "PotionExplain".
				script._explain = ScriptManager.Instance.GetText(string.Format("{0}Explain", script._itemIndexName), false);
			}

			// Both Add calls here and at the index-name map throw on a duplicate Index or
			// IndexName. The grade and type lists are created the first time each key appears.
			list.Add(script._itemIndex, script);

			if (!listByGrade.ContainsKey(script._dropType))
			{
				List<ItemScript> scriptList = new List<ItemScript>();
				listByGrade[script._dropType] = scriptList;
			}

			if (!listByType.ContainsKey(script._itemType))
			{
				List<ItemScript> scriptList = new List<ItemScript>();
				listByType[script._itemType] = scriptList;
			}

			listByGrade[script._dropType].Add(script);
			listByType[script._itemType].Add(script);
			listByIndexName.Add(script._itemIndexName, script);
		}
	}
	
	/// <summary>
	/// Starts from Reset defaults (drop type Grade1, item and action type None), so absent
	/// attributes keep those values. Enum.Parse needs a matching name and throws otherwise.
	/// bool.Parse accepts "true" or "false" in any letter case.
	/// </summary>
	static ItemScript LoadXmlData(XmlNode node)
	{
		ItemScript script = new ItemScript();
		script.Reset();
		
		for (int j = 0; j < node.Attributes.Count; ++j)
		{
			XmlAttribute attributeElement = node.Attributes[j];
			
			switch (attributeElement.Name)
			{
				case "Index":
					script._itemIndex = int.Parse(attributeElement.Value);
					break;
				case "IndexName":
					script._itemIndexName = attributeElement.Value;
					break;
				case "EnableSell":
					script._enableSell = bool.Parse(attributeElement.Value);
					break;
				case "Type":
					script._itemType = (ItemType)System.Enum.Parse(typeof(ItemType), attributeElement.Value);
					break;
				case "DropType":
					script._dropType = (ItemDropType)System.Enum.Parse(typeof(ItemDropType), attributeElement.Value);
					break;
				case "DontRemove":
					script._dontRemove = bool.Parse(attributeElement.Value);
					break;
				case "Price":
					script._price = int.Parse(attributeElement.Value);
					break;
				case "SkillIndex":
					script._skillIndex = int.Parse(attributeElement.Value);
					break;
				case "Icon":
					script._icon = attributeElement.Value;
					break;
				case "NextGradeItem":
					script._nextGradeItem = int.Parse(attributeElement.Value);
					break;


				case "EnableUse":
					script._enableUse = bool.Parse(attributeElement.Value);
					break;
				case "ActionType":
					script._actionType = (ItemActionType)System.Enum.Parse(typeof(ItemActionType), attributeElement.Value);
					break;

				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attributeElement.Name));
					break;
			}
		}
		
		return script;
	}
}
