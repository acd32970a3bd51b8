/*
 * Lets the player pick two runes of one grade from a list of owned runes, previews the rune their
 * composition would give, and on confirmation uses up both runes plus the shown gold and soul.
 * OpenPanel builds the list with a click delegate that leads to EnhanceClickMaterial. That method
 * fills the two material slots and gives each slot a cancel delegate that leads to
 * EnhanceCancelMaterial. The state these methods share is the grade lock m_compositeGrade, the
 * slots' array indices (-1 means empty) and the preview rune m_compositeRune. The cost, the button
 * and the preview all follow from that state. RuneCompositeOK sits behind the button, which is
 * enabled only when both slots are filled and both costs are covered.
 */
using System.Collections.Generic;

public class CompositeRunePanel : GuiPanel
{
    /// <summary>
    /// 현재 합성하려고 하는 재료의 급.
    /// 재료로 장착된 룬의 급이 바뀔 수 있기 때문에 명시해줘서 체크해준다.
    /// </summary>
    private ItemGrade m_compositeGrade = ItemGrade.None;
    /// <summary>
    /// 합성시 필요한 골드
    /// </summary>
    public ItemIcon m_goldIcon = null;
    /// <summary>
    /// 합성시 필요한 영혼
    /// </summary>
    public ItemIcon m_soulIcon = null;
    /// <summary>
    ///  합성 버튼
    /// </summary>
    public CustomButton m_compositeButton = null;

    // 아이콘 버튼 클릭시 실행되는 딜리게이트.(재료장착 이펙트 붙임.)
    private ClickEnhanceRuneIcon m_clickMaterialIcon = null;
    // 재료장비를 장착해제시 실행되는 딜리게이트.
    private ClickEnhanceRuneIcon m_cancelMaterialIcon = null;
    //재료로 사용할 룬들
    public EnhanceRuneIcon[] m_materialList = new EnhanceRuneIcon[2];
    //재료로 사용할 룬들의 정보.
    public EnhanceRuneStatusGrid[] m_materialStatList = new EnhanceRuneStatusGrid[2];
    //결과로 얻게될 룬
    public EnhanceRuneIcon m_resultIcon = null;
    //결과룬의 정보
    public EnhanceRuneStatusGrid m_resultRuneStat = null;
    //합성 할 룬 그리드
    public UIGrid m_enhanceRuneGrid = null;

    /// <summary>
    /// Scroll panel that holds the rune grid; its position is reset before the list is built on
    /// open and again after a composition.
    /// </summary>
    public UIPanel m_dragPanel = null;

    // 합성해서 얻어낸 룬.
    private EnhanceRuneSaveData m_compositeRune = new EnhanceRuneSaveData();

    /// <summary>
    /// Creates the two delegates only the first time and reuses them on later openings, so grid
    /// icons and slots always call back into this instance. The grade lock is not cleared here;
    /// ClosePanel clears it, and so does emptying every slot.
    /// </summary>
    public void OpenPanel()
    {
        ShowPanel();
        if (m_clickMaterialIcon == null)
        {
            m_clickMaterialIcon = new ClickEnhanceRuneIcon(this.EnhanceClickMaterial);
        }
        if (m_cancelMaterialIcon == null)
        {
            m_cancelMaterialIcon = new ClickEnhanceRuneIcon(this.EnhanceCancelMaterial);
        }

        // Both material slots and the preview start empty; Reset sets a slot's array index to -1,
        // which GetNumSetting counts as unfilled.
        m_materialList[0].Reset();
        m_materialStatList[0].SetActive(false);

        m_materialList[1].Reset();
        m_materialStatList[1].SetActive(false);

        m_resultIcon.Reset();
        m_resultRuneStat.SetActive(false);

        //합성 재료와 버튼 설정.
        m_goldIcon.SetIcon(Util.ChangeFromItemNameToItemIndex("Gold"), 0, null);
        // Like gold above, soul starts with a count of zero; EnhanceClickMaterial sets the real
        // cost once a grade is locked.
        m_soulIcon.SetIcon(Util.ChangeFromItemNameToItemIndex("Soul"), 0, null);

        Util.ResetDragPanelPosition(m_dragPanel);
        // Grid icons get the click delegate, so tapping an owned rune goes to
        // EnhanceClickMaterial.
        SettingEnhanceRuneList(m_enhanceRuneGrid, m_clickMaterialIcon);
        // The button stays off until both slots are filled and the player can pay for them.
        m_compositeButton.SetEnable(false);
    }

    /// <summary>
    /// Destroys the grid icons so the next OpenPanel builds a fresh list, and unlocks the grade.
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();
        Util.RemoveGridChild(m_enhanceRuneGrid);
        m_compositeGrade = ItemGrade.None;
    }

    // 재료 클릭했을 때
    public void EnhanceClickMaterial(EnhanceRuneIcon currIcon, int arrayIndex)
    {
        // Looks up the clicked rune's saved data by its array index; every check below and the
        // stats grid use it.
        EnhanceRuneSaveData enhanceData = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex);

        // A selected grid icon means this rune already sits in a slot, so the click toggles it
        // off: the slot holding the same array index is found and emptied through the cancel path.
        if (currIcon._select)
        {
            EnhanceRuneIcon findMaterial = null;

            for (int i = 0; i < m_materialList.Length; i++)
            {
                if (m_materialList[i]._arrayIndex != arrayIndex)
                {
                    continue;
                }

                findMaterial = m_materialList[i];
                break;
            }

            EnhanceCancelMaterial(findMaterial, findMaterial._arrayIndex);
            return;
        }

        // With both slots full, further picks are ignored without a message.
        if (IsCompleteSetting() == true)
            return;

        // A rune with a second main status is already a composition result and is refused as a
        // material.
        if (enhanceData._mainStatus[1] != null)
        {
            PopupInfo.Instance.SetTextIndex("EnhanceError1");
            return;
        }

        // Level-zero runes are refused; SettingEnhanceRuneList also leaves them out of the list.
        if (enhanceData._mainStatus[0]._level == 0)
        {
            PopupInfo.Instance.SetTextIndex("EnhanceError4");
            return;
        }

        // The first material locks the grade and later ones must match it; for example, a High
        // first pick followed by a Normal pick shows EnhanceError2.
        if (m_compositeGrade == ItemGrade.None)
        {
            m_compositeGrade = enhanceData._itemGrade;
        }
        else
        {
            if (m_compositeGrade != enhanceData._itemGrade)
            {
                PopupInfo.Instance.SetTextIndex("EnhanceError2");
                return;
            }
        }

        // Fills the lowest empty slot. Slot 0 supplies the preview's first main status and its
        // support status, while slot 1 supplies only the second main status.
        for (int i = 0; i < m_materialList.Length; i++)
        {
            if (m_materialList[i].IsSetting())
                continue;

            m_materialList[i].SetIcon(arrayIndex, m_cancelMaterialIcon);
            m_materialStatList[i].SetActive(true);
            m_materialStatList[i].SetEnhanceStatus(enhanceData);
            break;
        }

        // Marks the grid icon so that the next click on it cancels instead of adding.
        currIcon._select = true;

        // The cost depends only on the locked grade and is shown from the first pick onward.
        switch (m_compositeGrade)
        {
            case ItemGrade.Normal:
                m_goldIcon.SetNum(10000);
                m_soulIcon.SetNum(4000);
                break;
            case ItemGrade.High:
                m_goldIcon.SetNum(100000);
                m_soulIcon.SetNum(40000);
                break;
            case ItemGrade.Highest:
                m_goldIcon.SetNum(200000);
                m_soulIcon.SetNum(80000);
                break;
        }

        // Once both slots are filled, the cost is checked against the inventory and the preview
        // rune is built.
        if (IsCompleteSetting() == true)
        {
            // Set when either cost is not covered; each short icon is flagged on its own, and the
            // button stays off.
            bool bMaterial = false;
            if (UserInfo.Instance.invenData.IsHaveItem(m_goldIcon._itemIndex, m_goldIcon._itemNum) == false)
            {
                m_goldIcon.LackAsset(true);
                bMaterial = true;
            }
            else
            {
                m_goldIcon.LackAsset(false);
            }

            if (UserInfo.Instance.invenData.IsHaveItem(m_soulIcon._itemIndex, m_soulIcon._itemNum) == false)
            {
                m_soulIcon.LackAsset(true);
                bMaterial = true;
            }
            else
            {
                m_soulIcon.LackAsset(false);
            }

            if (bMaterial == false)
            {
                m_compositeButton.SetEnable(true);
            }
            else
            {
                m_compositeButton.SetEnable(false);
            }

            // The result's item index comes from the locked grade, so the result keeps the
            // materials' grade.
            m_compositeRune._itemIndex = Util.GetEnhanceRuneItemIndexByGrade(m_compositeGrade);
            m_compositeRune._itemGrade = m_compositeGrade;

            // Slot 0's main status becomes the result's first main status, copied into a new
            // status object.
            EnhanceRuneSaveData saveData = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(m_materialList[0]._arrayIndex);

            EnhanceRuneStatusData runeMain = new EnhanceRuneStatusData();
            runeMain._status = saveData._mainStatus[0]._status;
            runeMain._level = saveData._mainStatus[0]._level;

            m_compositeRune._mainStatus[0] = runeMain;

            // Slot 1's main status becomes the result's second main status, which makes the result
            // show the lock sprite and be refused as a later material.
            EnhanceRuneSaveData material = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(m_materialList[1]._arrayIndex);

            EnhanceRuneStatusData materialStatus = new EnhanceRuneStatusData();
            materialStatus._status = material._mainStatus[0]._status;
            materialStatus._level = material._mainStatus[0]._level;

            m_compositeRune._mainStatus[1] = materialStatus;

            // The level taken off the first main status is capped at 5, and the result is floored
            // at 0. Main level 8 with material level 7 gives 8 - 5 = 3; main level 3 with material
            // level 6 gives 3 - 5 = -2, which is stored as 0.
            if(materialStatus._level > 5)
            {
                materialStatus._level = 5;
            }

            runeMain._level -= materialStatus._level;

            if(runeMain._level < 0)
            {
                runeMain._level = 0;
            }

            // Only slot 0's support status carries over; slot 1's support is not used.
            if (saveData._supportStatus[0] != null)
            {
                EnhanceRuneStatusData runeSupport = new EnhanceRuneStatusData();
                runeSupport._status = saveData._supportStatus[0]._status;
                runeSupport._level = saveData._supportStatus[0]._level;

                m_compositeRune._supportStatus[0] = runeSupport;
            }

            // The preview icon gets no click delegate, so tapping it does nothing.
            m_resultIcon.SetIcon(m_compositeRune, null);
            m_resultRuneStat.SetActive(true);
            m_resultRuneStat.SetEnhanceStatus(m_compositeRune);
        }
    }

    /// <summary>
    /// Empties the slot holding arrayIndex, unselects the matching grid icon and clears the
    /// preview; an index of -1 means an already empty slot and is ignored. It is called by a slot's
    /// delegate, by a repeated grid click and by RuneCompositeOK.
    /// </summary>
    public void EnhanceCancelMaterial(EnhanceRuneIcon currIcon, int arrayIndex)
    {
        if (arrayIndex == -1)
            return;

        for (int i = 0; i < m_materialList.Length; i++)
        {
            if (m_materialList[i]._arrayIndex != arrayIndex)
            {
                continue;
            }

            m_materialList[i].Reset();
            m_materialStatList[i].SetActive(false);

        }

        // With both slots empty, the grade lock and the shown cost are released, so any grade can
        // be picked next.
        if (GetNumSetting() == 0)
        {
            m_compositeGrade = ItemGrade.None;

            m_goldIcon.SetNum(0);
            m_soulIcon.SetNum(0);
            m_goldIcon.LackAsset(false);
            m_soulIcon.LackAsset(false);
        }

        // Finds the grid icon for the same rune so that it can be picked again.
        for (int i = 0; i < m_enhanceRuneGrid.transform.childCount; i++)
        {
            EnhanceRuneIcon enhanceRuneIcon = m_enhanceRuneGrid.GetChild(i).GetComponent<EnhanceRuneIcon>();

            if (enhanceRuneIcon._arrayIndex == arrayIndex)
            {
                enhanceRuneIcon._select = false;
                break;
            }
        }

        // With a slot now empty the set is incomplete, so the button and the preview are always
        // cleared.
        m_compositeButton.SetEnable(false);

        m_resultIcon.Reset();
        m_resultRuneStat.SetActive(false);
        m_compositeRune.Reset();
    }

    /// <summary>
    /// Uses up both material runes and the gold and soul counts on the cost icons, then shows the
    /// preview rune in the gain panel.
    /// </summary>
    public void RuneCompositeOK()
    {
        for (int i = 0; i < m_materialList.Length; i++)
            UserInfo.Instance.enhanceRuneData.UseItem(m_materialList[i]._arrayIndex);

        UserInfo.Instance.invenData.UseItem(m_goldIcon._itemIndex, m_goldIcon._itemNum);
        UserInfo.Instance.invenData.UseItem(m_soulIcon._itemIndex, m_soulIcon._itemNum);

        LaboratoryPanel.Instance.m_gainEnhanceRunePanel.OpenPanel(m_compositeRune);

        // Each slot is emptied as a cancel does, which also frees the grade and clears the cost.
        for (int i = 0; i < m_materialList.Length; i++)
        {
            EnhanceCancelMaterial(m_materialList[i], m_materialList[i]._arrayIndex);
        }

        // The list is rebuilt because the used runes should no longer be offered.
        Util.RemoveGridChild(m_enhanceRuneGrid);
        Util.ResetDragPanelPosition(m_dragPanel);
        SettingEnhanceRuneList(m_enhanceRuneGrid, m_clickMaterialIcon);

        m_resultIcon.Reset();
        m_resultRuneStat.SetActive(false);
        m_compositeRune.Reset();

        m_compositeButton.SetEnable(false);
    }

    /// <summary>
    /// Fills the grid with icons for owned runes that can be materials, grouped by grade and,
    /// within a grade, by the name of the main status.
    /// </summary>
    public void SettingEnhanceRuneList(UIGrid grid, ClickEnhanceRuneIcon delegateClickIcon)
    {
        // One bucket per grade; the grade's value minus one picks the bucket, so rune grades must
        // have the values 1 to 3.
        SortedDictionary<string, List<int>>[] enhanceRuneSortList = new SortedDictionary<string, List<int>>[3];

        for (int i = 0; i < enhanceRuneSortList.Length; i++)
        {
            if (enhanceRuneSortList[i] == null)
                enhanceRuneSortList[i] = new SortedDictionary<string, List<int>>();
        }

        Dictionary<int, EnhanceRuneSaveData>.Enumerator enumerator = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneList().GetEnumerator();

        while (enumerator.MoveNext())
        {
            EnhanceRuneSaveData saveData = enumerator.Current.Value;

            // Composition results and level-zero runes are skipped, matching the checks in
            // EnhanceClickMaterial.
            if (saveData.IsComposite() == true)
                continue;
            
            if (saveData.IsLevelZero() == true)
            {
                continue;
            }

            string key = Util.StatusIndexToString(saveData._mainStatus[0]._status);

            if (enhanceRuneSortList[((int)saveData._itemGrade) - 1].ContainsKey(key) == false)
            {
                List<int> arrayIndexList = new List<int>();
                enhanceRuneSortList[((int)saveData._itemGrade) - 1].Add(key, arrayIndexList);
            }

            enhanceRuneSortList[((int)saveData._itemGrade) - 1][key].Add(enumerator.Current.Key);
        }

        // Buckets are emitted from the last index down, so the grade with the highest value comes
        // first; within a bucket, keys come out in the SortedDictionary's default string order.
        for (int i = enhanceRuneSortList.Length - 1; i >= 0; i--)
        {
            SortedDictionary<string, List<int>>.Enumerator e = enhanceRuneSortList[i].GetEnumerator();

            while (e.MoveNext())
            {
                for (int j = 0; j < e.Current.Value.Count; j++)
                {
                    UnityEngine.GameObject cloneGo = ResourceManager.Instance.ClonePrefab("EnhanceRuneIcon");
                    EnhanceRuneIcon runeIcon = cloneGo.GetComponent<EnhanceRuneIcon>();
                    runeIcon.SetIcon(e.Current.Value[j], delegateClickIcon);
                    Util.AddGridChild(cloneGo, grid);
                }
            }
        }

        // The temporary lists and buckets are emptied once every icon holds its own index.
        for (int i = 0; i < enhanceRuneSortList.Length; i++)
        {
            SortedDictionary<string, List<int>>.Enumerator e = enhanceRuneSortList[i].GetEnumerator();

            while (e.MoveNext())
            {
                for (int j = 0; j < e.Current.Value.Count; j++)
                {
                    e.Current.Value.Clear();
                }
            }

            enhanceRuneSortList[i].Clear();
            enhanceRuneSortList[i] = null;
        }

        enhanceRuneSortList = null;

        // Asks the grid to lay out the newly added children.
        grid.repositionNow = true;
    }

    /// <summary>
    /// Counts the slots whose array index is not -1.
    /// </summary>
    private int GetNumSetting()
    {
        int nSetting = 0;

        for (int i = 0; i < m_materialList.Length; i++)
        {
            if (m_materialList[i].IsSetting())
                nSetting++;
        }

        return nSetting;
    }

    /// <summary>
    /// True only when both slots are filled.
    /// </summary>
    private bool IsCompleteSetting()
    {
        if (GetNumSetting() == 2)
        {
            return true;
        }

        return false;
    }
}
