/*
 * A condition that is satisfied while the inventory lacks what the XML lists. Parsing matches
 * HaveItemCondition: children are split into per-type counts and a RewardAssets bundle.
 * CheckAssets returns false as soon as anything listed is held. The result is stored on Init and
 * on each GainItem message, and CheckSatisfyConditionYet recomputes it fresh, so the value can
 * change in either direction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// 
/// class : LackItemCondition
/// 
/// 설 명 : 아이템이 부족할 때 조건
/// 
///////////////////////////////////////////////////////////////////////////////////////////////////
public class LackItemCondition : ActiveCondition
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    RewardAssets m_assets;                                          // 목표 아이템들
    /// <summary>
    /// If any type is listed, only these types are checked and m_assets is ignored.
    /// </summary>
    Dictionary<ItemType, int> m_typeList = new Dictionary<ItemType, int>();     // 아이템 종류들

    // Constructors
    public LackItemCondition()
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
                        type = (ItemType)System.Enum.Parse(typeof(ItemType), attr.Value);
                        break;
                    case "Num":
                        num = int.Parse(attr.Value);
                        break;
                    default:
                        Debug.Log(string.Format("Invalid ParseFirstClearReward {0}", attr.Name));
                        break;
                }
            }

            // A Type makes this entry a per-type count. Otherwise the ItemIndex name is converted
            // and added to the bundle.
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
        // The result is true only if no listed type is held in its count. For example, {A:3, B:1}
        // with 2 of A and 1 of B gives false because of B.
        if (0 != m_typeList.Count)
        {
            foreach (KeyValuePair<ItemType, int> pair in m_typeList)
            {
                if (UserInfo.Instance.invenData.IsHaveItem(pair.Key, pair.Value))
                    return false;
            }

            return true;
        }
        else
        {
            // With no types listed, holding the whole bundle is what makes the condition fail.
            if (UserInfo.Instance.invenData.IsHaveItem(m_assets))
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
    public void AddItemType(ItemType type, int num)
    {
        // Dictionary.Add throws on a duplicate type.
        m_typeList.Add(type, num);
    }
}
