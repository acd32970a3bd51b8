/*
 * Drives the town's laboratory through the player harness. Runes are put into the save directly
 * with Rune, the panels are opened by clicks, and the asserts read panel text, popups, gold, soul
 * and the rune list. Town marks the quest tests' quests as finished, funds the player and opens
 * the laboratory. Pick clicks the n-th rune icon of a panel's list. Popup reads the message and
 * closes it, so the next popup can be read. Composite, evolution, gain ten with its sales, and
 * rune info each have their own test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

// The rune laboratory of the town as a player uses it: composite, evolution, gain ten and sale,
// a rune's info; then the rules they rest on.
public class RuneTests : GameTest
{
    /// <summary>
    /// The paths end in '/', so TrimEnd('/') names the panel itself.
    /// </summary>
    const string Lab = "Town/LaboratoryPanel/";
    const string Composite = Lab + "CompositeRunePanel/";
    const string Evolution = Lab + "EvolutionRunePanel/";
    const string Gain10 = Lab + "Gain10EnhanceRunePanel/";

    static EnhanceRuneData Runes { get { return UserInfo.Instance.enhanceRuneData; } }
    static InvenData Inven { get { return UserInfo.Instance.invenData; } }

    static int Rune(ItemGrade grade, EnhanceStatusIndex main, int level, EnhanceStatusIndex support = EnhanceStatusIndex.None)
    {
        // Returns the key of the new rune, which the tests pass to GetEnhanceRuneSaveData. The
        // item index comes from the grade, and the support status defaults to None.
        return Runes.AddEnhanceRune(Util.GetEnhanceRuneItemIndexByGrade(grade), main, support, grade, level);
    }

    /// <summary>
    /// Read from the inventory on every access, so a value always reflects the latest change.
    /// </summary>
    static int Gold { get { return Inven.GetItemNum(Util.ChangeFromItemNameToItemIndex("Gold")); } }
    static int Soul { get { return Inven.GetItemNum(Util.ChangeFromItemNameToItemIndex("Soul")); } }

    // The town of a player past the tutorial quests, with gold and soul, in the laboratory.
    void Town(int gold = 30000)
    {
        m_player.Start("LoginScene");
        // The indexes QuestTests uses for its tutorial, story and daily quests.
        UserInfo.Instance.questData.SaveRemoveQuestList(new List<int> { 1, 2, 3, 101, 201, 202 });
        UserInfo.Instance.questData.enableResetDailyQuest = false;
        SceneManager.LoadScene("TownScene");
        m_player.Frames(2);
        // Gold defaults to 30000, and soul is always 10000.
        Inven.ChangeGold(gold);
        Inven.ChangeSoul(10000);
        m_player.Click("Town/Laboratory");
    }

    string Show(string path)
    {
        return m_player.Show(path);
    }

    // The n-th rune of a panel's list (1 = first).
    void Pick(string panel, int n)
    {
        // The first icon has no suffix, and later ones get "#n": n = 3 clicks
        // "EnhanceRuneIcon(Clone)#3".
        m_player.Click(panel + "Drag/Grid/EnhanceRuneIcon(Clone)" + (n > 1 ? "#" + n : ""));
    }

    // The popup's message, closed after reading; empty when none shows.
    string Popup()
    {
        // The label is read only when the popup exists, and OK is clicked only when there is text
        // to close.
        string text = Show("Town").Contains("PopupInfo") ? Show("Town/PopupInfo/Label") : "";
        if (text.Length > 0)
            m_player.Click("Town/PopupInfo/OK");
        return text;
    }

    [Fact]
    public void CompositeCombinesTwoRunesOfOneGradeForItsCost()
    {
        Town();
        int block = Rune(ItemGrade.Normal, EnhanceStatusIndex.Block, 8, EnhanceStatusIndex.Evade);
        int critical = Rune(ItemGrade.Normal, EnhanceStatusIndex.Critical, 7);
        Rune(ItemGrade.High, EnhanceStatusIndex.Evade, 4);
        Rune(ItemGrade.Normal, EnhanceStatusIndex.PhysicalAttack, 0);
        m_player.Click(Lab + "Composite");
        // Highest grade first, then by name; level 0 is left out.
        string list = Show(Composite + "Drag");
        // The High Evade rune comes first, then the Normal runes; the level 0 rune is missing.
        Assert.Equal(new[] { "회피", "막기", "치명타" }, list.Split('\n').Where(l => l.Contains("Name")).Select(l => l.Split('"')[1]));
        Assert.Contains("Composite [Button] (disabled)", Show(Composite.TrimEnd('/')));

        // The second icon is the Normal Block rune, and Normal costs 10000 gold.
        Pick(Composite, 2);
        Assert.Contains("Gold [Gold]\n  Num \"10000\"", Show(Composite + "Gold"));
        Pick(Composite, 1);
        // The High rune does not match the Normal grade already picked.
        Assert.Contains("같은 등급의 룬만", Popup());
        Pick(Composite, 3);
        // Main level 8 - min(7, 5), the second status capped at 5, the first rune's support.
        Assert.Equal("ResultStat\n  Main \"막기 +3\\n치명타 +5\"\n  Support \"회피 +8\"\n", Show(Composite + "ResultStat"));
        Assert.Contains("Level \"+8\"", Show(Composite + "Result"));
        m_player.Click(Composite + "Composite");

        // 30000 minus 10000 gold; soul 10000 minus 4000 gives 6000.
        Assert.Equal(20000, Gold);
        Assert.Equal(6000, Soul);
        Assert.Null(Runes.GetEnhanceRuneSaveData(block));
        Assert.Null(Runes.GetEnhanceRuneSaveData(critical));
        // Single proves one composite rune exists. Its second main status is the Critical rune's.
        EnhanceRuneSaveData made = Runes.GetEnhanceRuneList().Values.Single(r => r.IsComposite());
        Assert.Equal(EnhanceStatusIndex.Critical, made._mainStatus[1]._status);
        Assert.Contains("Main \"막기 +3\\n치명타 +5\"", Show(Lab + "GainEnhanceRunePanel"));
        m_player.Click(Lab + "GainEnhanceRunePanel");
        Assert.DoesNotContain("GainEnhanceRunePanel", Show("Town"));

        // The panel is clear again: the consumed runes are gone, any grade may start, no cost shows.
        string panel = Show(Composite.TrimEnd('/'));
        Assert.DoesNotContain("MaterialStat", panel);
        Assert.Contains("Num \"0\"", Show(Composite + "Gold"));
        // Only the High Evade rune is left listed: the source runes are consumed, and the level 0
        // and composite runes are hidden.
        Assert.Equal(1, panel.Split("EnhanceRuneIcon(Clone)").Length - 1);
        Pick(Composite, 1);
        Assert.Equal("", Popup());
        // High costs 100000 gold.
        Assert.Contains("Num \"100000\"", Show(Composite + "Gold"));
    }

    [Fact]
    public void ASecondTapAndAReopenListEachRuneOnceWithNothingPicked()
    {
        Town();
        Rune(ItemGrade.Normal, EnhanceStatusIndex.Block, 5);
        Rune(ItemGrade.Normal, EnhanceStatusIndex.Evade, 3);
        Rune(ItemGrade.High, EnhanceStatusIndex.Critical, 4);
        m_player.Click(Lab + "Composite");
        m_player.Click(Lab + "Composite");
        // A second tap does not list the runes twice.
        Assert.Equal(3, Show(Composite + "Drag").Split("EnhanceRuneIcon(Clone)").Length - 1);

        Pick(Composite, 2);
        m_player.Click(Lab + "Close");
        m_player.Click("Town/Laboratory");
        m_player.Click(Lab + "Composite");
        string list = Show(Composite + "Drag");
        Assert.Equal(3, list.Split("EnhanceRuneIcon(Clone)").Length - 1);
        // Closing and reopening clears the earlier pick and its selection mark.
        Assert.DoesNotContain("Select", list);
        // The High rune starts a composite: no grade is left from before.
        Pick(Composite, 1);
        Assert.Equal("", Popup());
        Assert.Contains("Num \"100000\"", Show(Composite + "Gold"));
    }

    [Fact]
    public void CompositeRefusesWhatItCannotUseAndMarksWhatThePlayerLacks()
    {
        Town(50000);
        int composited = Rune(ItemGrade.High, EnhanceStatusIndex.Block, 5);
        int zero = Rune(ItemGrade.High, EnhanceStatusIndex.Block, 0);
        Rune(ItemGrade.High, EnhanceStatusIndex.Evade, 3);
        Rune(ItemGrade.High, EnhanceStatusIndex.Critical, 2);
        // A second main status makes this rune count as composite.
        Runes.GetEnhanceRuneSaveData(composited)._mainStatus[1] = new EnhanceRuneStatusData { _status = EnhanceStatusIndex.Evade, _level = 2 };
        m_player.Click(Lab + "Composite");
        CompositeRunePanel panel = LaboratoryPanel.Instance.m_compositeRunePanel;
        // The hidden runes have no icons, so any icon from the grid stands in for the direct
        // calls.
        EnhanceRuneIcon icon = panel.m_enhanceRuneGrid.GetChild(0).GetComponent<EnhanceRuneIcon>();
        // The list hides these two; the panel refuses them all the same.
        panel.EnhanceClickMaterial(icon, composited);
        Assert.Contains("이미 합성된 룬은", Popup());
        panel.EnhanceClickMaterial(icon, zero);
        Assert.Contains("레벨 0인 룬은", Popup());

        // High costs 100000 gold and 40000 soul: both lack, so OK stays off.
        Pick(Composite, 1);
        Pick(Composite, 2);
        // The player has 50000 gold and 10000 soul, and High costs 100000 gold and 40000 soul.
        Assert.Equal("Gold [Gold]\n  Num \"100000\"\n  Lack [Lack]\n", Show(Composite + "Gold"));
        Assert.Contains("Lack [Lack]", Show(Composite + "Soul"));
        Assert.Contains("Composite [Button] (disabled)", Show(Composite.TrimEnd('/')));
        // One rune out: its cost stays; both out: no cost and no lack marks.
        Pick(Composite, 2);
        Assert.Contains("Num \"100000\"\n  Lack [Lack]", Show(Composite + "Gold"));
        // Tapping Material1 takes out the first rune.
        m_player.Click(Composite + "Material1");
        Assert.Equal("Gold [Gold]\n  Num \"0\"\n", Show(Composite + "Gold"));
    }

    [Fact]
    public void EvolutionTurnsLevelTenRunesOfOneGradeIntoARuneOfTheNextGrade()
    {
        Town();
        int main = Rune(ItemGrade.Normal, EnhanceStatusIndex.MagicalAttack, 10, EnhanceStatusIndex.Block);
        for (int i = 0; i < 3; i++)
            Rune(ItemGrade.Normal, EnhanceStatusIndex.Evade, 10);
        Rune(ItemGrade.High, EnhanceStatusIndex.Critical, 10);
        int seven = Rune(ItemGrade.Normal, EnhanceStatusIndex.Critical, 7);
        Rune(ItemGrade.Highest, EnhanceStatusIndex.Critical, 10);
        m_player.Click(Lab + "Evolution");
        // Only level 10 runes that have a next grade are listed.
        Assert.Equal(5, Show(Evolution + "Drag").Split("EnhanceRuneIcon(Clone)").Length - 1);

        // The second icon is the Normal MagicalAttack rune; it fills the main slot and shows its
        // statuses.
        Pick(Evolution, 2);
        Assert.Equal("MainStat\n  Main \"마법 공격력 +10\"\n  Support \"막기 +10\"\n", Show(Evolution + "MainStat"));
        // Normal: the main rune and three more.
        Assert.Contains("Material3", Show(Evolution + "Materials"));
        Assert.DoesNotContain("Material4", Show(Evolution + "Materials"));
        Pick(Evolution, 1);
        Assert.Contains("같은 등급의 룬만", Popup());
        // The level 7 rune has no icon, so the panel is called directly.
        LaboratoryPanel.Instance.m_evolutionRunePanel.EnhanceClickMaterial(LaboratoryPanel.Instance.m_evolutionRunePanel.m_mainmaterial, seven);
        Assert.Contains("레벨 10인 룬만", Popup());
        Pick(Evolution, 3);
        Pick(Evolution, 4);
        // With two of the three materials in, Evolution stays off.
        Assert.Contains("Evolution [Button] (disabled)", Show(Evolution.TrimEnd('/')));
        Pick(Evolution, 5);
        m_player.Click(Evolution + "Evolution");

        Assert.Null(Runes.GetEnhanceRuneSaveData(main));
        EnhanceRuneSaveData made = Runes.GetEnhanceRuneList().Values.Single(r => r._mainStatus[0]._status == EnhanceStatusIndex.MagicalAttack);
        // The result is one grade up with the matching item index, and it keeps the main rune's
        // support status.
        Assert.Equal(ItemGrade.High, made._itemGrade);
        Assert.Equal(Util.GetEnhanceRuneItemIndexByGrade(ItemGrade.High), made._itemIndex);
        Assert.Equal(EnhanceStatusIndex.Block, made._supportStatus[0]._status);
        Assert.Contains("Icon [EnhanceRune2]", Show(Lab + "GainEnhanceRunePanel"));
        // The panel clears after evolving.
        Assert.DoesNotContain("MainStat", Show(Evolution.TrimEnd('/')));

        // High: the main rune and four more; a main rune taken out takes its statuses along.
        m_player.Click(Lab + "GainEnhanceRunePanel");
        Pick(Evolution, 1);
        Assert.Contains("Material4", Show(Evolution + "Materials"));
        m_player.Click(Evolution + "Main");
        Assert.DoesNotContain("MainStat", Show(Evolution.TrimEnd('/')));
    }

    [Fact]
    public void GainTenMakesLevelZeroRunesThatSellOneByOneOrAllAtOnce()
    {
        // No gold is added, so Gold then counts only sale income, as the asserts show.
        Town(0);
        m_player.Click(Lab + "Gain10");
        Dictionary<int, EnhanceRuneSaveData> made = Runes.GetEnhanceRuneList();
        Assert.Equal(10, made.Count);
        // Ten runes, all at level 0. The asserts read the one under key 0 as the first one.
        Assert.All(made.Values, r => Assert.Equal(0, r._mainStatus[0]._level));
        // total is the sum of the item prices of the ten, and first is the price of the rune under
        // key 0.
        int total = made.Values.Sum(r => ScriptManager.Instance.GetItemScript(r._itemIndex)._price);
        int first = ScriptManager.Instance.GetItemScript(made[0]._itemIndex)._price;

        // A tap on a rune shows its info; a tap on the info closes it.
        m_player.Click(Gain10 + "Runes/Rune1/Icon");
        string info = Show(Lab + "EnhanceRuneInfoPanel");
        Assert.Contains("Main \"" + Util.StatusIndexToString(made[0]._mainStatus[0]._status) + " +0\"", info);
        m_player.Click(Lab + "EnhanceRuneInfoPanel");
        Assert.DoesNotContain("EnhanceRuneInfoPanel", Show("Town"));

        m_player.Click(Gain10 + "Runes/Rune1/Sell");
        Assert.Equal("Label \"룬을 판매하여 " + first + " 골드를 얻었습니다.\"\n", Popup());
        Assert.Equal(first, Gold);
        // After selling, that rune's Sell button is off.
        Assert.Contains("Sell [Button] (disabled)", Show(Gain10 + "Runes/Rune1"));
        m_player.Click(Gain10 + "SellAll");
        // Sell all pays for the other nine, total minus first, then clears the list and closes the
        // panel.
        Assert.Contains((total - first) + " 골드를", Popup());
        Assert.Equal(total, Gold);
        Assert.Equal(0, Runes.GetTotalNum());
        Assert.DoesNotContain("Gain10EnhanceRunePanel", Show("Town"));

        // The chances weigh the grades and the support status.
        LaboratoryPanel lab = LaboratoryPanel.Instance;
        // With every grade chance but High at 0 and the support chance at 0, all ten are High and
        // none has support.
        lab.m_normalChance = 0f;
        lab.m_highChance = 1f;
        lab.m_highestChance = 0f;
        lab.m_addSupportChance = 0f;
        m_player.Click(Lab + "Gain10");
        Assert.All(Runes.GetEnhanceRuneList().Values, r => Assert.True(r._itemGrade == ItemGrade.High && r._supportStatus[0] == null));
        // OK keeps this batch, so it counts toward the total.
        m_player.Click(Gain10 + "OK");
        lab.m_highChance = 0f;
        // With only Highest left and the support chance at 100, all ten are Highest with a support
        // status: 10 plus 10 makes 20 runes.
        lab.m_highestChance = 1f;
        lab.m_addSupportChance = 100f;
        m_player.Click(Lab + "Gain10");
        Assert.Equal(10, Runes.GetEnhanceRuneList().Values.Count(r => r._itemGrade == ItemGrade.Highest && r._supportStatus[0] != null));
        Assert.Equal(20, Runes.GetTotalNum());
    }
}
