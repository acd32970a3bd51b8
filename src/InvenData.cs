using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The inventory: action points, and one stack per item under its own key, listed in "InvenList".
/// Gold, soul and crystal are items too. A gain sends GainItem and counts toward the acquired-item
/// totals; a use sends UseItem.
/// </summary>
public class InvenData
{
    public InvenData()
    {
    }

    // 처음 시작할 때 행동력은 가득 차 있다.
    public void FirstSettingAfterPlay()
    {
        if (Util.LoadBinaryFormat("ActionPoint") == null)
            Util.SaveBinaryFormat("ActionPoint", UserInfo.Instance.playerData.maxActionPoint);
    }

    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
        XmlElement invenElement = doc.CreateElement("Inven");
        invenElement.SetAttribute("ActionPoint", actionPoint.ToString());

        List<int> invenList = LoadInvenList();
        for (int i = 0; i < invenList.Count; ++i)
        {
            XmlElement itemElement = doc.CreateElement("Item");
            itemElement.SetAttribute("Index", invenList[i].ToString());
            itemElement.SetAttribute("Num", GetItemNum(invenList[i]).ToString());
            invenElement.AppendChild(itemElement);
        }

        rootNode.AppendChild(invenElement);
    }

    /// <summary>
    /// Deletes the local inventory first; without an "Inven" element the next set-up starts with
    /// full action points and no items.
    /// </summary>
    public void GoogleLoadData(XmlNode rootNode)
    {
        List<int> invenList = LoadInvenList();
        for (int i = 0; i < invenList.Count; ++i)
            Util.DeleteBinaryFormat(string.Format("InvenSaveData_{0}", invenList[i]));
        Util.DeleteBinaryFormat("InvenList");
        Util.DeleteBinaryFormat("ActionPoint");

        XmlNode invenNode = rootNode.SelectSingleNode("Inven");
        if (invenNode == null)
            return;

        Util.SaveBinaryFormat("ActionPoint", int.Parse(invenNode.Attributes["ActionPoint"].Value));
        foreach (XmlNode itemNode in invenNode.ChildNodes)
            SaveItemNum(int.Parse(itemNode.Attributes["Index"].Value), int.Parse(itemNode.Attributes["Num"].Value));
    }

    // 행동력.
    #region
    public int actionPoint
    {
        get
        {
            object obj = Util.LoadBinaryFormat("ActionPoint");
            if (obj == null)
                return 0;

            return (int)obj;
        }
    }

    public void ChangeActionPoint(int value)
    {
        Util.SaveBinaryFormat("ActionPoint", actionPoint + value);
    }

    // 최대치까지 채운다. 최대치를 넘는 행동력은 줄이지 않는다.
    public void RefillActionPoint()
    {
        int maxActionPoint = UserInfo.Instance.playerData.maxActionPoint;
        if (actionPoint < maxActionPoint)
            Util.SaveBinaryFormat("ActionPoint", maxActionPoint);
    }
    #endregion
    // 행동력.

    // 아이템.
    #region
    public List<int> LoadInvenList()
    {
        object obj = Util.LoadBinaryFormat("InvenList");
        if (obj == null)
            return new List<int>();

        return (List<int>)obj;
    }

    // 없는 아이템은 null.
    public InvenSaveData LoadInvenData(int itemIndex)
    {
        return (InvenSaveData)Util.LoadBinaryFormat(string.Format("InvenSaveData_{0}", itemIndex));
    }

    public int GetItemNum(int itemIndex)
    {
        InvenSaveData saveData = LoadInvenData(itemIndex);
        if (saveData == null)
            return 0;

        return saveData.num;
    }

    /// <summary>
    /// Stores the count; a stack that runs out leaves the list unless its item is marked DontRemove
    /// (gold, soul, crystal).
    /// </summary>
    void SaveItemNum(int itemIndex, int num)
    {
        string key = string.Format("InvenSaveData_{0}", itemIndex);
        List<int> invenList = LoadInvenList();
        if (num <= 0 && !ScriptManager.Instance.GetItemScript(itemIndex)._dontRemove)
        {
            invenList.Remove(itemIndex);
            Util.DeleteBinaryFormat(key);
        }
        else
        {
            if (!invenList.Contains(itemIndex))
                invenList.Add(itemIndex);

            InvenSaveData saveData = new InvenSaveData();
            saveData.itemIndex = itemIndex;
            saveData.num = num;
            Util.SaveBinaryFormat(key, saveData);
        }
        Util.SaveBinaryFormat("InvenList", invenList);
    }

    public void GainItem(int itemIndex, int num)
    {
        SaveItemNum(itemIndex, GetItemNum(itemIndex) + num);
        UserInfo.Instance.achivementData.AddAcquireItem(itemIndex, num);

        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.GainItem, itemIndex, num);
    }

    // 보상의 아이템을 모두 얻는다.
    public void GainItem(RewardAssets assets)
    {
        for (int i = 0; i < assets._itemList.Count; ++i)
            GainItem(assets._itemList[i]._itemIndex, assets._itemList[i]._num);
    }

    public void UseItem(int itemIndex, int num)
    {
        SaveItemNum(itemIndex, GetItemNum(itemIndex) - num);

        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.UseItem, itemIndex, num);
    }

    public void ChangeGold(int value)
    {
        ChangeItem("Gold", value);
    }

    public void ChangeSoul(int value)
    {
        ChangeItem("Soul", value);
    }

    public void ChangeCrystal(int value)
    {
        ChangeItem("Crystal", value);
    }

    // 더하면 획득, 빼면 사용. 0 이면 아무것도 하지 않는다.
    void ChangeItem(string itemName, int value)
    {
        int itemIndex = Util.ChangeFromItemNameToItemIndex(itemName);
        if (value > 0)
            GainItem(itemIndex, value);
        else if (value < 0)
            UseItem(itemIndex, -value);
    }

    public bool IsHaveItem(int itemIndex, int num)
    {
        return GetItemNum(itemIndex) >= num;
    }

    // 그 종류의 아이템을 모두 합해 num 개 이상인가.
    public bool IsHaveItem(ItemType itemType, int num)
    {
        int haveNum = 0;
        List<int> invenList = LoadInvenList();
        for (int i = 0; i < invenList.Count; ++i)
        {
            if (ScriptManager.Instance.GetItemScript(invenList[i])._itemType == itemType)
                haveNum += GetItemNum(invenList[i]);
        }

        return haveNum >= num;
    }

    // 보상의 아이템을 모두 가지고 있는가.
    public bool IsHaveItem(RewardAssets assets)
    {
        for (int i = 0; i < assets._itemList.Count; ++i)
        {
            if (!IsHaveItem(assets._itemList[i]._itemIndex, assets._itemList[i]._num))
                return false;
        }

        return true;
    }
    #endregion
    // 아이템.
}
