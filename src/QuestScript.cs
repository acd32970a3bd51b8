/*
 * Builds QuestScript records from an XML asset whose ROOT element's children each describe one
 * quest. LoadXmlData maps that element's attributes onto fields, starting from Reset defaults, and
 * reads ClearReward/ItemList children into the reward. LoadScript then looks up the display name
 * through ScriptManager.Instance.GetText. It indexes each quest three ways: by number, in a
 * per-type list and by index name. Because the name is resolved at load time, the text tables must
 * already be loaded, and the language active then fixes the stored name.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class QuestScript
{
    public int _questIndex;                                 // 퀘스트 인덱스.
    public string _questIndexName;                         // 퀘스트 인덱스 이름.
    public string _questName;                              // 퀘스트 이름.

    public QuestType _type;                                 // 퀘스트 타입.

    public bool _directProcess;                             // 버튼 눌렀을 때, 바로 처리하는가?  (만약 챕터 보상같은 경우에는 바로 처리함.)
    public bool _startQuest;                                // 깨고 나서 시작되는 퀘스트인지.
    public bool _enableReplay;                              // 재도전 가능한 퀘스트인지.

    public RewardAssets _clearReward;                       // 보상.

    public string _explain;                                 // 설명.

    public QuestScript()
    {
    }

    /// <summary>
    /// Sets the defaults used when an attribute is absent: replay enabled, direct processing off,
    /// empty strings, QuestType.None and a new empty reward.
    /// </summary>
    public void Reset()
    {
        _questIndex = 0;
        _questIndexName = string.Empty;
        _questName = string.Empty;

        _type = QuestType.None;

        _directProcess = false;
        _enableReplay = true;

        _clearReward = new RewardAssets();

        _explain = string.Empty;
    }

    /// <summary>
    /// The reward is not assigned by reference; this instance's own reward, created first if null,
    /// is passed to RewardAssets.Copy together with the source's reward.
    /// </summary>
    public void CopyData(QuestScript data)
    {
        _questIndex = data._questIndex;
        _questIndexName = data._questIndexName;
        _questName = data._questName;

        _type = data._type;

        _directProcess = data._directProcess;
        _enableReplay = data._enableReplay;

        if (_clearReward == null)
        {
            _clearReward = new RewardAssets();
        }

        RewardAssets.Copy(_clearReward, data._clearReward);

        _explain = data._explain;
    }

    public static void LoadScript(string fileName, Dictionary<int, QuestScript> list, Dictionary<QuestType, List<QuestScript>> listByType, SortedDictionary<string, QuestScript> listByIndexName)
    {
        TextAsset file = Resources.Load(fileName) as TextAsset;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(file.text);

        XmlNode root = xmlDoc.SelectSingleNode("ROOT");

        for (int i = 0; i < root.ChildNodes.Count; ++i )
        {
            XmlNode node = root.ChildNodes[i];
            QuestScript questScript = LoadXmlData(node);
            // GetText returns null for a key missing from the text tables and the literal "None"
            // for the key "None".
            questScript._questName = ScriptManager.Instance.GetText(questScript._questIndexName);

            // Dictionary.Add throws ArgumentException on a repeated quest index; the same holds
            // for repeated index names at the last Add.
            list.Add(questScript._questIndex, questScript);

            // Per-type lists are created on first use, and each keeps the quests of its type in
            // file order.
            if (listByType.ContainsKey(questScript._type) == false)
            {
                List<QuestScript> listData = new List<QuestScript>();
                listByType[questScript._type] = listData;
            }
            listByType[questScript._type].Add(questScript);

            listByIndexName.Add(questScript._questIndexName, questScript);
        }
    }


    /// <summary>
    /// Fields whose attribute is absent keep the Reset defaults. Unknown attributes and child
    /// elements are logged and ignored, while malformed values make int.Parse, bool.Parse or
    /// Enum.Parse throw.
    /// </summary>
    private static QuestScript LoadXmlData(XmlNode node)
    {
        QuestScript script = new QuestScript();
        script.Reset();

        for (int i = 0; i < node.Attributes.Count; ++i)
        {
            XmlAttribute attribute = node.Attributes[i];
            switch (attribute.Name)
            {
                case "QuestIndex":
                    script._questIndex = int.Parse(attribute.Value);
                    break;

                case "QuestIndexName":
                    script._questIndexName = attribute.Value;
                    break;

                case "Type":
                    // Enum.Parse matches member names case-sensitively, also accepts numeric
                    // strings, and throws on an unknown name.
                    script._type = (QuestType)System.Enum.Parse(typeof(QuestType), attribute.Value);
                    break;

                case "StartQuest":
                    script._startQuest = bool.Parse(attribute.Value);
                    break;

                case "EnableReplay":
                    script._enableReplay = bool.Parse(attribute.Value);
                    break;
                    
                case "DirectProcess":
                    script._directProcess = bool.Parse(attribute.Value);
                    break;

                default:
                    Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
                    break;
            }
        }

        for (int i = 0; i < node.ChildNodes.Count; ++i)
        {
            XmlNode childNode = node.ChildNodes[i];
            switch (childNode.Name)
            {
                case "ClearReward":
                    LoadClearRewardXmlData(childNode, script);
                    break;

                default:
                    Debug.Log(string.Format("Invalid XmlNode name={0}", childNode.Name));
                    break;
            }
        }

        return script;
    }

    /// <summary>
    /// Each ItemList child with both ItemIndex and ItemNum nonzero adds one item to the reward.
    /// Other elements and entries with a zero or missing value are logged and skipped; for example,
    /// ItemIndex="5" without ItemNum leaves itemNum 0 and is skipped.
    /// </summary>
    private static void LoadClearRewardXmlData(XmlNode node, QuestScript script)
    {
        for (int i = 0; i < node.ChildNodes.Count; ++i)
        {
            XmlNode childNode = node.ChildNodes[i];

            if (childNode.Name != "ItemList")
            {
                Debug.Log(string.Format("LoadClearRewardXmlData!! name={0}", childNode.Name));
                continue;
            }

            int itemIndex = 0;
            int itemNum = 0;

            for (int k = 0; k < childNode.Attributes.Count; ++k)
            {
                XmlAttribute attribute = childNode.Attributes[k];
                switch (attribute.Name)
                {
                    case "ItemIndex":
                        itemIndex = int.Parse(attribute.Value);
                        break;

                    case "ItemNum":
                        itemNum = int.Parse(attribute.Value);
                        break;

                    default:
                        Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
                        break;
                }
            }

            if (itemIndex == 0 || itemNum == 0)
            {
                Debug.Log(string.Format("LoadClearRewardXmlData!! itemIndex={0}, itemNum={1}", itemIndex, itemNum));
                continue;
            }

            if (script._clearReward == null)
            {
                script._clearReward = new RewardAssets();
            }

            script._clearReward.AddItem(itemIndex, itemNum);
        }

    }
}
