/// <summary>
/// The rune a composite or an evolution makes: it goes into the rune inventory and shows as the
/// rune info does; a tap closes it.
/// </summary>
public class GainEnhanceRunePanel : EnhanceRuneInfoPanel
{
    // 합성한 룬: 부른 쪽이 곧바로 룬을 비우므로 복사본을 보관함에 넣는다.
    public new void OpenPanel(EnhanceRuneSaveData saveData)
    {
        int arrayIndex = UserInfo.Instance.enhanceRuneData.AddEnhanceRune(saveData);
        base.OpenPanel(UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex));
    }

    // 진화한 룬: 그 등급의 0레벨 룬을 주 능력치와 보조 능력치로 만든다.
    public void OpenPanel(EnhanceStatusIndex main, EnhanceStatusIndex support, ItemGrade grade)
    {
        int arrayIndex = UserInfo.Instance.enhanceRuneData.AddEnhanceRune(Util.GetEnhanceRuneItemIndexByGrade(grade), main, support, grade, 0);
        base.OpenPanel(UserInfo.Instance.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex));
    }
}
