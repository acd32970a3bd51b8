/*
 * Checks that each part of the saved state survives a restart, that timers recover values on
 * schedule and catch up on time spent closed, and that the cloud slot round-trips through quit and
 * Load. The parts are user, team, inventory, stages, dungeons, shop, achievements, arbeit,
 * options, quests and runes. StartTown follows the game's order: the login scene, then the town,
 * whose first frame reads the state before any assertion. Most tests change state through a part's
 * own methods, restart with again, and read the result back through UserInfo. The helper
 * properties look their values up on every use, so they follow the restarted game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The saved state as the game sets it up: the login scene's managers, then the town, whose first
// start reads every part; later screens call the parts as below.
public class SavedStateTests : GameTest
{
    /// <summary>
    /// Re-read on each use, so after a restart it is the restarted game's instance.
    /// </summary>
    UserInfo User
    {
        get { return UserInfo.Instance; }
    }

    /// <summary>
    /// Looked up by name in the unit table on each use.
    /// </summary>
    int Knight
    {
        get { return Util.ChangeFromUnitNameToUnitIndex("Knight"); }
    }

    /// <summary>
    /// Gold is the inventory count of the Gold item, not a field of its own.
    /// </summary>
    int Gold
    {
        get { return User.invenData.GetItemNum(Util.ChangeFromItemNameToItemIndex("Gold")); }
    }

    /// <summary>
    /// The timer manager's running total in seconds. Tests set saved times relative to it.
    /// </summary>
    int Now
    {
        get { return TimerManager.Instance.totalSecond.totalSeconds; }
    }

    // A start of the game up to the town; again = with what the last run saved.
    void StartTown(bool again = false)
    {
        // Restart keeps what the previous run saved, while the plain Start of the first call
        // yields a new player, as the first test shows.
        if (again)
            Restart("LoginScene");
        else
            m_player.Start("LoginScene");
        // The town is loaded straight after the login scene, and one frame lets its setup read the
        // state.
        SceneManager.LoadScene("TownScene");
        m_player.Frames(1);
    }

    [Fact]
    public void FirstStartSetsUpANewPlayerAndTheNextStartFindsIt()
    {
        StartTown();
        Assert.True(User.IsSyncSaveData());
        Assert.Equal("Player", User.playerData.playerName);
        Assert.Equal(5, User.teamData.m_playerList.Count);
        Assert.All(User.teamData.m_playerList, unit => Assert.Equal(3, User.teamData.GetTeamMateByUnitIndex(unit).level));
        // The player unit is the one whose script index name is PlayerAttacker.
        Assert.Equal("PlayerAttacker", ScriptManager.Instance.GetUnitScript(User.teamData.GetPlayerUnitSaveData().unitIndex)._unitIndexName);
        Assert.Equal(23, User.invenData.actionPoint);
        Assert.Equal(3, User.shopData.GetShopSaveData().freeShopRefreshNum);
        Assert.Equal(3, User.dungeonData.mystStageList.Length);
        Assert.Equal(1, User.arbeitData.GetArbeitNum());
        Assert.True(User.optionData.onSound && User.optionData.onMusic && SoundManager.Instance.m_onSound);

        // No save is called here, yet the restart below finds all three changes.
        User.playerData.playerName = "Hero";
        User.invenData.ChangeGold(100);
        User.optionData.onSound = false;

        StartTown(true);
        Assert.Equal("Hero", User.playerData.playerName);
        Assert.Equal(100, Gold);
        // A second start must not set up the new player again: still five team members and one
        // arbeit slot.
        Assert.Equal(5, User.teamData.m_playerList.Count);
        Assert.Equal(1, User.arbeitData.GetArbeitNum());
        // Sound off in the option data reaches the sound manager on the next start.
        Assert.False(SoundManager.Instance.m_onSound);
        Assert.DoesNotContain("[error]", Log);
    }

    [Fact]
    public void TeamGrowsThroughRecruitExpLevelEvolutionRebirthRunesSkillsAndStamina()
    {
        StartTown();
        TeamData team = User.teamData;
        // Adding a member also registers a stamina timer for it and starts it at 100 stamina.
        team.AddTeamMate(Knight);
        UnitSaveData knight = team.GetTeamMateByUnitIndex(Knight);
        Assert.Contains(Knight, team.LoadUnitList());
        Assert.NotNull(TimerManager.Instance.GetStaminaTimer(Knight));
        Assert.Equal(100, knight.currStamina);

        // The level-3 threshold plus 5 raises the player to level 4 with 5 exp left, and max
        // action point rises to 24.
        team.AddPlayerExp(ScriptManager.Instance.GetLevelExpTable(3)._playerExp + 5);
        Assert.Equal(4, team.GetPlayerUnitSaveData().level);
        Assert.Equal(5, team.GetPlayerUnitSaveData().exp);
        Assert.Equal(24, User.playerData.maxActionPoint);

        // 100 - 30 = 70, then + 15 = 85.
        team.UseStamina(Knight, 30);
        Assert.Equal(70, team.GetTeamMateByUnitIndex(Knight).currStamina);
        team.RecoveryStamina(Knight, 15);
        Assert.Equal(85, team.GetTeamMateByUnitIndex(Knight).currStamina);
        // A level-up takes the knight to level 2 and refills stamina to 100.
        team.LevelUp(Knight);
        Assert.Equal(2, team.GetTeamMateByUnitIndex(Knight).level);
        Assert.Equal(100, team.GetTeamMateByUnitIndex(Knight).currStamina);

        // Evolution raises grade to 2 and puts skill 8 into the Belong2 slot.
        team.DoEvolution(Knight);
        knight = team.GetTeamMateByUnitIndex(Knight);
        Assert.Equal(2, knight.grade);
        Assert.Equal(8, knight.skillListInfo[(int)SkillSlotIndex.Belong2]._skillIndex);

        // Skill 6 is learned into Select1 and strengthened to level 2, and removal leaves that
        // slot null.
        team.LearnSkill(Knight, SkillSlotIndex.Select1, 6);
        team.StrengthenSkill(Knight, SkillSlotIndex.Select1);
        Assert.Equal(2, team.GetTeamMateByUnitIndex(Knight).skillListInfo[(int)SkillSlotIndex.Select1]._level);
        team.RemoveSkill(Knight, SkillSlotIndex.Select1);
        Assert.Null(team.GetTeamMateByUnitIndex(Knight).skillListInfo[(int)SkillSlotIndex.Select1]);

        // A high-grade Block rune at level 4 is equipped in slot 0 and then taken out of the
        // inventory with UseItem. It is then equipped again in slot 1 and slot 0 is emptied, so
        // one rune is worn and none is in the inventory.
        int arrayIndex = User.enhanceRuneData.AddEnhanceRune(Util.GetEnhanceRuneItemIndexByGrade(ItemGrade.High), EnhanceStatusIndex.Block, EnhanceStatusIndex.None, ItemGrade.High, 4);
        team.Equip(Knight, 0, User.enhanceRuneData.GetEnhanceRuneSaveData(arrayIndex));
        User.enhanceRuneData.UseItem(arrayIndex);
        team.Equip(Knight, 1, team.LoadEquipData(Knight)._equipData[0]);
        team.UnEquip(Knight, 0);
        Assert.Equal(1, team.GetEquipNum(Knight));
        Assert.Equal(0, User.enhanceRuneData.GetTotalNum());

        // Rebirth sets max grade 5 and level 1 and takes off the equipment. The worn rune returns
        // to the inventory with its Block status at level 4.
        team.DoRebirth(Knight);
        knight = team.GetTeamMateByUnitIndex(Knight);
        Assert.Equal(5, knight.maxGrade);
        Assert.Equal(1, knight.level);
        Assert.Equal(0, team.GetEquipNum(Knight));
        EnhanceRuneSaveData rune = Assert.Single(User.enhanceRuneData.GetEnhanceRuneList()).Value;
        Assert.Equal(EnhanceStatusIndex.Block, rune._mainStatus[0]._status);
        Assert.Equal(4, rune._mainStatus[0]._level);
    }

    [Fact]
    public void StageRecordsEntriesAndDungeonsAreKept()
    {
        StartTown();
        StageData stage = User.stageData;
        Assert.Equal(0, stage.GetPerfectClearStage());
        // Stage 101 is completed by number and then by index name. The record shows two clears and
        // keeps the higher score, 500 over 300, so both calls reach the same stage.
        stage.CompleteStage(101, StageDifficult.Normal, 500, 2, false);
        stage.CompleteStage("Stage1_1", StageDifficult.Normal, 300, 3, false);
        StageDifficultSaveData record = stage.GetCompleteStageInfo(101)._difficultData[0];
        Assert.Equal(2, record._clearNum);
        Assert.Equal(500, record._maxScore);
        Assert.True(stage.IsRecieveClearReward(101, StageDifficult.Normal));
        Assert.Equal(0, stage.GetPerfectClearStage());
        // Only this completion, with the last argument true, makes a stage the perfect-clear
        // stage.
        stage.CompleteStage(201, StageDifficult.Normal, 100, 3, true);
        Assert.Equal(201, stage.GetPerfectClearStage());

        stage.SaveEntryList(2, new int[] { 1, 2, 0, 0, 0, 0, 0, 0 });
        stage.SaveLastEntryIndex(2);
        // Entering twice counts 2 for Normal2 on stage 101.
        User.playerData.EnterStage(101, StageDifficult.Normal2);
        User.playerData.EnterStage(101, StageDifficult.Normal2);

        DungeonData dungeon = User.dungeonData;
        // Only myst slots that hold a stage are completed. AddStage then brings the count to 1,
        // with a CleanupMyst stage in slot 0.
        for (int i = 0; i < 3; ++i)
        {
            if (dungeon.mystStageList[i] != 0)
                dungeon.CompleteMystStage(i);
        }
        dungeon.AddStage();
        Assert.Equal(1, dungeon.currNumMyst);
        Assert.Equal(StageType.CleanupMyst, ScriptManager.Instance.GetStageScript(dungeon.mystStageList[0])._type);
        dungeon.OpenMasuDungeon(false);
        Assert.True(dungeon.IsOpenMasuDungeon());
        // An open Masu dungeon shows MasuPanel as the second line under Town.
        Assert.Equal("MasuPanel", m_player.Show("Town").Split('\n')[1].Trim());
        dungeon.AddEndlessTrainingIndex();
        dungeon.AddEndlessTrainingIndex();
        dungeon.SetEnableTrainingReset(false);
        // Losing the endless dungeon with the first player unit saves its current hp as 0. After
        // the restart, ResetCurrHp restores it to the max health from its index, level and grade,
        // rounded with Util.Lower.
        User.teamData.LoseEndlessDungeon(new int[] { User.teamData.m_playerList[0], 0 });

        StartTown(true);
        stage = User.stageData;
        Assert.True(stage.IsCompleteStage(101));
        Assert.Equal(new int[] { 1, 2, 0, 0, 0, 0, 0, 0 }, stage.LoadEntryList());
        Assert.Equal(2, User.playerData.LoadEnterStage(101)[(int)StageDifficult.Normal2]);
        Assert.Equal(1, User.dungeonData.currNumMyst);
        Assert.True(User.dungeonData.IsOpenMasuDungeon());
        User.dungeonData.RemoveMasuDungeon();
        Assert.False(User.dungeonData.IsOpenMasuDungeon());
        Assert.Equal(2, User.dungeonData.endlessTriningIndex);
        Assert.False(User.dungeonData.enableEndlessTrainingReset);
        UnitSaveData player = User.teamData.LoadUnitData(User.teamData.m_playerList[0]);
        int fullHp = Util.Lower(Util.CalcStatus(null, TeamIndex.PLAYER, player.unitIndex, player.level, player.grade).GetStatusValue(StatusIndex.MaxHealthPoint));
        Assert.Equal(0, player.currHp);
        User.teamData.ResetCurrHp();
        Assert.Equal(fullHp, User.teamData.LoadUnitData(player.unitIndex).currHp);
    }

    [Fact]
    public void ShopAchievementsArbeitVipAdsAndOptionsAreKept()
    {
        StartTown();
        // One free refresh (3 → 2) and one paid refresh are used before the restart.
        User.shopData.UseFreeRefreshNum();
        User.shopData.UseRefreshNum();
        User.shopData.AddEventShop(ShopCategory.Gold, 0, 1, 10, 2);
        User.shopData.BuyShop(ShopCategory.Gold, 0);
        User.achivementData.SaveAchivement(AchiveIndex.TutorialClear);
        // +300 then -100 leaves 200 gold. The acquired-item total records only the gain, 300.
        User.invenData.ChangeGold(300);
        User.invenData.ChangeGold(-100);
        // AddArbeit gives a second slot, and SetArbeit puts the knight to work in slot 1.
        User.arbeitData.AddArbeit();
        User.arbeitData.SetArbeit(1, "Farm", Knight, true, 5, new TimeData(600));
        // A VIP ticket started today reads 30 days remaining after the restart.
        User.playerData.SaveVipTicketStartDay(TimerManager.Instance._durationDay);
        User.playerData.SaveAdvertisingData(3);
        User.optionData.battleSpeed = BattleSpeed.Fast;

        StartTown(true);
        ShopSaveData shop = User.shopData.GetShopSaveData();
        Assert.Equal(2, shop.freeShopRefreshNum);
        Assert.Equal(1, shop.useRefresh);
        Assert.Equal(1, User.shopData.GetEventShopSellNum(ShopCategory.Gold, 0));
        Assert.Equal(0, User.achivementData.LoadCompleteAchivement(AchiveIndex.TutorialClear));
        Assert.Equal(200, Gold);
        Assert.Equal(300, User.achivementData.LoadAcquireItem(Util.ChangeFromItemNameToItemIndex("Gold")));
        Assert.Equal(2, User.arbeitData.GetArbeitNum());
        Assert.True(User.arbeitData.IsArbeit(Knight));
        Assert.Equal(30, User.playerData.GetRemainVipDay());
        Assert.True(User.playerData.LoadAdvertisingData()[3]);
        Assert.Equal(BattleSpeed.Fast, User.optionData.battleSpeed);
    }

    // A linked game writes the cloud slot of the signed-in account when it quits; after the
    // device's PlayerPrefs are lost the login menu's Load brings it back before the town sets it up.
    [Fact]
    public void QuitWritesTheCloudSlotAndLoadBringsItBackAfterAWipe()
    {
        // This variable names the signed-in account. The finally clears it so later tests run with
        // no account.
        Environment.SetEnvironmentVariable("GPGS_ACCOUNT", "tester");
        try
        {
            m_player.Start("LoginScene");
            m_player.Wait(2.2f);
            m_player.Click("Login/AndMenu/Start");
            m_player.Wait(2f);
            User.playerData.playerName = "Hero";
            ScriptManager.Instance.SaveLanguageData(LanguageIndex.English);
            User.invenData.ChangeGold(500);
            User.invenData.ChangeActionPoint(-5);
            User.teamData.AddTeamMate(Knight);
            User.enhanceRuneData.AddEnhanceRune(11, EnhanceStatusIndex.Evade, EnhanceStatusIndex.Block, ItemGrade.Normal, 2);
            User.stageData.CompleteStage(101, StageDifficult.Normal, 400, 3, false);
            User.questData.AddReadyQuest(3);
            // Quitting writes exactly one cloud slot file, and it holds the player's name.
            m_player.Command("quit", TextWriter.Null);
            string slot = Assert.Single(CloudSlots());
            Assert.Contains("Name=\"Hero\"", File.ReadAllText(slot));

            // Deleting PlayerPrefs.txt from persistent data stands for the device losing its local
            // save.
            File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
            Restart("LoginScene");
            m_player.Wait(2.2f);
            // With an account linked, the login menu offers a Load button.
            Assert.Contains("Load [Button]\n", m_player.Show("Login/AndMenu"));
            m_player.Click("Login/AndMenu/Load");
            m_player.Wait(2f);
            // The unit name is read in English, the language set before quitting.
            Assert.Equal("Swordsman", ScriptManager.Instance.GetUnitScript(1)._unitName);
            Assert.Equal("tester", User.GetLinkAccount());
            Assert.Equal("Hero", User.playerData.playerName);
            Assert.Equal(500, Gold);
            // 23 - 5 = 18 action points.
            Assert.Equal(18, User.invenData.actionPoint);
            Assert.NotNull(User.teamData.GetTeamMateByUnitIndex(Knight));
            // Rune 0's support status is Block, the second status passed when it was added.
            Assert.Equal(EnhanceStatusIndex.Block, User.enhanceRuneData.GetEnhanceRuneSaveData(0)._supportStatus[0]._status);
            Assert.Equal(400, User.stageData.GetCompleteStageInfo(101)._difficultData[0]._maxScore);
            Assert.True(User.questData.IsReadyQuest(3) && !User.questData.IsRemoveQuest(3));

            // A backup without achievements over this device: the acquired-item totals are seeded
            // again from the restored inventory, and a player unit wears none of the device's runes.
            int player = User.teamData.m_playerList[0];
            // The rune is equipped on the device before a backup that lacks that equip is loaded
            // over it.
            User.teamData.Equip(player, 1, User.enhanceRuneData.GetEnhanceRuneSaveData(0));
            XmlDocument doc = new XmlDocument();
            doc.Load(slot);
            // Removing the Achive node makes the slot a backup without achievements.
            doc.DocumentElement.RemoveChild(doc.DocumentElement.SelectSingleNode("Achive"));
            doc.Save(slot);
            Restart("LoginScene");
            Assert.Equal(LanguageIndex.English, ScriptManager.Instance.languageIndex);
            // The slot's name after the CloudSlot_ prefix is passed to LoadGame. ProcessLoad
            // applies it before the town starts.
            AndroidManager.Instance.LoadGame(Path.GetFileNameWithoutExtension(slot).Substring("CloudSlot_".Length), result => { });
            AndroidManager.Instance.ProcessLoad();
            SceneManager.LoadScene("TownScene");
            m_player.Frames(1);
            // The acquired Gold total is seeded again from the restored inventory's 500.
            Assert.Equal(500, User.achivementData.LoadAcquireItem(Util.ChangeFromItemNameToItemIndex("Gold")));
            Assert.Equal(0, User.teamData.GetEquipNum(player));

            // While a load replaces the parts, no timer changes them; the town that sets them up
            // again runs one timer of each.
            AndroidManager.Instance.ProcessLoad();
            m_player.Wait(280);
            Assert.Equal(18, User.invenData.actionPoint);
            // Setting the town up again leaves one ActionPointTimer, not two.
            SceneManager.LoadScene("TownScene");
            m_player.Frames(2);
            Assert.Single(TimerManager.Instance.gameObject.GetComponents<ActionPointTimer>());
        }
        finally
        {
            Environment.SetEnvironmentVariable("GPGS_ACCOUNT", null);
        }
    }

    [Fact]
    public void WithoutAnAccountThereIsNoCloudSlot()
    {
        StartTown();
        m_player.Command("quit", TextWriter.Null);
        // Nobody is signed in, so no slot loads, whatever its name.
        bool loaded = true;
        // loaded starts true, so reading false proves the callback ran and reported failure.
        AndroidManager.Instance.LoadGame("Slot", result => loaded = result);
        Assert.False(loaded);
        Assert.Null(AndroidManager.Instance.GetAccountGPGS());
        Assert.Empty(CloudSlots());
    }

    /// <summary>
    /// Lists the cloud slot files in persistent data.
    /// </summary>
    static string[] CloudSlots() => Directory.GetFiles(Application.persistentDataPath, "CloudSlot_*.xml");

    [Fact]
    public void TimersRecoverEachInItsPeriodUpToItsCap()
    {
        StartTown();
        // With deltaTime 1, each waited frame is one second. The finally sets it back to 1/30.
        Time.deltaTime = 1f;
        try
        {
            User.teamData.AddTeamMate(Knight);
            m_player.Wait(1);
            // Action point goes 23 → 21 and the knight's stamina 100 → 97.
            User.invenData.ChangeActionPoint(-2);
            User.teamData.UseStamina(Knight, 3);
            for (int i = 0; i < 3; ++i)
            {
                if (User.dungeonData.mystStageList[i] != 0)
                    User.dungeonData.CompleteMystStage(i);
            }
            // The myst and cleanup timers are synced to now, and the shop refresh is turned off
            // with its timer reset, so all their periods start here.
            User.dungeonData.SetLastSuppressionTime(TimerManager.Instance.totalSecond);
            TimerManager.Instance.cleanupTimer.SyncTimer(TimerManager.Instance.totalSecond);
            User.shopData.SetEnableRefresh(false);
            TimerManager.Instance.refreshShopTimer.ResetTime();

            // At 265 s no action point has returned yet, while stamina has gained 2 (97 → 99).
            m_player.Wait(265);
            Assert.Equal(21, User.invenData.actionPoint);
            Assert.Equal(99, User.teamData.GetTeamMateByUnitIndex(Knight).currStamina);
            // Ten seconds later one action point returns (22), and stamina stops at its cap of
            // 100.
            m_player.Wait(10);
            Assert.Equal(22, User.invenData.actionPoint);
            Assert.Equal(100, User.teamData.GetTeamMateByUnitIndex(Knight).currStamina);
            // 7190 s after the sync there is still no myst stage and no refresh.
            m_player.Wait(6915);
            Assert.Equal(0, User.dungeonData.currNumMyst);
            Assert.False(User.shopData.GetShopSaveData().enableRefresh);
            // By 7210 s one myst stage and the refresh are back, and action point has reached its
            // cap of 23.
            m_player.Wait(20);
            Assert.Equal(1, User.dungeonData.currNumMyst);
            Assert.True(User.shopData.GetShopSaveData().enableRefresh);
            Assert.Equal(23, User.invenData.actionPoint);
            Assert.Equal(100, User.teamData.GetTeamMateByUnitIndex(Knight).currStamina);
        }
        finally
        {
            Time.deltaTime = 1f / 30f;
        }
    }

    [Fact]
    public void TimeWhileClosedIsCaughtUpAtStartUpToTheCaps()
    {
        StartTown();
        User.teamData.AddTeamMate(Knight);
        int now = Now;
        // Action point is 23 - 10 = 13 with a last recovery 600 s ago. The start brings it to 15.
        User.invenData.ChangeActionPoint(-10);
        User.playerData.lastActionPointTime = new TimeData(now - 600);
        // Stamina is 50 with a last recovery 900 s ago. The start brings it to 60.
        User.teamData.UseStamina(Knight, 50);
        User.teamData.SetLastStaminaTime(Knight, new TimeData(now - 900));
        for (int i = 0; i < 3; ++i)
        {
            if (User.dungeonData.mystStageList[i] != 0)
                User.dungeonData.CompleteMystStage(i);
        }
        // Five 7200 s periods have passed since the last suppression, but the myst count stops at
        // 3.
        User.dungeonData.SetLastSuppressionTime(new TimeData(now - 5 * 7200));
        User.shopData.SetEnableRefresh(false);
        // One full 7200 s has passed since the last shop refresh, so refresh is enabled again.
        User.shopData.SetLastRefreshTime(new TimeData(now - 7200));

        StartTown(true);
        Assert.Equal(15, User.invenData.actionPoint);
        Assert.Equal(60, User.teamData.GetTeamMateByUnitIndex(Knight).currStamina);
        Assert.Equal(3, User.dungeonData.currNumMyst);
        Assert.True(User.shopData.GetShopSaveData().enableRefresh);
    }

    [Fact]
    public void ADayChangeResetsTheDailyThingsAndEndsAnExpiredVip()
    {
        StartTown();
        // Collects the action event messages sent from here on, so the ChangeDay message can be
        // checked.
        Recorder recorder = Record();
        User.questData.enableResetDailyQuest = false;
        User.shopData.UseFreeRefreshNum();
        User.shopData.UseCrystalRefreshNum();
        User.dungeonData.SetEnableTrainingReset(false);
        // A VIP started 29 days ago runs out when the day changes.
        User.playerData.SaveVipTicketStartDay(-29);

        // Moving the install time back a day makes the duration day 1. The 1.1 s wait lets the
        // timer see the change.
        TimerManager.Instance.m_firstInstallTime = TimerManager.Instance.m_firstInstallTime.AddDays(-1);
        m_player.Wait(1.1f);
        Assert.Equal(1, TimerManager.Instance._durationDay);
        Assert.True(User.questData.enableResetDailyQuest);
        Assert.Equal(3, User.shopData.GetShopSaveData().freeShopRefreshNum);
        Assert.Equal(0, User.shopData.GetShopSaveData().useCrystalRefresh);
        Assert.True(User.dungeonData.enableEndlessTrainingReset);
        Assert.False(User.playerData.IsApplyVip());
        Assert.Contains(ActionEventMessage.ChangeDay, recorder.m_messages);
    }

    // The three one-time conversions of old stat upgrades into runes, and the max grade fix, as an
    // old save meets them at start.
    [Fact]
    public void OldUpgradesBecomeRunesOnceAndTheMaxGradeIsMended()
    {
        StartTown();
        TeamData team = User.teamData;
        // Dog goes into the team ahead of Knight and is given no old upgrades.
        team.AddTeamMate(Util.ChangeFromUnitNameToUnitIndex("Dog"));
        team.AddTeamMate(Knight);
        UnitSaveData knight = team.LoadUnitData(Knight);
        // A max grade of 4 is written for the start to mend to 5.
        knight._maxGrade = 4;
        knight._lastStaminaTime = new TimeData(Now + 1000);
        // Two old upgrades are set: physical attack at 3 with value 20, and turn speed at 6 with
        // value 30.
        knight._enhanceSkillList._enhanceList[0] = new EnhanceSkill { _index = StatusIndex.PhysicalAttack, _enhanceNum = 3, _value = 20 };
        knight._enhanceSkillList._enhanceList[1] = new EnhanceSkill { _index = StatusIndex.TurnSpeed, _enhanceNum = 6, _value = 30 };
        team.SaveUnitData(knight);
        // Deleting the three done-flags makes the next start run all three conversions again.
        Util.DeleteBinaryFormat("CompleteTransEnhance");
        Util.DeleteBinaryFormat("CompleteTransTurnSpeedEnhance");
        Util.DeleteBinaryFormat("CompleteTransTurnSpeedEnhance2");

        StartTown(true);
        Assert.Equal(5, User.teamData.GetTeamMateByUnitIndex(Knight).maxGrade);
        EnhanceRuneSaveData equipped = User.teamData.LoadEquipData(Knight)._equipData[0];
        // The knight now wears a physical-attack rune at level 6 in slot 0. The inventory holds 2
        // runes, all high grade.
        Assert.Equal(EnhanceStatusIndex.PhysicalAttack, equipped._mainStatus[0]._status);
        Assert.Equal(6, equipped._mainStatus[0]._level);
        Assert.Equal(2, User.enhanceRuneData.GetTotalNum());
        Assert.All(User.enhanceRuneData.GetEnhanceRuneList().Values, rune => Assert.Equal(ItemGrade.High, rune._itemGrade));

        // A save whose second turn-speed pass never ran: a unit without turn speed does not stop
        // the pass for the units after it.
        Util.DeleteBinaryFormat("CompleteTransTurnSpeedEnhance2");
        StartTown(true);
        // Deleting only the second flag reruns that pass once, adding a third rune, and the flag
        // is then set.
        Assert.Equal(3, User.enhanceRuneData.GetTotalNum());
        Assert.True(User.teamData.LoadCompleteTransTurnSpeedEnhance2());

        // With the flag set, a further start adds no rune and leaves slot 0 as it was and slot 1
        // empty.
        StartTown(true);
        Assert.Equal(3, User.enhanceRuneData.GetTotalNum());
        Assert.Equal(EnhanceStatusIndex.PhysicalAttack, User.teamData.LoadEquipData(Knight)._equipData[0]._mainStatus[0]._status);
        Assert.Null(User.teamData.LoadEquipData(Knight)._equipData[1]);
    }
}
