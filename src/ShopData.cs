/*
 * Keeps the shop's refresh counters, last refresh time and a grid of event-shop slots in one
 * ShopSaveData record, persisted through Util's binary-format store under the NewShopSaveData key.
 * ShopData caches that record in FirstSettingAfterPlay, which must run before any method that
 * reads the cache without reloading. Those are the XML export, the slot count and list getters,
 * ResetEventShop and the bounds check in AddEventShop. Most mutators reload the record, change one
 * value and save it back, leaving the reloaded record cached. GoogleSaveData and GoogleLoadData
 * move the record into and out of a Shop XML element.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShopSaveData
{
    /// <summary>
    /// Starts at 3 in a new record, counts down through UseFreeRefreshNum, and goes back to 3
    /// through ResetRefresh.
    /// </summary>
    public int _freeShopRefreshNum;

    /// <summary>
    /// Counts up through UseRefreshNum and is read through the useRefresh property.
    /// </summary>
    public int _useGoldRefresh;

    public int _useCrystalRefresh;

    public bool _enableRefresh;

    /// <summary>
    /// The outer index is a ShopCategory value and the inner index is a slot, with null meaning an
    /// empty slot; a new record has 8 categories of 12 slots each.
    /// </summary>
    public EventShopData[][] _eventShopList;

    public int freeShopRefreshNum
    {
        get
        {
            return _freeShopRefreshNum;
        }
    }
    public int useRefresh
    {
        get
        {
            return _useGoldRefresh;
        }
    }
    public int useCrystalRefresh
    {
        get
        {
            return _useCrystalRefresh;
        }
    }
    public bool enableRefresh
    {
        get
        {
            return _enableRefresh;
        }
    }
    public TimeData lastRefreshShopTime
    {
        get
        {
            return _lastRefreshShopTime;
        }
    }
    public EventShopData[][] eventShopList
    {
        get
        {
            return _eventShopList;
        }
    }

    public TimeData _lastRefreshShopTime;
}
[System.Serializable]
public class EventShopData
{
    /// <summary>
    /// One slot's entry: shop index, discount and remaining sell count. CopyData copies all three
    /// from another entry.
    /// </summary>
    public int _shopIndex;
    public int _discount;
    public int _sellNum;

    public void CopyData(EventShopData originData)
    {
        _shopIndex = originData._shopIndex;
        _discount = originData._discount;
        _sellNum = originData._sellNum;
    }
}
public class ShopData
{
    ShopSaveData m_saveData;

    public void FirstSettingAfterPlay()
    {
        //Shop에 대한 정보를 지워 두어야.. 한다.
        if (Util.IsBinaryFormat("ShopSaveData"))
            Util.DeleteBinaryFormat("ShopSaveData");
        if (Util.IsBinaryFormat("NumShopRefreshCrystal"))
            Util.DeleteBinaryFormat("NumShopRefreshCrystal");

        m_saveData = LoadShopData();
    }

    public void GoogleSaveData(ref System.Xml.XmlDocument doc, ref System.Xml.XmlNode rootNode)
    {
        System.Xml.XmlElement shopElement = doc.CreateElement("Shop");

        shopElement.SetAttribute("FreeNum", m_saveData._freeShopRefreshNum.ToString());
        shopElement.SetAttribute("GoldNum", m_saveData._useGoldRefresh.ToString());
        shopElement.SetAttribute("CrystalNum", m_saveData._useCrystalRefresh.ToString());
        shopElement.SetAttribute("Refresh", m_saveData._enableRefresh.ToString());
        // Only totalSeconds is exported; TimeData is a struct, so it is never null here.
        shopElement.SetAttribute("Time", m_saveData._lastRefreshShopTime.totalSeconds.ToString());

        for (int count = 0; count < m_saveData._eventShopList.Length; count++)
        {
            System.Xml.XmlElement categoryElement = doc.CreateElement("Category");
            // The category is written as its enum name, which GoogleLoadData parses back with
            // Enum.Parse.
            categoryElement.SetAttribute("Index", ((ShopCategory)count).ToString());

            for (int shopCount = 0; shopCount < m_saveData._eventShopList[count].Length; shopCount++)
            {
                EventShopData data = m_saveData._eventShopList[count][shopCount];

                // Null slots are skipped, so only filled slots are exported, in order. On load,
                // each Item lands at its position among its siblings: slots [A, null, B] export as
                // A, B and come back in slots 0 and 1.
                if (data == null)
                {
                    continue;
                }
                System.Xml.XmlElement itemElement = doc.CreateElement("Item");
                itemElement.SetAttribute("Index", data._shopIndex.ToString());
                itemElement.SetAttribute("Discount", data._discount.ToString());
                itemElement.SetAttribute("SellNum", data._sellNum.ToString());
                categoryElement.AppendChild(itemElement);
            }
            shopElement.AppendChild(categoryElement);
        }
        rootNode.AppendChild(shopElement);
    }
    public void GoogleLoadData(System.Xml.XmlNode rootNode)
    {
        // Deleting the key makes LoadShopData below build a fresh default record that the XML then
        // overwrites. The deletion happens before the Shop check, so with no Shop element the
        // store is left without a record while the cache keeps its old one.
        Util.DeleteBinaryFormat("NewShopSaveData");

        System.Xml.XmlNode xmlShop = rootNode.SelectSingleNode("Shop");
        if (xmlShop == null)
            return;
        ShopSaveData data = LoadShopData();

        foreach (System.Xml.XmlAttribute attribute in xmlShop.Attributes)
        {
            switch (attribute.Name)
            {
                case "FreeNum":
                    data._freeShopRefreshNum = int.Parse(attribute.Value);
                    break;
                case "GoldNum":
                    data._useGoldRefresh = int.Parse(attribute.Value);
                    break;
                case "CrystalNum":
                    data._useCrystalRefresh = int.Parse(attribute.Value);
                    break;
                case "Refresh":
                    data._enableRefresh = bool.Parse(attribute.Value);
                    break;
                case "Time":
                    // TimeData is a struct, so this sets the value held in the fresh default save.
                    data._lastRefreshShopTime.totalSeconds = int.Parse(attribute.Value);
                    break;
                default:
                    Debug.LogError("No Name!!!");
                    break;
            }
        }

        //데이터 값은 개별 데이터로 갱신시켜준다.. 
        for (int count = 0; count < xmlShop.ChildNodes.Count; count++)
        {
            System.Xml.XmlNode category = xmlShop.ChildNodes[count];

            // The first attribute of each Category must be a ShopCategory name; Enum.Parse throws
            // on any other value.
            ShopCategory categoryIndex = (ShopCategory)System.Enum.Parse(typeof(ShopCategory), xmlShop.ChildNodes[count].Attributes[0].Value);

            for (int child = 0; child < category.ChildNodes.Count; child++)
            {
                // Any attribute missing from the Item leaves that field at 0.
                EventShopData itemData = new EventShopData();
                foreach (System.Xml.XmlAttribute attribute in category.ChildNodes[child].Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "Index":
                            itemData._shopIndex = int.Parse(attribute.Value);
                            break;
                        case "Discount":
                            itemData._discount = int.Parse(attribute.Value);
                            break;
                        case "SellNum":
                            itemData._sellNum = int.Parse(attribute.Value);
                            break;
                        default:
                            Debug.LogError("No Name!!!");
                            break;
                    }
                }
                // The child's position must be below the category's slot count, which is 12 by
                // default, or the array index throws.
                data._eventShopList[(int)categoryIndex][child] = itemData;
            }
        }
        // The record is cached and stored only after the whole element parses, so an exception
        // partway through leaves the cache unchanged.
        m_saveData = data;
        SaveShopData(data);
    }
    public void SaveShopData(ShopSaveData saveData)
    {

        Util.SaveBinaryFormat("NewShopSaveData", saveData);
    }
    public ShopSaveData LoadShopData()
    {
        object obj = Util.LoadBinaryFormat("NewShopSaveData");
        if (obj == null)
        {
            // A null load means nothing is stored: the default gets 3 free refreshes, refreshing
            // enabled and an empty 8-by-12 grid, and is saved at once.
            ShopSaveData saveData = new ShopSaveData();
            saveData._freeShopRefreshNum = 3;
            saveData._enableRefresh = true;
            int slot = 12;
            saveData._eventShopList = new EventShopData[8][];
            // Fills categories from ShopCategory.None's numeric value up to 7.
            for (int count = (int)ShopCategory.None; count < 8; count++)
            {
                saveData._eventShopList[count] = new EventShopData[slot];
            }
            SaveShopData(saveData);
            return saveData;
        }
        return (ShopSaveData)obj;
    }

    public void SetEnableRefresh(bool enableRefresh)
    {
        m_saveData = LoadShopData();
        m_saveData._enableRefresh = enableRefresh;
        SaveShopData(m_saveData);
    }

    public void ResetRefresh()
    {
        m_saveData = LoadShopData();
        m_saveData._freeShopRefreshNum = 3;
        m_saveData._useGoldRefresh = 0;
        m_saveData._useCrystalRefresh = 0;
        SaveShopData(m_saveData);
    }
    public void UseFreeRefreshNum()
    {
        m_saveData = LoadShopData();
        // Nothing stops the count at zero, so callers must check freeShopRefreshNum first. One
        // call takes 3 to 2.
        m_saveData._freeShopRefreshNum--;
        SaveShopData(m_saveData);
    }

    public void UseRefreshNum()
    {
        m_saveData = LoadShopData();
        m_saveData._useGoldRefresh++;
        SaveShopData(m_saveData);
    }

    public void UseCrystalRefreshNum()
    {
        m_saveData = LoadShopData();
        m_saveData._useCrystalRefresh++;
        SaveShopData(m_saveData);
    }

    public void SetLastRefreshTime(TimeData time)
    {
        m_saveData = LoadShopData();
        m_saveData._lastRefreshShopTime = time;
        SaveShopData(m_saveData);
    }
    //카테고리 인덱스로부터 개수를 구한단.
    public int GetEventShopNum(ShopCategory category)
    {
        return m_saveData._eventShopList[(int)category].Length;
    }

    public void ResetEventShop()
    {
        // Works on the cached record without reloading, then saves it over whatever was stored.
        for (ShopCategory count = ShopCategory.None; (int)count < 8; count++)
        {
            for (int index = 0; index < m_saveData._eventShopList[(int)count].Length; index++)
            {
                m_saveData._eventShopList[(int)count][index] = null;
            }
        }
        SaveShopData(m_saveData);
    }

    public void AddEventShop(ShopCategory category, int arrayIndex, int shopIndex, int discount, int num)
    {
        // Only the upper bound is checked, and against the cached record before the reload. An
        // index at or past the end is logged and dropped.
        if (arrayIndex >= m_saveData._eventShopList[(int)category].Length)
        {
            Debug.Log(string.Format("AffEventShop is Failed!! arrayIndex={0}", arrayIndex));
            return;
        }
        m_saveData = LoadShopData();
        EventShopData eventShopData = new EventShopData();
        eventShopData._shopIndex = shopIndex;
        eventShopData._discount = discount;
        eventShopData._sellNum = num;
        m_saveData._eventShopList[(int)category][arrayIndex] = eventShopData;

        SaveShopData(m_saveData);
    }

    public EventShopData [] GetEventShopList(ShopCategory category)
    {
        return m_saveData._eventShopList[(int)category];
    }

    public int GetEventShopSellNum(ShopCategory category, int arrayIndex)
    {
        // Reloads first. The slot must be filled, because a null entry makes the _sellNum read
        // throw.
        m_saveData = LoadShopData();
        EventShopData data = m_saveData._eventShopList[(int)category][arrayIndex];
        return data._sellNum;
    }

    public void BuyShop(ShopCategory category, int arrayIndex)
    {
        m_saveData = LoadShopData();
        EventShopData data = m_saveData._eventShopList[(int)category][arrayIndex];
        // EventShopData is a class, so the decrement changes the entry inside the reloaded record,
        // and the assignment puts the same reference back. The count has no floor at zero.
        data._sellNum--;
        m_saveData._eventShopList[(int)category][arrayIndex] = data;
        SaveShopData(m_saveData);
    }

    public ShopSaveData GetShopSaveData()
    {
        // Returns the live cached record, not a copy.
        return m_saveData;
    }
}
