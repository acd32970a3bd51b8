/*
 * Builds a QuestBase from a quest's XML resource, found under GameData/Quest by the script's index
 * name. Under the ROOT element, children of ActiveCondition become conditions, and the children of
 * each Phase element become actions in that phase. Each one is created by type name, formed from
 * the element name plus a Condition or Action suffix. Returns null when the script or the resource
 * is missing.
 */
using System.Xml;

public class QuestParser
{
	public static QuestBase LoadQuest(int questIndex)
	{
		QuestScript script = ScriptManager.Instance.GetQuestScript(questIndex);
		if(script == null)
			return null;

		UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load( string.Format("GameData/Quest/{0}",script._questIndexName) ) as UnityEngine.TextAsset;
		if( textAsset == null )
		{
			UnityEngine.Debug.Log( string.Format("{0}.xml file is null!!", script._questIndexName) );
			return null;
		}


		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml( textAsset.text );

		XmlNode rootNode = xmlDoc.SelectSingleNode("ROOT");
		// numChat is static and shared, so it is reset before each quest's actions are parsed.
		numChat = 0;
		QuestBase questBase = new QuestBase();
		questBase.Init(script._questName, script._questIndexName );
		questBase.SetQuestInfo(script);

		ParseRootNode(questBase, rootNode.ChildNodes);
		
		return questBase;
	}

	public static void ParseRootNode(QuestParent questBase, XmlNodeList list)
	{
		foreach( XmlNode node in list )
		{
			if( node.Name == "ActiveCondition" )
			{
				ParseActiveCondition(questBase, node.ChildNodes);
				continue;
			}
			if( node.Name == "Phase" )
			{
				// A Phase without a Name attribute puts its actions under the empty name.
				string phaseName = string.Empty;
				foreach( XmlAttribute attr in node.Attributes )
				{
					switch( attr.Name )
					{
					case "Name":
						phaseName = attr.Value;
						break;
					default:
						UnityEngine.Debug.Log( string.Format("Invalid Phase!! {0}", attr.Name) );
						break;
					}
				}

				foreach( XmlNode child in node.ChildNodes )
				{
					ParseChildNode(child, questBase, phaseName);
				}
			}
			else
				UnityEngine.Debug.Log( string.Format("Invalid Quest!! {0}{1}", questBase.questName, node.Name) );
		}
	}

	public static void ParseActiveCondition(QuestParent questBase, XmlNodeList list)
	{
		for( int i = 0; i < list.Count; ++i )
		{
			XmlNode node = list[i];
			// Skips names containing #, which covers XML text and comment nodes such as #text and
			// #comment.
			if( node.Name.IndexOf("#") != -1 )
				continue;
			ActiveCondition condition = null;

			Util.CreateInstanceToString<ActiveCondition>(ref condition, string.Format("{0}{1}", node.Name, "Condition"));

			condition.ParseCondition(node);
			condition.Init();
			questBase.AddActiveCondition(condition);
		}
	}

	public static void ParseChildNode(XmlNode node, QuestParent questBase, string phaseName)
	{
		if( node.Name.IndexOf("#") != -1 )
			return ;
		
		QuestAction action = null;
		
		// For example, an element named Select becomes a SelectAction, and TeamButton becomes a
		// TeamButtonAction.
		Util.CreateInstanceToString<QuestAction>(ref action, string.Format("{0}{1}", node.Name, "Action"));
		action.Init(questBase);
		action.ParseAction(node, questBase, phaseName);

		questBase.AddQuestAction(phaseName, action);
	}

	public static int numChat{ get; set; }
}
