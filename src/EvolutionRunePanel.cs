/*
 * Lets the player pick max-level runes of one grade as a main rune plus material runes and, on
 * confirmation, uses them all up for a rune of the next grade. The first pick goes to the main
 * slot and later picks go to the material slots. The locked grade m_evolutionGrade decides how
 * many material slots are shown and how many picks complete the set. Grid icons call
 * EnhanceClickMaterial and filled slots call EnhanceCancelMaterial; a repeated grid click cancels
 * through the same path. RuneEvolutionOK reads the main rune's statuses before using it up, then
 * rebuilds the list.
 */
using System.Collections.Generic;

public class EvolutionRunePanel : GuiPanel
{
    /// <summary>
    /// 현재 진화하려고 하는 재료의 급.
    /// 재료로 장착된 룬의 급이 바뀔 수 있기 때문에 명시해줘서 체크해준다.
    /// </summary>
    private ItemGrade m_evolutionGrade = ItemGrade.None;

    // 아이콘 버튼 클릭시 실행되는 딜리게이트.(재료장착 이펙트 붙임.)
    private ClickEnhanceRuneIcon m_clickMaterialIcon = null;
    // 재료장비를 장착해제시 실행되는 딜리게이트.
    private ClickEnhanceRuneIcon m_cancelMaterialIcon = null;
    //재료 레이아웃
    public UIGrid m_materialGrid;
    //메인룬과 아이콘
    public EnhanceRuneIcon m_mainmaterial = null;
    /// <summary>
    /// Stats grid for the main rune only; the material slots have none.
    /// </summary>
    public EnhanceRuneStatusGrid m_mainMaterialStatus = null;
    //재료로 사용할 룬들
    public EnhanceRuneIcon[] m_materialList = new EnhanceRuneIcon[4];
    //보유한 룬 그리드
    public UIGrid m_enhanceRuneGrid = null;

    /// <summary>
    /// Scroll panel that holds the rune grid; its position is reset on open and after an evolution.
    /// </summary>
    public UIPanel m_dragPanel = null;

    /// <summary>
    /// Enabled only once the grade's pick count is met.
    /// </summary>
    public CustomButton m_evolutionButton = null;
    /// <summary>
    /// Creates the delegates only the first time. Empties every slot and hides the material slots
    /// until a grade is locked, and clears the grade lock last.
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

        m_mainmaterial.Reset();
        m_mainMaterialStatus.SetActive(false);

        for (int i = 0; i < m_materialList.Length; i++)
        {
            m_materialList[i].Reset();
            m_materialList[i].SetActive(false);
        }

        Util.ResetDragPanelPosition(m_dragPanel);
        SettingEnhanceRuneList(m_enhanceRuneGrid, m_clickMaterialIcon);
        m_evolutionButton.SetEnable(false);
        m_evolutionGrade = ItemGrade.None;
    }

    /// <summary>
    /// Destroys the grid icons; the grade lock is cleared by the next OpenPanel.
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();
        Util.RemoveGridChild(m_enhanceRuneGrid);
        
    }

    #region 재료클릭,해제

    public void EnhanceClickMaterial(EnhanceRuneIcon currIcon, int arrayIndex)
    {
        // Saved data of the clicked rune, used for all checks and the main stats grid.
        EnhanceRuneSaveData enhanceData = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex);

        // Clicking a selected grid icon cancels that pick: the main slot is checked first by array
        // index, then the material slots.
        if (currIcon._select)
        {
            EnhanceRuneIcon findMaterial = null;

            if (currIcon._arrayIndex == m_mainmaterial._arrayIndex)
            {
                findMaterial = m_mainmaterial;
                m_mainMaterialStatus.SetActive(false);
            }
            else
            {
                for (int i = 0; i < m_materialList.Length; i++)
                {
                    if (m_materialList[i]._arrayIndex != arrayIndex)
                    {
                        continue;
                    }

                    findMaterial = m_materialList[i];
                    break;
                }
            }

            EnhanceCancelMaterial(findMaterial, findMaterial._arrayIndex);
            return;
        }

        // Picks beyond the grade's count are ignored without a message.
        if (IsCompleteSetting() == true)
            return;

        //쓸 수 없는 녀석이면 쓰로우.
        if (enhanceData._mainStatus[1] != null)
        {
            PopupInfo.Instance.SetTextIndex("EnhanceError1");
            return;
        }

        // 진화를 시킬려면 최대 레벨이어야 되요.
        if (enhanceData._mainStatus[0]._level != 10)
        {
            PopupInfo.Instance.SetTextIndex("EnhanceError3");
            return;
        }

        // The first pick locks the grade and sets how many material slots show: three for Normal,
        // four for High and two for Highest. Together with the main slot, this gives the 4, 5 and
        // 3 picks that IsCompleteSetting expects.
        if (m_evolutionGrade == ItemGrade.None)
        {
            m_evolutionGrade = enhanceData._itemGrade;

            for (int i = 0; i < m_materialList.Length; i++)
            {
                m_materialList[i].SetActive(true);
            }

            switch (m_evolutionGrade)
            {
                case ItemGrade.Normal:
                    {
                        m_materialList[3].SetActive(false);
                        break;
                    }
                case ItemGrade.High:
                    {
                        break;
                    }

                case ItemGrade.Highest:
                    {
                        m_materialList[2].SetActive(false);
                        m_materialList[3].SetActive(false);
                        break;
                    }
            }
        }
        else
        {
            if (m_evolutionGrade != enhanceData._itemGrade)
            {
                PopupInfo.Instance.SetTextIndex("EnhanceError2");
                return;
            }
        }

        // The main slot is filled first, and later picks take the lowest empty material slot.
        // Hidden slots are never reached because the set completes first: for Highest, the main
        // slot plus slots 0 and 1 make 3.
        if (m_mainmaterial.IsSetting() == false)
        {
            m_mainmaterial.SetIcon(arrayIndex, m_cancelMaterialIcon);
            m_mainMaterialStatus.SetActive(true);
            m_mainMaterialStatus.SetEnhanceStatus(enhanceData);
        }
        else
        {
            for (int i = 0; i < m_materialList.Length; i++)
            {
                if (m_materialList[i].IsSetting() == false)
                {
                    m_materialList[i].SetIcon(arrayIndex, m_cancelMaterialIcon);
                    break;
                }
            }
        }

        currIcon._select = true;

        // The button is enabled once the grade's count is met; no gold or soul cost is checked
        // here.
        if (IsCompleteSetting() == true)
        {
            m_evolutionButton.SetEnable(true);
        }
    }

    /// <summary>
    /// Empties the given slot directly, unselects the grid icon with the same array index and
    /// disables the button; an index of -1 marks an empty slot and is ignored.
    /// </summary>
    public void EnhanceCancelMaterial(EnhanceRuneIcon currIcon, int arrayIndex)
    {
        if (arrayIndex == -1)
            return;

        currIcon.Reset();
        if (currIcon == m_mainmaterial)
            m_mainMaterialStatus.SetActive(false);

        // The grade lock is released only when the main slot and every material slot are empty;
        // the material slots keep their visibility.
        if (GetNumSetting() == 0)
        {
            m_evolutionGrade = ItemGrade.None;
        }

        for (int i = 0; i < m_enhanceRuneGrid.transform.childCount; i++)
        {
            EnhanceRuneIcon enhanceRuneIcon = m_enhanceRuneGrid.GetChild(i).GetComponent<EnhanceRuneIcon>();

            if (enhanceRuneIcon._arrayIndex == arrayIndex)
            {
                enhanceRuneIcon._select = false;
                break;
            }
        }

        m_evolutionButton.SetEnable(false);
    }
    #endregion

    /// <summary>
    /// Counts the main slot plus every filled material slot.
    /// </summary>
    private int GetNumSetting()
    {
        int nSetting = 0;

        if (m_mainmaterial.IsSetting() == true)
        {
            nSetting++;
        }

        for (int i = 0; i < m_materialList.Length; i++)
        {
            if (m_materialList[i].IsSetting())
                nSetting++;
        }

        return nSetting;
    }

    /// <summary>
    /// True when the filled count matches the grade: 4 for Normal, 5 for High, 3 for Highest. With
    /// no grade locked it is false.
    /// </summary>
    private bool IsCompleteSetting()
    {
        switch (m_evolutionGrade)
        {
            case ItemGrade.Normal:
                {
                    if (GetNumSetting() == 4)
                    {
                        return true;
                    }
                    break;
                }
            case ItemGrade.High:
                {
                    if (GetNumSetting() == 5)
                    {
                        return true;
                    }
                    break;
                }
            case ItemGrade.Highest:
                {
                    if (GetNumSetting() == 3)
                    {
                        return true;
                    }
                    break;
                }
        }

        return false;
    }

    /// <summary>
    /// The new rune keeps the main rune's main status and its support status, or None when it has
    /// no support status; both are read before the main rune is used up.
    /// </summary>
    public void RuneEvolutionOK()
    {
        EnhanceRuneSaveData mainSaveData = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(m_mainmaterial._arrayIndex);

        EnhanceStatusIndex main = mainSaveData._mainStatus[0]._status;

        EnhanceStatusIndex support = EnhanceStatusIndex.None;

        if (mainSaveData._supportStatus[0] != null)
        {
            support = mainSaveData._supportStatus[0]._status;
        }

        UserInfo.Instance.enhanceRuneData.UseItem(m_mainmaterial._arrayIndex);

        for (int i = 0; i < m_materialList.Length; i++)
            UserInfo.Instance.enhanceRuneData.UseItem(m_materialList[i]._arrayIndex);

        // The new rune's grade is the enum value after the locked grade.
        LaboratoryPanel.Instance.m_gainEnhanceRunePanel.OpenPanel(main, support, m_evolutionGrade + 1);

        // Material slots are reset directly, so cancelling the main slot afterwards finds no
        // filled slot and releases the grade lock.
        for (int i = 0; i < m_materialList.Length; i++)
        {
            m_materialList[i].Reset();
        }

        EnhanceCancelMaterial(m_mainmaterial, m_mainmaterial._arrayIndex);
        Util.RemoveGridChild(m_enhanceRuneGrid);
        Util.ResetDragPanelPosition(m_dragPanel);
        SettingEnhanceRuneList(m_enhanceRuneGrid, m_clickMaterialIcon);
        m_evolutionButton.SetEnable(false);
        m_evolutionGrade = ItemGrade.None;
    }

    /// <summary>
    /// Uses the same grouping as the composite list, but lists only level-ten runes that are not
    /// composition results and whose item has a next grade.
    /// </summary>
    public void SettingEnhanceRuneList(UIGrid grid, ClickEnhanceRuneIcon delegateClickIcon)
    {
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

            if (saveData.IsComposite() == true)
                continue;
            
            if (saveData.IsLevelTen() == false)
            {
                continue;
            }

            // A rune whose item has no next grade (EnhanceRune3, Highest) has nothing to evolve into.
            if (ScriptManager.Instance.GetItemScript(saveData._itemIndex)._nextGradeItem == 0)
                continue;

            string key = Util.StatusIndexToString(saveData._mainStatus[0]._status);

            if (enhanceRuneSortList[((int)saveData._itemGrade) - 1].ContainsKey(key) == false)
            {
                List<int> arrayIndexList = new List<int>();
                enhanceRuneSortList[((int)saveData._itemGrade) - 1].Add(key, arrayIndexList);
            }

            enhanceRuneSortList[((int)saveData._itemGrade) - 1][key].Add(enumerator.Current.Key);
        }

        // Buckets are emitted from the last index down, so the highest-valued grade is listed
        // first.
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

}
