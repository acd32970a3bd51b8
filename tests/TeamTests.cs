/*
 * Drives the town's team screen through the shared player. Each test builds the same town with
 * Town, clicks UI paths, reads the shown UI tree back as text, and checks both that text and the
 * saved data in UserInfo. Enter and Exit wrap most sub-panel visits: they assert the team list is
 * locked while a panel is open and unlocked after it closes, so a panel is entered before its
 * buttons are clicked and exited before the next one opens. State is set directly through
 * TeamData, inventory and rune data between clicks, and most asserts match exact label lines of
 * the tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The team screen of the town as a player uses it: the list, the picked teammate's info, the
// sub-panels and what each does to the saved unit; the player's own info and the save check.
public class TeamTests : GameTest
{
    /// <summary>
    /// Each of these reads UserInfo.Instance when accessed, so they follow the current instance.
    /// </summary>
    static UserInfo User { get { return UserInfo.Instance; } }
    static TeamData Team { get { return UserInfo.Instance.teamData; } }
    /// <summary>
    /// Resolves the Knight's unit index from its name on each access.
    /// </summary>
    static int Knight { get { return Util.ChangeFromUnitNameToUnitIndex("Knight"); } }

    static int Item(string name)
    {
        return Util.ChangeFromItemNameToItemIndex(name);
    }

    // The town of a player past every quest, with the Knight on the team.
    void Town()
    {
        m_player.Start("LoginScene");
        // The quest list and the daily-reset flag are set before TownScene loads, so the town is
        // built from this state.
        User.questData.SaveRemoveQuestList(new List<int> { 1, 2, 3, 101, 201, 202 });
        User.questData.enableResetDailyQuest = false;
        SceneManager.LoadScene("TownScene");
        // SceneManager.LoadScene takes effect on a later frame, so frames are run before the team
        // is changed.
        m_player.Frames(2);
        // The Knight joins only after the town is up, and the tests' paths reach it as
        // Grid/Knight.
        Team.AddTeamMate(Knight);
    }

    string Show(string path = "")
    {
        // Show paths take a leading slash, as in "/InfoPanel", while Click adds its own "Town/"
        // separator; the default empty path returns the whole town tree.
        return m_player.Show("Town" + path);
    }

    void Click(string path)
    {
        m_player.Click("Town/" + path);
    }

    void PickKnight()
    {
        Click("Team");
        Click("TeamPanel/TeamList/Grid/Knight");
    }

    // A sub-panel opens from the team screen and locks the list while it is open.
    void Enter(string button)
    {
        Click("TeamPanel/" + button);
        // The list's Knight entry is shown with a "(disabled)" suffix while a sub-panel is open.
        Assert.Contains("Knight [Button] (disabled)", Show("/TeamPanel/TeamList"));
    }

    // Its exit closes it and rebuilds the list, unlocked.
    void Exit(string panel, string exit = "Exit")
    {
        Click(panel + "/" + exit);
        // Checks only the last path segment, for example "StrengthenPanel" out of
        // "TeamPanel/StrengthenPanel", against the whole town tree.
        Assert.DoesNotContain(panel.Substring(panel.LastIndexOf('/') + 1), Show());
        // The newline right after "[Button]" rules out a "(disabled)" suffix, so this proves the
        // list is unlocked again.
        Assert.Contains("Knight [Button]\n", Show("/TeamPanel/TeamList"));
    }

    [Fact]
    public void TheTeamScreenShowsThePickedTeammateWithAStaminaCountdownAndCloses()
    {
        Town();
        m_player.Wait(1f);
        // Using 2 of 100 stamina gives the 98 / 100 value and the 0.98 slider checked below.
        Team.UseStamina(Knight, 2);
        m_player.Wait(1f);
        Click("Team");
        Assert.Contains("TeamList\n      Grid\n        Knight [Button]\n          Label \"기사\"", Show());

        Click("TeamPanel/TeamList/Grid/Knight");
        string info = Show("/InfoPanel");
        Assert.StartsWith("InfoPanel\n  Name \"기사\"\n  Level \"1 (Max : 20)\"\n  Type [Type_Defender]\n  Card\n    Image [Knight_1]\n    Grade \"★☆☆\"\n  Stamina\n    Slider slider=0.98\n    Value \"98 / 100\"", info);
        Assert.Contains("Status\n    HP \"최대 체력 420\"\n    PA \"물리 공격력 32\"", info);
        // The Edit button belongs to the player's info, not to a unit's.
        Assert.DoesNotContain("Edit", info);

        // Seconds to full: the running 90 s period plus one more point, down by one each second.
        int seconds = Seconds();
        // Two points are missing, so the wait is the remainder of the running period, 1 to 90 s,
        // plus one full 90 s period.
        Assert.InRange(seconds, 91, 180);
        m_player.Wait(1f);
        Assert.Equal(seconds - 1, Seconds());
        Team.SetCurrStamina(Knight, 100);
        m_player.Wait(1f);
        // At full stamina the countdown reads zero seconds.
        Assert.Contains("Value \"100 / 100\"\n    Time \"0초 후 가득\"", Show("/InfoPanel"));

        Click("TeamPanel/Exit");
        Assert.DoesNotContain("TeamPanel", Show());
        Assert.DoesNotContain("InfoPanel", Show());
    }

    [Fact]
    public void RightAfterOpeningTheButtonsActOnTheFirstUnitAndAMetUnitOnlyCombines()
    {
        Town();
        // Dog is only met, not on the team.
        Team.AddMeetUnit(Util.ChangeFromUnitNameToUnitIndex("Dog"));
        Click("Team");
        // No teammate has been clicked yet, so the panel shows the Knight, the first unit in the
        // list.
        Enter("Strengthen");
        Assert.Contains("Name \"기사\"\n  Level \"1 (Max : 20)\"", Show("/TeamPanel/StrengthenPanel"));
        Exit("TeamPanel/StrengthenPanel");
        Click("TeamPanel/TeamList/Grid/Dog");
        // With the met Dog picked, five controls in the team panel are disabled, and Combination
        // is not one of them.
        Assert.Equal(5, Regex.Matches(Show("/TeamPanel"), "disabled").Count);
        Assert.Contains("Combination [Button]\n", Show("/TeamPanel"));
        Assert.DoesNotContain("[exception]", Log);
    }

    [Fact]
    public void TheBackKeyClosesTheTeamScreenAsItsExitDoes()
    {
        Town();
        Click("Team");
        // The command's printed output goes to a throwaway StringWriter.
        m_player.Command("key Escape", new StringWriter());
        Assert.DoesNotContain("TeamPanel", Show());
        Assert.DoesNotContain("InfoPanel", Show());
    }

    int Seconds()
    {
        // Takes the digits before 초 in the Time label; a label starting "\"150초" gives 150.
        return int.Parse(Regex.Match(Show("/InfoPanel/Stamina/Time"), "\"(\\d+)초").Groups[1].Value);
    }

    [Fact]
    public void TheNameEditOfThePlayerInfoSavesTheNameAndRedrawsOnlyAShownUnit()
    {
        Town();
        // A finished name input while the info panel shows no unit is not this panel's.
        Click("Team");
        Click("TeamPanel/Exit");
        TownScene.Instance.m_inputPanel.OpenPanel();
        Click("InputPanel/OK");
        Assert.DoesNotContain("[exception]", Log);
        // The OK does nothing here, so the input panel stays open and has to be closed by hand.
        Assert.Contains("InputPanel", Show());
        TownScene.Instance.m_inputPanel.ClosePanel();

        Click("Player");
        // The town's player has reached level 3.
        Assert.Contains("Level \"3 (Max : 20)\"", Show("/InfoPanel"));
        Assert.Contains("EditLabel \"이름\"\n  Edit [Button]\n    Label \"바꾸기\"\n  Exp\n    Slider slider=0\n    Value \"0 / 540\"", Show("/InfoPanel"));
        Click("InfoPanel/Edit");
        Assert.Contains("Input input=\"Player\"", Show("/InputPanel"));
        m_player.Command("type Town/InputPanel/Input Arthur", new StringWriter());
        // The experience is added before OK, so the 7 / 540 below shows that OK redraws the
        // player's info.
        Team.AddPlayerExp(7);
        Click("InputPanel/OK");
        Assert.Equal("Arthur", User.playerData.LoadPlayerData()._name);
        Assert.DoesNotContain("InputPanel", Show());
        Assert.Contains("Value \"7 / 540\"", Show("/InfoPanel"));
        // Escape closes the player's info the same way it closes the team screen.
        m_player.Command("key Escape", new StringWriter());
        Assert.DoesNotContain("InfoPanel", Show());
    }

    [Fact]
    public void EvolutionRaisesTheGradeToTheMaxGradeAndRebirthThenRaisesTheMaxGrade()
    {
        Town();
        PickKnight();
        Enter("Rebirth");
        // At grade 1 of max 3 and level 1, Rebirth is disabled.
        Assert.Contains("Grade \"1 / 3 Lv.1\"\n  Rebirth [Button] (disabled)", Show("/RebirthPanel"));
        Exit("RebirthPanel");

        Enter("Evolution");
        Click("EvolutionPanel/Evolution");
        // The first evolution puts skill 8 into the Belong2 slot.
        Assert.Equal(8, Team.LoadUnitData(Knight).skillListInfo[(int)SkillSlotIndex.Belong2]._skillIndex);
        Click("EvolutionPanel/Evolution");
        Assert.Contains("Grade \"3 / 3\"\n  Evolution [Button] (disabled)", Show("/EvolutionPanel"));
        // Each evolution is counted in the player data: two clicks give 2.
        Assert.Equal(2, User.playerData.numEvolution);
        Exit("EvolutionPanel");

        Team.LevelUp(Knight);
        int rune = User.enhanceRuneData.AddEnhanceRune(Item("EnhanceRune1"), EnhanceStatusIndex.Block, EnhanceStatusIndex.None, ItemGrade.Normal, 2);
        // The rune is equipped in slot 0 and then taken out of the rune inventory, so the count
        // checked after rebirth shows where it goes.
        Team.Equip(Knight, 0, User.enhanceRuneData.GetEnhanceRuneSaveData(rune));
        User.enhanceRuneData.UseItem(rune);
        Enter("Rebirth");
        Click("RebirthPanel/Rebirth");
        UnitSaveData knight = Team.LoadUnitData(Knight);
        // Rebirth keeps grade 3, raises the max grade from 3 to 5 and resets the level to 1.
        Assert.Equal(new[] { 3, 5, 1 }, new[] { knight.grade, knight.maxGrade, knight.level });
        // The equipped rune is back in the inventory after rebirth.
        Assert.Equal(1, User.enhanceRuneData.GetTotalNum());
        Assert.Contains("Grade \"3 / 5 Lv.1\"\n  Rebirth [Button] (disabled)", Show("/RebirthPanel"));
        Exit("RebirthPanel");
    }

    [Fact]
    public void StrengthenPaysTheLevelsSoulForALevelUpUpToTheMaxLevel()
    {
        Town();
        Recorder recorder = Record();
        User.invenData.ChangeSoul(100);
        // Stamina is lowered to 50 so the level-up's effect on it can be seen below.
        Team.UseStamina(Knight, 50);
        PickKnight();
        Enter("Strengthen");
        Assert.Contains("Level \"1 (Max : 20)\"\n  Cost \"소울 60\"\n  Strengthen [Button]\n", Show("/TeamPanel/StrengthenPanel"));
        Click("TeamPanel/StrengthenPanel/Strengthen");
        UnitSaveData knight = Team.LoadUnitData(Knight);
        // The level-up raises the level to 2 and brings stamina back to 100 from 50.
        Assert.Equal(new[] { 2, 100 }, new[] { knight.level, knight.currStamina });
        // 100 soul minus the 60 cost leaves 40.
        Assert.Equal(40, User.invenData.GetItemNum(Item("Soul")));
        // The level-up also sends UnitLevelUp, which the recorder catches.
        Assert.Contains(ActionEventMessage.UnitLevelUp, recorder.m_messages);
        // 170 soul for level 2 is more than the 40 left.
        Assert.Contains("Level \"2 (Max : 20)\"\n  Cost \"소울 170\"\n  Strengthen [Button] (disabled)", Show("/TeamPanel/StrengthenPanel"));
        Exit("TeamPanel/StrengthenPanel");

        while (Team.LoadUnitData(Knight).level < 20)
            Team.LevelUp(Knight);
        User.invenData.ChangeSoul(100000);
        Enter("Strengthen");
        Assert.Contains("Level \"20 (Max : 20)\"", Show("/TeamPanel/StrengthenPanel"));
        // At level 20, the max, Strengthen stays disabled even with 100000 soul.
        Assert.Contains("Strengthen [Button] (disabled)", Show("/TeamPanel/StrengthenPanel"));
        Exit("TeamPanel/StrengthenPanel");
    }

    [Fact]
    public void RunesGoFromTheInventoryIntoTheFreeSlotsAndBack()
    {
        Town();
        int block = User.enhanceRuneData.AddEnhanceRune(Item("EnhanceRune2"), EnhanceStatusIndex.Block, EnhanceStatusIndex.None, ItemGrade.High, 4);
        int evade = User.enhanceRuneData.AddEnhanceRune(Item("EnhanceRune1"), EnhanceStatusIndex.Evade, EnhanceStatusIndex.None, ItemGrade.Normal, 2);
        PickKnight();
        Enter("Enhance");
        // Grade 1 gives the Knight one slot.
        Assert.Contains("Slot1 [Slot]\n    Label \"빈 칸\"\n  Runes\n    " + block + " [Button]\n      Label \"고급 강화 룬 막기 +4\"", Show("/EnhancePanel"));
        Assert.DoesNotContain("Slot2", Show("/EnhancePanel"));

        // Clicking a listed rune equips it into the first free slot.
        Click("EnhancePanel/Runes/" + block);
        Assert.Equal(EnhanceStatusIndex.Block, Team.LoadEquipData(Knight)._equipData[0]._mainStatus[0]._status);
        // An equipped rune leaves the rune inventory.
        Assert.Null(User.enhanceRuneData.GetEnhanceRuneSaveData(block));
        Assert.Contains("Slot1 [Slot]\n    Label \"고급 강화 룬 막기 +4\"", Show("/EnhancePanel"));
        // No free slot is left for the second rune.
        Click("EnhancePanel/Runes/" + evade);
        Assert.Equal(1, Team.GetEquipNum(Knight));
        Assert.NotNull(User.enhanceRuneData.GetEnhanceRuneSaveData(evade));

        // Clicking a filled slot unequips its rune back to the inventory, leaving two runes there
        // again.
        Click("EnhancePanel/Slot1");
        Assert.Equal(0, Team.GetEquipNum(Knight));
        Assert.Equal(2, User.enhanceRuneData.GetTotalNum());
        Assert.Contains("Label \"고급 강화 룬 막기 +4\"", Show("/EnhancePanel/Runes"));
        Exit("EnhancePanel");
    }

    [Fact]
    public void SkillsAreStrengthenedToTheMaxLevelLearnedFromBooksAndRemovedFromSelectSlots()
    {
        Town();
        User.invenData.GainItem(Item("SkillBookHeal"), 1);
        User.invenData.GainItem(Item("SkillBookShieldWall"), 1);
        PickKnight();
        Enter("Skill");
        // Strengthen is disabled until a skill is picked.
        Assert.Contains("Skills\n    Start [Button]\n      Label \"연속 베기 Lv.1\"\n    Attack [Button]\n      Label \"일반 공격 Lv.1\"\n    Belong1 [Button]\n      Label \"방패의 벽 Lv.1\"\n    Select1 [Button]\n      Label \"빈 칸\"\n  Strengthen [Button] (disabled)", Show("/SkillPanel"));

        Click("SkillPanel/Skills/Attack");
        // The Attack slot's skill cannot be removed.
        Assert.Contains("Remove [Button] (disabled)", Show("/SkillPanel"));
        for (int i = 0; i < 4; ++i)
            Click("SkillPanel/Strengthen");
        // Four strengthens take the skill from level 1 to level 5, after which Strengthen is
        // disabled.
        Assert.Equal(5, Team.LoadUnitData(Knight).skillListInfo[(int)SkillSlotIndex.Attack]._level);
        Assert.Contains("Attack [Select]\n      Label \"일반 공격 Lv.5\"", Show("/SkillPanel"));
        Assert.Contains("Strengthen [Button] (disabled)", Show("/SkillPanel"));

        // The Knight knows Shield Wall already, so only the Heal book is offered.
        Click("SkillPanel/Skills/Select1");
        Click("SkillPanel/Learn");
        Assert.Equal("SkillLearnPanel\n  Books\n    SkillBookHeal [Button]\n      Label \"치유\"\n  Close [Button]\n    Label \"닫기\"\n", Show("/SkillLearnPanel"));
        Click("SkillLearnPanel/Books/SkillBookHeal");
        Assert.DoesNotContain("SkillLearnPanel", Show());
        // Learning puts skill 6 into the picked Select1 slot and uses up the book.
        Assert.Equal(6, Team.LoadUnitData(Knight).skillListInfo[(int)SkillSlotIndex.Select1]._skillIndex);
        Assert.Equal(0, User.invenData.GetItemNum(Item("SkillBookHeal")));
        Assert.Contains("Select1 [Select]\n      Label \"치유 Lv.1\"", Show("/SkillPanel"));

        Click("SkillPanel/Remove");
        // Remove empties the slot to null and counts the removal in the player data.
        Assert.Null(Team.LoadUnitData(Knight).skillListInfo[(int)SkillSlotIndex.Select1]);
        Assert.Equal(1, User.playerData.numRemoveSkill);
        Exit("SkillPanel");
    }

    [Fact]
    public void ACombinableMetUnitIsListedAndJoinsForItsRecipe()
    {
        Town();
        int dog = Util.ChangeFromUnitNameToUnitIndex("Dog");
        Click("Team");
        Team.AddMeetUnit(dog);
        Click("TeamPanel/TeamList/Grid/Dog");
        Assert.Contains("Name \"강아지\"\n  Level \"1 (Max : 20)\"", Show("/InfoPanel"));
        // A met unit shows an empty stamina value.
        Assert.Contains("Value \"\"", Show("/InfoPanel/Stamina"));

        Click("TeamPanel/Combination");
        // Each cost line reads as needed / held: 2000 gold, 300 soul and one rune, all with 0
        // held.
        Assert.Contains("Cost \"골드 2000 / 0\\n소울 300 / 0\\n일반 강화 룬 1 / 0\"\n  Combination [Button] (disabled)", Show("/TeamPanel/CombinationPanel"));
        Click("TeamPanel/CombinationPanel/Exit");
        User.invenData.ChangeGold(2500);
        User.invenData.ChangeSoul(300);
        User.invenData.GainItem(Item("EnhanceRune1"), 1);
        Click("TeamPanel/Combination");
        Click("TeamPanel/CombinationPanel/Combination");
        Assert.Contains(dog, Team.LoadUnitList());
        // Of 2500 gold, 500 is left after paying 2000; the soul and the rune are used up.
        Assert.Equal(new[] { 500, 0, 0 }, new[] { User.invenData.GetItemNum(Item("Gold")), User.invenData.GetItemNum(Item("Soul")), User.invenData.GetItemNum(Item("EnhanceRune1")) });
        Assert.Equal(1, User.playerData.numCombination);
        Assert.Contains("Combination [Button] (disabled)", Show("/TeamPanel/CombinationPanel"));
        Click("TeamPanel/CombinationPanel/Exit");
        // Once joined, Dog appears once in the list, not as both a met and an owned unit.
        Assert.Single(Regex.Matches(Show("/TeamPanel/TeamList"), "Dog"));
        // With Dog on the team, no team-panel control is disabled any more.
        Assert.DoesNotContain("disabled", Show("/TeamPanel"));

        // A unit on the team is not made again, whatever the player has.
        User.invenData.ChangeGold(100000);
        User.invenData.GainItem(Item("Knight_3"), 10);
        User.invenData.GainItem(Item("EnhanceRune1"), 2);
        Click("TeamPanel/TeamList/Grid/Knight");
        Enter("Combination");
        Assert.Contains("Combination [Button] (disabled)", Show("/TeamPanel/CombinationPanel"));
    }

    [Fact]
    public void TheSaveCheckReportsPurchasesAndEachPartAndAUnitWithoutData()
    {
        Town();
        // The purchase shows up as the first line of the report, ahead of the per-part checks.
        User.playerData.BuyCrystal(30);
        Click("CheckSave");
        Assert.Contains("Report \"BuyCrystal : 30\\nCheckPlayerData\\nPlayerData Check Complete\\nCheckTeamData\\nTeamDataCheckComplete\\nCheckStageData\\nStageDataCheckComplete\\nCheckInvenData\\nItemDataCheckComplete\\n\"", Show("/CheckSaveFilePanel"));
        Click("CheckSaveFilePanel/Close");

        // Deleting the Knight's unit save file leaves the Knight in the unit list with no data,
        // and the team check reports that.
        Util.DeleteBinaryFormat("UnitSaveData_" + Knight);
        Click("CheckSave");
        Assert.Contains("CheckTeamData\\nUnit 기사 is null! UnitList와 Unit 정보가 일치 하지 않습니다.\\nTeamDataCheckComplete", Show("/CheckSaveFilePanel"));
    }
}
