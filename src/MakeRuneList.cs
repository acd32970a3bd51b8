using UnityEngine;

/// <summary>
/// One of the ten runes a gain ten makes: its icon (a tap shows the rune's info) and a button that
/// sells that rune alone.
/// </summary>
public class MakeRuneList : MonoBehaviour
{
    public EnhanceRuneIcon m_runeIcon;
    public CustomButton m_sellButton;

    // 하나씩 팔았는가. 모두 팔기는 판 룬을 건너뛴다.
    public bool _sell
    {
        get; set;
    }

    // 열 개 중 slot 번째 칸에 보관함의 새 룬을 보여 준다.
    public void SetRuneIcon(int slot, int arrayIndex)
    {
        _sell = false;
        m_runeIcon.SetIcon(arrayIndex, ShowEnhanceRuneInfo);
        m_sellButton.SetEnable(true);
    }

    void ShowEnhanceRuneInfo(EnhanceRuneIcon currIcon, int arrayIndex)
    {
        LaboratoryPanel.Instance.m_enhanceRuneInfoPanel.OpenPanel(UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex));
    }

    // 이 룬을 팔아 그 값만큼 골드를 얻는다. 판 칸은 비워진다.
    public void SellEnhanceRune()
    {
        int price = ScriptManager.Instance.GetItemScript(m_runeIcon._itemIndex)._price;
        UserInfo.Instance.enhanceRuneData.UseItem(m_runeIcon._arrayIndex);
        UserInfo.Instance.invenData.ChangeGold(price);

        _sell = true;
        m_runeIcon.Reset();
        m_sellButton.SetEnable(false);
        PopupInfo.Instance.SetTextIndexArgument("SellEnhanceRune", price);
    }
}
