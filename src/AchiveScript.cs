/*
 * Loads achievement definitions from an XML text resource into a dictionary keyed by AchiveIndex.
 * LoadScript walks each child of ROOT and passes it to LoadXmlData. LoadXmlData reads the node's
 * AchiveIndex attribute, then builds one AchiveList per child element from its Num and QuestIndex
 * attributes. Each grandchild element adds an item to that entry's reward. Nodes without a defined
 * index yield null and are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

/// <summary>
/// One achievement definition: its index, a name and the ordered list of steps read from XML.
/// </summary>
public class AchiveScript
{
	public AchiveIndex _achiveIndex;
	public string _name;
	public List<AchiveList> _listAchive = new List<AchiveList>();

	public AchiveScript()
	{
	}

	public void Reset()
	{
		_achiveIndex = AchiveIndex.None;
		_name = string.Empty;
		
		_listAchive.Clear();
	}

	/// <summary>
	/// Appends copies to _listAchive without clearing it first, so existing entries stay unless
	/// Reset runs before. Each step is a new AchiveList whose reward is filled through
	/// RewardAssets.Copy.
	/// </summary>
	public void CopyData(AchiveScript data)
	{
		this._achiveIndex = data._achiveIndex;
		this._name = data._name;

		for (int i = 0; i < data._listAchive.Count; ++i)
		{
			AchiveList totalData = new AchiveList();
			totalData._num = data._listAchive[i]._num;
			totalData._questIndex = data._listAchive[i]._questIndex;
			RewardAssets.Copy(totalData._clearReward, data._listAchive[i]._clearReward);

			this._listAchive.Add(totalData);
		}
	}

	public static void LoadScript(string fileName, Dictionary<AchiveIndex, AchiveScript> list)
	{
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);

		XmlNode nodeRoot = xmlDoc.SelectSingleNode("ROOT");

		for (int i = 0; i < nodeRoot.ChildNodes.Count; ++i)
		{
			XmlNode node = nodeRoot.ChildNodes[i];

			AchiveScript achiveScript = LoadXmlData(node);
			if (achiveScript == null)
				continue;

			// Dictionary.Add throws ArgumentException when two nodes share an AchiveIndex, which
			// aborts the rest of the load.
			list.Add(achiveScript._achiveIndex, achiveScript);
		}
	}

	static AchiveScript LoadXmlData(XmlNode node)
	{
		AchiveIndex achiveIndex = AchiveIndex.None;

		for (int j = 0; j < node.Attributes.Count; ++j)
		{
			XmlAttribute attributeElement = node.Attributes[j];

			switch (attributeElement.Name)
			{
				case "AchiveIndex":
					// Enum.IsDefined with a string matches only exact, case-sensitive enum names.
					// Any other value leaves achiveIndex at None, so the whole node is dropped
					// below.
					if (Enum.IsDefined(typeof(AchiveIndex), attributeElement.Value))
						achiveIndex = (AchiveIndex)Enum.Parse(typeof(AchiveIndex), attributeElement.Value);
					else
						break;
					break;

				default:
					Debug.Log(string.Format("Invalid Attribute name={0}", attributeElement.Name));
					break;
			}
		}


		// A missing or unrecognised index ends up here, and LoadScript skips the null result.
		if (achiveIndex == AchiveIndex.None)
			return null;

		AchiveScript achiveData = new AchiveScript();
		achiveData.Reset();

		achiveData._achiveIndex = achiveIndex;

		foreach (XmlNode levelNode in node.ChildNodes)
		{
			AchiveList data = new AchiveList();
			data.Reset();

			foreach (XmlAttribute gradeAttribute in levelNode.Attributes)
			{
				switch (gradeAttribute.Name)
				{
					case "Num":
						// int.Parse throws FormatException on non-numeric text, which stops the
						// entire load rather than just this entry.
						data._num = int.Parse(gradeAttribute.Value);
						break;

					case "QuestIndex":
						data._questIndex = int.Parse(gradeAttribute.Value);
						break;

					default:
						Debug.Log(string.Format("Invalid Attribute name={0}", gradeAttribute.Name));
						break;
				}
			}

			foreach (XmlNode itemNode in levelNode.ChildNodes)
			{
				// A missing ItemIndex or ItemNum attribute leaves 0, and the reward item is still
				// added with that value.
				int itemIndex = 0;
				int itemNum = 0;

				foreach (XmlAttribute itemAttribute in itemNode.Attributes)
				{
					switch (itemAttribute.Name)
					{
						case "ItemIndex":
							itemIndex = int.Parse(itemAttribute.Value);
							break;

						case "ItemNum":
							itemNum = int.Parse(itemAttribute.Value);
							break;

						default:
							Debug.Log(string.Format("Invalid Attribute name={0}", itemAttribute.Name));
							break;
					}
				}

				data._clearReward.AddItem(itemIndex, itemNum);
			}

			achiveData._listAchive.Add(data);
		}


		return achiveData;
	}
}


/// <summary>
/// One step of an achievement, pairing the values read from Num and QuestIndex with the reward
/// granted on clear.
/// </summary>
public class AchiveList
{
	public int _num;
	public int _questIndex;
	public RewardAssets _clearReward = new RewardAssets();

	public AchiveList()
	{
	}

	public void Reset()
	{
		_num = 0;
		_questIndex = 0;

		_clearReward.Reset();
	}
}
