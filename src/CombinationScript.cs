/*
 * Builds one combination recipe for each text asset in a Resources folder and stores it under the
 * asset's name. Each file's ROOT children are read by element name. A Cost element sets the gold
 * cost from its Gold attribute. Each Material element appends a MaterialData whose item index
 * comes from Util.ChangeFromItemNameToItemIndex and whose count comes from Num. Unknown nodes and
 * attributes are logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CombinationScript
{
	public int _gold;
	public List<MaterialData> _materialList = new List<MaterialData>();

	public CombinationScript()
	{
	}

	public static void LoadScript(string folderName, Dictionary<string, CombinationScript> list)
	{
		UnityEngine.Object[] textAsset = Resources.LoadAll(folderName);

		foreach (UnityEngine.Object obj in textAsset)
		{
			// The direct cast throws InvalidCastException if the folder holds anything other than
			// a TextAsset.
			TextAsset asset = (TextAsset)obj;
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(asset.text);	

			XmlNode nodeRoot = xmlDoc.SelectSingleNode("ROOT");
			// A fresh script per asset, so materials never carry over from one file to the next.
			CombinationScript script = new CombinationScript();

			for (int i = 0; i < nodeRoot.ChildNodes.Count; ++i)
			{
				XmlNode node = nodeRoot.ChildNodes[i];

				switch (node.Name)
				{
					case "Cost":
					{
						for (int j = 0; j < node.Attributes.Count; ++j)
						{
							XmlAttribute attributeElement = node.Attributes[j];
							
							switch (attributeElement.Name)
							{
								case "Gold":
									// With several Cost nodes, the last Gold value read wins.
									script._gold = int.Parse(attributeElement.Value);
									break;
									
								default:
									Debug.Log(string.Format("CombiantionScript attribute name is Invalid! name={0}", attributeElement.Name));
									break;
							}
						}
						
						break;
					}
					
					case "Material":
						MaterialData materialData = new MaterialData();
						
						for (int j = 0; j < node.Attributes.Count; ++j)
						{
							XmlAttribute attributeElement = node.Attributes[j];
							
							switch (attributeElement.Name)
							{
								case "ItemIndex":
									materialData._itemIndex = Util.ChangeFromItemNameToItemIndex(attributeElement.Value);
									break;
									
								case "Num":
									materialData._num = int.Parse(attributeElement.Value);
									break;
									
								default:
									Debug.Log(string.Format("CombiantionScript attribute name is Invalid! name={0}", attributeElement.Name));
									break;
							}
						}

						// Materials keep file order, and a Material node with no attributes still
						// adds an entry with default values.
						script._materialList.Add(materialData);
						break;
					
					default:
						Debug.Log(string.Format("CombiantionScript node name is Invalid! name={0}", node.Name));
						break;
				}
			}

			// Dictionary.Add throws if two loaded assets share a name.
			list.Add(asset.name, script);
		}
	}
}
