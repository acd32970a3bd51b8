/*
 * Starts a scene through the shared player and then asks ScriptManager's lookups what the loaded
 * tables hold. Some tests rewrite or delete files under Assets/Resources/GameData before the
 * start, so the test sets what the loaders read: a small text sheet, dot-written fractions under a
 * comma-decimal culture, or a missing enhance sheet. Language is switched with SaveLanguageData
 * and read back, including after a restart.
 */
using System.Globalization;
using System.IO;
using Xunit;

// The game-data tables as ScriptManager loads them when the first scene wakes it.
public class TableTests : GameTest
{
    /// <summary>
    /// Reads ScriptManager.Instance on each access instead of holding it, so after Restart the
    /// asserts go to whichever instance is current then.
    /// </summary>
    ScriptManager Tables
    {
        get { return ScriptManager.Instance; }
    }

    [Fact]
    public void StartUpLoadsEveryTableWithoutAMissingFile()
    {
        m_player.Start("LoginScene");

        Assert.DoesNotContain("NotFind", Log);
        Assert.DoesNotContain("failed", Log);
        Assert.DoesNotContain("exception", Log);
        // No language has been chosen at first start, yet text still resolves, in Korean, as the
        // next test shows.
        Assert.Equal(LanguageIndex.None, Tables.languageIndex);
    }

    [Fact]
    public void TextComesInTheChosenLanguageAndAMissingKeyGivesNull()
    {
        m_player.Start("LoginScene");

        // With no language chosen, text comes from the Korean column.
        Assert.Equal("나비", Tables.GetText("Naby"));
        Tables.SaveLanguageData(LanguageIndex.English);
        Assert.Equal("Naby", Tables.GetText("Naby"));
        Tables.SaveLanguageData(LanguageIndex.Japanese);
        // Japanese also gives the Korean word for this key, which matches the empty-cell fallback
        // the text-sheet test shows.
        Assert.Equal("나비", Tables.GetText("Naby"));
        // An unknown key gives null, not the key itself or an empty string.
        Assert.Null(Tables.GetText("NoSuchKey"));
        Assert.Equal("None", Tables.GetText("None"));
    }

    [Fact]
    public void SwitchingLanguageReloadsNamesAndIsKeptForTheNextStart()
    {
        m_player.Start("LoginScene");
        Assert.Equal("검사", Tables.GetUnitScriptByUnitIndexName("PlayerAttacker")._unitName);

        // SaveLanguageData reloads unit, item and quest names as well, not only the results of
        // GetText.
        Tables.SaveLanguageData(LanguageIndex.English);
        Assert.Equal("Swordsman", Tables.GetUnitScriptByUnitIndexName("PlayerAttacker")._unitName);
        Assert.Equal("Enhance Rune", Tables.GetItemScriptByIndexName("EnhanceRune1")._itemName);
        Assert.Equal("First Steps", Tables.GetQuestScriptByIndexName("Tutorial1")._questName);

        // The language survives a restart, so SaveLanguageData also stores the choice.
        Restart("LoginScene");
        Assert.Equal(LanguageIndex.English, Tables.languageIndex);
        Assert.Equal("Swordsman", Tables.GetUnitScriptByUnitIndexName("PlayerAttacker")._unitName);
    }

    [Fact]
    public void LookupsAnswerWhatTheFilesHold()
    {
        m_player.Start("LoginScene");

        UnitScript naby = Tables.GetUnitScriptByUnitIndexName("Naby");
        // The index lookup and the name lookup return the same object, and the same holds for
        // skill 1 below.
        Assert.Same(naby, Tables.GetUnitScript(naby._unitIndex));
        Assert.True(Tables.GetUnitScriptListByCategory(UnitCategory1.Beast).Count > 1);
        // A category that has no units gives null, not an empty list.
        Assert.Null(Tables.GetUnitScriptListByCategory(UnitCategory1.None));
        Assert.Equal("NormalAttack", Tables.GetSkillScript(1)._skillIndexName);
        Assert.Same(Tables.GetSkillScript(1), Tables.GetSkillScriptBySkillIndexName("NormalAttack"));
        Assert.Equal(100, Tables.GetLevelExpTable(1)._playerExp);
        Assert.NotNull(Tables.GetLevelExpTable(70));
        // GetLevelData(1, 1) yields a per-level table whose level-70 entry has a positive maximum
        // health.
        Assert.True(Tables.GetLevelData(1, 1).GetLevelData(70).GetStatValue(StatusIndex.MaxHealthPoint) > 0f);
        Assert.Equal(2, Tables.GetItemListByType(ItemType.SoulStone).Count);
        Assert.True(Tables.GetItemListByGrade(ItemDropType.Grade1).Count > 1);
        Assert.Equal(Tables.GetItemScriptByIndexName("Gold")._itemIndex, Util.ChangeFromItemNameToItemIndex("Gold"));
        Assert.Equal(2, Tables.GetStageListByType(StageType.CleanupMyst).Count);
        Assert.Equal("Stage1_1", Tables.GetStageScript(101)._stageIndexName);
        Assert.Equal(2, Tables.GetQuestScriptListByType(QuestType.Daily).Count);
        Assert.True(Tables.GetQuestScriptByIndexName("Tutorial1")._clearReward.setting);
        Assert.Equal(10f, Tables.GetShopScript(1)._requireNum);
        Assert.Equal(2, Tables.GetShopScript(ShopCategory.Gold).Count);
        Assert.Equal(20f, Tables.GetEnhanceSkillScript(EnhanceStatusIndex.MaxHealthPoint)._min);
        Assert.Equal(5000, Tables.GetCombinationScript("Knight")._gold);
        Assert.Equal(Util.ChangeFromItemNameToItemIndex("Knight_3"), Tables.GetCombinationScript("Knight")._materialList[0]._itemIndex);
        Assert.Equal(2, Tables.GetAchiveScript(AchiveIndex.TutorialClear)._listAchive.Count);
        Assert.Equal("Naby", Tables.GetQuestChatScript("Tutorial1_1")._unitIndex);
        Assert.IsType<BlurEvent>(Tables.GetSkillEventScript("Blur01"));
        // Each call builds a new event object, so two calls never return the same instance.
        Assert.NotSame(Tables.GetSkillEventScript("Blur01"), Tables.GetSkillEventScript("Blur01"));
    }

    [Fact]
    public void TextSheetFillsEmptyCellsFromTheDefaultRowUnescapesBreaksAndKeepsTheLastDuplicate()
    {
        // The sheet has a header row, then two rows the loader passes over, then Default, whose
        // cells fill empty cells in the same column of later rows. Each \\n in the C# source
        // writes a backslash and an n into the file.
        File.WriteAllText("Assets/Resources/GameData/Lang/UIText.csv",
            "6;Korean;English;Chinese_ch;Chinese_th;Japanese\n" +
            "h;h;h;h;h;h\nh;h;h;h;h;h\n" +
            "Default;기본;;;;기본값\n" +
            "Filled;;Filled;;;\n" +
            "Korean;한국어만;;;;\n" +
            "Lines;첫 줄\\n둘째 줄;First\\nSecond;;;\n" +
            "Twice;처음;First;;;\n" +
            "Twice;나중;Later;;;\n");
        m_player.Start("LoginScene");

        Assert.Equal("기본", Tables.GetText("Filled"));
        Tables.SaveLanguageData(LanguageIndex.English);
        Assert.Equal("Filled", Tables.GetText("Filled"));
        // This row's English and Default cells are both empty, so its Korean cell is used.
        Assert.Equal("한국어만", Tables.GetText("Korean"));
        Assert.Equal("First\nSecond", Tables.GetText("Lines"));
        // For a repeated key the later row wins, and the repeat is logged.
        Assert.Equal("Later", Tables.GetText("Twice"));
        Assert.Contains("Duplicate TextKey = Twice", Log);
        Tables.SaveLanguageData(LanguageIndex.Japanese);
        // Japanese has its own Default cell, which is used ahead of the row's Korean.
        Assert.Equal("기본값", Tables.GetText("Korean"));
    }

    [Fact]
    public void ADeviceWithADecimalCommaReadsTheTablesFractionsAsWrittenAndAPriceMayHaveOne()
    {
        // Under de-DE a comma is the decimal separator, so these asserts pass only if the loaders
        // parse the dot-written fractions without regard to the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        string data = "Assets/Resources/GameData/";
        File.WriteAllText(data + "ShopScriptList.xml", File.ReadAllText(data + "ShopScriptList.xml").Replace("RequireNum=\"10\"", "RequireNum=\"0.5\""));
        File.WriteAllText(data + "StageScriptList.xml", File.ReadAllText(data + "StageScriptList.xml")
            .Replace("ItemChance=\"30\"", "ItemChance=\"30.5\"").Replace("ItemDropChance=\"90\"", "ItemDropChance=\"89.5\""));
        // The row that starts with 1;3000 gets 1.25 in its first cell, the factor the comment
        // below uses.
        File.WriteAllText(data + "CsvScript/BalanceStat.csv", File.ReadAllText(data + "CsvScript/BalanceStat.csv").Replace("\n1;3000;", "\n1.25;3000;"));
        m_player.Start("LoginScene");

        Assert.Equal(0.5f, Tables.GetShopScript(1)._requireNum);
        DropAsset drop = Tables.GetStageScript(101)._stageReward[(int)StageDifficult.Normal]._dropAssets;
        Assert.Equal(30.5f, drop._chance);
        Assert.Equal(89.5f, drop._dropTable[ItemDropType.Grade1]);
        // The center level lies at 0.5 * 1.25 of the way from level 1's 300 to the last level's 3000.
        UnitLevelData attacker = Tables.GetLevelData(Util.ChangeFromUnitNameToUnitIndex("PlayerAttacker"), 1);
        // 0.5 × 1.25 = 0.625, and 300 + 0.625 × (3000 − 300) = 300 + 1687.5 = 1987.5.
        Assert.Equal(1987.5f, attacker.GetLevelData(35).GetStatValue(StatusIndex.MaxHealthPoint));
    }

    [Fact]
    public void AMissingEnhanceSheetIsLoggedAndSkipped()
    {
        File.Delete("Assets/Resources/GameData/CsvScript/EnhanceSkillScript.csv");
        m_player.Start("LoginScene");

        // The missing sheet is logged as an error with no thrown exception, and loading still
        // reaches the quest chat table.
        Assert.Contains("Error", Log);
        Assert.DoesNotContain("exception", Log);
        Assert.NotNull(Tables.GetQuestChatScript("Tutorial1_1"));
    }
}
