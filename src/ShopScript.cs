/*
 * Builds ShopScript entries from an XML asset whose ROOT children each describe one shop item
 * through attributes. LoadXmlData starts each entry from Reset defaults and overwrites only the
 * attributes present. LoadScript registers the entry by index and appends it to a per-category
 * list. CopyData copies every field from another entry.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ShopScript
{
    public string _shopIndexName;                   // IndexName.
    public int _shopIndex;                      // 인덱스.
    public ShopCategory _shopCategory;          // 카테고리.
    public int _requireIndex;                   // 요구 재화 인덱스.
    public float _requireNum;                    // 요구 재화 수량.
    public int _buyIndex;                       // 구매 인덱스.
    public int _buyNum;                         // 구매 수량.
    public bool _openShop;                      // 오픈 여부.

    //------------------------------------------------------------
    public ShopScript()
    {
    }

    public void Reset()
    {
        _shopIndexName = string.Empty;
        _shopIndex = 0;
        _shopCategory = ShopCategory.None;
        _requireIndex = 0;
        _requireNum = 0;
        _buyIndex = 0;
        _buyNum = 0;
        // The shop is open by default, so an entry without an OpenShop attribute counts as open.
        _openShop = true;
    }

    public void CopyData(ShopScript copyScript)
    {
        this._shopIndexName = copyScript._shopIndexName;
        this._shopIndex = copyScript._shopIndex;
        this._shopCategory = copyScript._shopCategory;
        this._requireIndex = copyScript._requireIndex;
        this._requireNum = copyScript._requireNum;
        this._buyIndex = copyScript._buyIndex;
        this._buyNum = copyScript._buyNum;
        this._openShop = copyScript._openShop;
    }

    public static void LoadScript(string fileName, Dictionary<int, ShopScript> list, Dictionary<ShopCategory, List<ShopScript>> listByCategory)
    {
        TextAsset file = Resources.Load(fileName) as TextAsset;

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(file.text);

        XmlNode root = xmlDoc.SelectSingleNode("ROOT");

        for (int i = 0; i < root.ChildNodes.Count; ++i)
        {
            XmlNode node = root.ChildNodes[i];
            ShopScript ssId = LoadXmlData(node);

            // Dictionary.Add throws on a repeated Index; entries without an Index attribute all
            // get 0 and so collide.
            list.Add(ssId._shopIndex, ssId);

            // Category lists are created on first use and keep entries in file order.
            if (listByCategory.ContainsKey(ssId._shopCategory) == false)
            {
                List<ShopScript> listData = new List<ShopScript>();
                listByCategory[ssId._shopCategory] = listData;
            }
            listByCategory[ssId._shopCategory].Add(ssId);
        }
    }

    private static ShopScript LoadXmlData(XmlNode node)
    {
        ShopScript script = new ShopScript();
        script.Reset();

        for (int i = 0; i < node.Attributes.Count; ++i)
        {
            XmlAttribute attribute = node.Attributes[i];
            switch (attribute.Name)
            {
                case "Index":
                    script._shopIndex = int.Parse(attribute.Value);
                    break;

                case "IndexName":
                    script._shopIndexName = attribute.Value;
                    break;

                case "Category":
                    // Category names match case-sensitively; an unknown name throws.
                    script._shopCategory = (ShopCategory)System.Enum.Parse(typeof(ShopCategory), attribute.Value);
                    break;

                case "RequireIndex":
                    script._requireIndex = int.Parse(attribute.Value);
                    break;

                case "RequireNum":
                    // Invariant culture makes "1.5" read as 1.5 whatever the device's decimal
                    // separator is.
                    script._requireNum = float.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture);
                    break;

                case "BuyIndex":
                    script._buyIndex = int.Parse(attribute.Value);
                    break;

                case "BuyNum":
                    script._buyNum = int.Parse(attribute.Value);
                    break;

                case "OpenShop":
                    script._openShop = bool.Parse(attribute.Value);
                    break;

                default:
                    // Unknown attributes are logged and otherwise ignored.
                    Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
                    break;
            }
        }

        return script;
    }

}
