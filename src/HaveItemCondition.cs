/*
 * A condition that is satisfied when the player's inventory holds the listed items. ParseCondition
 * sorts each child node into either a per-type count or a specific item in a RewardAssets bundle,
 * and CheckAssets tests the inventory against them. Init and each GainItem message store the
 * result in m_satisfyCondition, while CheckSatisfyConditionYet recomputes it without storing. The
 * stored value is not latched and can go back to false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : HaveItemCondition
/// 
/// 설 명 : 아이템을 갖고 있어야 하는 조건
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class HaveItemCondition : ActiveCondition
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    RewardAssets m_assets;                                          // 목표 아이템들
    /// <summary>
    /// When this table is not empty, CheckAssets uses it alone and skips the m_assets check.
    /// </summary>
    Dictionary<ItemType, int> m_typeList = new Dictionary<ItemType, int>();     // 아이템 종류들

    // Constructors
    public HaveItemCondition()
    {
    }

    //////////////////////////////////////////////////////////////
    /// Public Method
    /// 

    // 조건을 파싱 한다.
    public override void ParseCondition(XmlNode conditionNode)
    {
        RewardAssets assets = new RewardAssets();
        for (int i = 0; i < conditionNode.ChildNodes.Count; ++i)
        {
            int num = 0;
            string itemIndex = string.Empty;
            ItemType type = ItemType.None;

            XmlNode assetsNode = conditionNode.ChildNodes[i];
            for (int j = 0; j < assetsNode.Attributes.Count; ++j)
            {
                XmlAttribute attr = assetsNode.Attributes[j];
                switch (attr.Name)
                {
                    case "ItemIndex":
                        itemIndex = attr.Value;
                        break;
                    case "Type":
                        type = (ItemType)Enum.Parse(typeof(ItemType), attr.Value);
                        break;
                    case "Num":
                        num = int.Parse(attr.Value);
                        break;
                    default:
                        Debug.Log(string.Format("Invalid ParseFirstClearReward {0}", attr.Name));
                        break;
                }
            }

            // A child with a Type goes into the type table, and its ItemIndex is ignored. A child
            // without one goes into the bundle by item index.
            if (ItemType.None != type)
            {
                AddItemType(type, num);
            }
            else
            {
                assets.AddItem(Util.ChangeFromItemNameToItemIndex(itemIndex), num);
            }
        }
        SetTargetItem(assets);
    }

    // 초기화
    public override void Init()
    {
        m_satisfyCondition = CheckAssets();
    }

    // 액션 완료 메시지
    public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
    {
        if (ActionEventMessage.GainItem != msg)
            return;

        m_satisfyCondition = CheckAssets();
    }

    // 해당 조건 달성 여부 확인
    public override bool CheckSatisfyConditionYet()
    {
        return CheckAssets();
    }

    // 재화 가진 여부 확인
    bool CheckAssets()
    {
        // Every listed type must be held in its count for a true result. For example, {A:3, B:1}
        // with 3 of A and no B gives false. With no types listed, the bundle alone decides.
        if (0 != m_typeList.Count)
        {
            foreach (KeyValuePair<ItemType, int> pair in m_typeList)
            {
                if (false == UserInfo.Instance.invenData.IsHaveItem(pair.Key, pair.Value))
                    return false;
            }

            return true;
        }
        else
        {
            if (false == UserInfo.Instance.invenData.IsHaveItem(m_assets))
                return false;

            return true;
        }
    }

    // 목표 아이템 설정
    public void SetTargetItem(RewardAssets assets)
    {
        m_assets = assets;
    }

    // 아이템 종류 추가
    public void  AddItemType(ItemType type, int num)
    {
        // Dictionary.Add throws on a second entry of the same type, so each Type may appear only
        // once per condition.
        m_typeList.Add(type, num);
    }
}
