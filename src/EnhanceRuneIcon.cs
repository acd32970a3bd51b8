/*
 * A rune icon used both in the owned-rune list and as a material, main or result slot. SetIcon
 * fills it from saved rune data, either by array index or from a data object, and stores the click
 * delegate. EnhanceRuneIconClick passes this icon and its array index to that delegate. Reset
 * turns the icon into an empty slot marked by array index -1, which IsSetting reads. The _select
 * flag is kept apart from this and drives the selection sprite.
 */
using UnityEngine;

public class EnhanceRuneIcon : FFMonoBehaviour
{
    /// <summary>
    /// 현재 클릭여부에 따라 선택을 눌렀다고 표시해주는 변수.
    /// </summary>
    private bool m_select = false;

    /// <summary>
    /// 클릭시 호출되는 딜리게이트
    /// </summary>
    private ClickEnhanceRuneIcon m_clickIcon = null;

    /// <summary>
    /// Its text label is cleared by both SetIcon overloads and by Reset.
    /// </summary>
    public CustomButton m_clickButton;
    /// <summary>
    /// 룬 이미지
    /// </summary>
    public UISprite m_itemIconSprite = null;
    /// <summary>
    /// 서브스테이터스가 붙어있을 시 +마크를 띄워줌.
    /// </summary>
    public UISprite m_plusSprite = null;
    /// <summary>
    /// 최종적합과정에서 substatus와 substatus의 스텟이 동시에 존재할 시 lock이미지를 띄워줌.
    /// </summary>
    public UISprite m_lockSprite = null;
    /// <summary>
    /// 레벨이 10이상일 시 max를 띄워줌.
    /// </summary>
    public UISprite m_maxSprite = null;

    /// <summary>
    /// Shown or hidden only through the _select setter.
    /// </summary>
    public UISprite m_selectSprite = null;

    /// <summary>
    /// 주스탯 이름
    /// </summary>
    public CustomLabel m_nameLabel = null;
    /// <summary>
    /// 레벨 
    /// </summary>
    public CustomLabel m_levelLabel = null;

    /// <summary>
    /// Binds the icon to the saved rune at arrayIndex, so IsSetting becomes true and clicks report
    /// this index.
    /// </summary>
    public void SetIcon(int arrayIndex, ClickEnhanceRuneIcon clickIcon)
    {
        m_clickIcon = clickIcon;

        this._arrayIndex = arrayIndex;

        EnhanceRuneSaveData saveData = UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex);

        _itemIndex = saveData._itemIndex;

        ItemScript itemScript = ScriptManager.Instance.GetItemScript(saveData._itemIndex);
        m_itemIconSprite.spriteName = string.Format("{0}", itemScript._icon);

        // A second main status marks a composition result and shows the lock sprite.
        if (saveData._mainStatus[1] != null)
        {
            m_lockSprite.gameObject.SetActive(true);
        }
        else
        {
            m_lockSprite.gameObject.SetActive(false);
        }

        if (saveData._supportStatus[0] != null)
        {
            m_plusSprite.gameObject.SetActive(true);
        }
        else
        {
            m_plusSprite.gameObject.SetActive(false);
        }

        // The level label sums the levels of every non-null main status; for example, a result
        // with levels 3 and 5 shows "+8".
        int nLevel = 0;

        for (int nLoop = 0; nLoop < saveData._mainStatus.Length; nLoop++)
        {
            if (saveData._mainStatus[nLoop] == null)
                continue;

            nLevel += saveData._mainStatus[nLoop]._level;
        }

        m_levelLabel.SetText(string.Format("+{0}", nLevel.ToString()));
        m_nameLabel.SetText(Util.StatusIndexToString(saveData._mainStatus[0]._status));

        m_clickButton.m_text.SetText(string.Empty);
    }

    /// <summary>
    /// Shows a rune given as data, such as a preview; _arrayIndex is left as it was, so after a
    /// Reset this icon still counts as empty.
    /// </summary>
    public void SetIcon(EnhanceRuneSaveData runeData, ClickEnhanceRuneIcon clickIcon)
    {
        m_clickIcon = clickIcon;
        this._itemIndex = runeData._itemIndex;

        ItemScript itemScript = ScriptManager.Instance.GetItemScript(runeData._itemIndex);
        m_itemIconSprite.spriteName = string.Format("{0}", itemScript._icon);

        if (runeData._mainStatus[1] != null)
        {
            m_lockSprite.gameObject.SetActive(true);
        }
        else
        {
            m_lockSprite.gameObject.SetActive(false);
        }

        if (runeData._supportStatus[0] != null)
        {
            m_plusSprite.gameObject.SetActive(true);
        }
        else
        {
            m_plusSprite.gameObject.SetActive(false);
        }

        int nLevel = 0;

        for (int nLoop = 0; nLoop < runeData._mainStatus.Length; nLoop++)
        {
            if (runeData._mainStatus[nLoop] == null)
                continue;

            nLevel += runeData._mainStatus[nLoop]._level;
        }

        m_levelLabel.SetText(string.Format("+{0}", nLevel.ToString()));
        m_nameLabel.SetText(Util.StatusIndexToString(runeData._mainStatus[0]._status));

        m_clickButton.m_text.SetText(string.Empty);
    }

    /// <summary>
    /// Empties the icon: index -1 makes IsSetting false, and a null delegate makes clicks do
    /// nothing. The selection flag is not touched.
    /// </summary>
    public void Reset()
    {
        m_clickIcon = null;
        this._arrayIndex = -1;
        this._itemIndex = 0;
        m_itemIconSprite.spriteName = "Plus";

        m_lockSprite.gameObject.SetActive(false);
        m_plusSprite.gameObject.SetActive(false);

        m_nameLabel.SetText(string.Empty);
        m_clickButton.m_text.SetText(string.Empty);
        m_levelLabel.SetText(string.Empty);
    }

    /// <summary>
    /// Does nothing when no delegate is bound, such as after Reset or on a preview icon.
    /// </summary>
    public void EnhanceRuneIconClick()
    {
        if (m_clickIcon == null)
        {
            return;
        }
        m_clickIcon(this, this._arrayIndex);
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }

    /// <summary>
    /// An icon counts as filled whenever its array index is not -1.
    /// </summary>
    public bool IsSetting()
    {
        if (this._arrayIndex == -1)
            return false;
        return true;
    }
    //선택표시해주는 스프라이트
    public bool _select
    {
        // Keeps the flag and the selection sprite in step.
        set
        {
            m_select = value;

            if (value == true)
            {
                m_selectSprite.gameObject.SetActive(true);
            }
            else
            {
                m_selectSprite.gameObject.SetActive(false);
            }
        }
        get
        {
            return m_select;
        }
    }

    public int _itemIndex
    {
        get;set;
    }

    /// <summary>
    /// Holds -1 when the icon is empty; only the index-based SetIcon sets it to a rune.
    /// </summary>
    public int _arrayIndex
    {
        get;set;
    }
}
