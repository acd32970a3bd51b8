/// <summary>
/// Creates ten new level-0 runes in one go and shows each one in a row. Each rune gets a random
/// main status, and also a random support status when the addSupport chance succeeds. Its grade
/// comes from a random value between 0 and the sum of the three chances, compared against running
/// totals: with chances 70, 25 and 5, a value of 80 is past 70 but under 95, so the rune is High.
/// AllSellEnhanceRune closes the panel and uses up every row not already marked sold. It then adds
/// the sum of their item prices as gold and reports that amount in a popup.
/// </summary>
public class Gain10EnhanceRunePanel : GuiPanel
{
    public MakeRuneList[] m_makeRuneList = new MakeRuneList[10];
    public void OpenPanel(float normalChance,float highChance,float highestChance,float addSupport)
    {
        ShowPanel();
        for (int i = 0; i < m_makeRuneList.Length; i++)
        {
            EnhanceStatusIndex main = (EnhanceStatusIndex)Util.GetRandomEnhanceStatus();

            EnhanceStatusIndex support = EnhanceStatusIndex.None;

            if (Util.IsSuccessChance(addSupport) == true)
            {
                support = (EnhanceStatusIndex)Util.GetRandomEnhanceStatus();
            }


            float value = Util.GetRandomFloatValue(0f, normalChance + highChance + highestChance);

            int itemIndex = 0;
            ItemGrade itemGrade = ItemGrade.None;

            if (value < normalChance)
            {
                itemIndex = Util.ChangeFromItemNameToItemIndex("EnhanceRune1");
                itemGrade = ItemGrade.Normal;
            }
            else if (value < normalChance + highChance)
            {
                itemIndex = Util.ChangeFromItemNameToItemIndex("EnhanceRune2");
                itemGrade = ItemGrade.High;
            }
            else
            {
                itemIndex = Util.ChangeFromItemNameToItemIndex("EnhanceRune3");
                itemGrade = ItemGrade.Highest;
            }

            int arrayindex = UserInfo.Instance.enhanceRuneData
                            .AddEnhanceRune(itemIndex,main,support,itemGrade,0);

            m_makeRuneList[i].SetRuneIcon(i, arrayindex);

        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public void GainEnhanceRuneOK()
    {
        ClosePanel();
    }

    public void AllSellEnhanceRune()
    {
        ClosePanel();

        int influx = 0;

        for (int i = 0; i < m_makeRuneList.Length; i++)
        {
            if(m_makeRuneList[i]._sell == true)
            {
                continue;
            }

            UserInfo.Instance.enhanceRuneData.UseItem(m_makeRuneList[i].m_runeIcon._arrayIndex);

            ItemScript itemScript = ScriptManager.Instance.GetItemScript
                (m_makeRuneList[i].m_runeIcon._itemIndex);

            influx += itemScript._price;
        }

        UserInfo.Instance.invenData.ChangeGold(influx);

        PopupInfo.Instance.SetTextIndexArgument("SellEnhanceRune",new object[] { influx});
        SoundManager.Instance.PlayActionSound("LevelUp");
    }
}
