/*
 * Plays the battle through the player's text commands and direct calls on the game's singletons.
 * Each game starts from the town or goes straight into a stage by LinkStageAction, and the tests
 * check turns, AI, stage scripts, end conditions, rewards, saved records, gen and way-point tiles,
 * skill events and skill directions. StartTown goes from the login scene to the town, StartBattle
 * enters a stage from there and waits three seconds for loading, and Until steps single frames
 * until a condition holds. Many checks read messages through the recorder that Record gives. Its
 * m_messages and m_params lists line up index by index, so a message's parameters are found at its
 * position.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The battle as the host plays it: from the town (or a stage that LinkStageAction takes), taps on
// units and tiles, the panels' buttons, then the rules the turns rest on.
public class BattleTests : GameTest
{
    /// <summary>
    /// Each read asks for the current Instance; none is stored in the test.
    /// </summary>
    UserInfo User { get { return UserInfo.Instance; } }
    BattleScene Battle { get { return BattleScene.Instance; } }
    /// <summary>
    /// Indexed [first, second] as in the tile names Tile{first}_{second}: Tiles[1, 5] is Tile1_5.
    /// </summary>
    Tile[,] Tiles { get { return TileManager.Instance.GetTiles(); } }

    void Do(params string[] commands)
    {
        foreach (string command in commands)
            m_player.Command(command, TextWriter.Null);
    }

    void StartTown()
    {
        m_player.Start("LoginScene");
        // The town is loaded over the login scene, and one frame lets the load take effect before
        // any command.
        SceneManager.LoadScene("TownScene");
        m_player.Frames(1);
    }

    // From the town into the stage's battle, as LinkStageAction takes the player there.
    void StartBattle(string stage)
    {
        StartTown();
        // The action is built by hand with the stage's index; StartAction then enters the stage,
        // and three seconds cover the loading, which the first test sees gone after that long.
        LinkStageAction link = new LinkStageAction();
        link.SetStageIndex(Util.ChangeFromStageNameToStageIndex(stage));
        link.StartAction();
        m_player.Wait(3);
    }

    // Frames until the game gets there (a skill's direction takes its time).
    void Until(System.Func<bool> done)
    {
        // At most 3000 frames, then the assertion fails instead of the test hanging; the condition
        // is checked once more after the loop, so a hit on the last frame counts.
        for (int i = 0; i < 3000 && !done(); i++)
            m_player.Frames(1);
        Assert.True(done());
    }

    Unit Unit(string path)
    {
        // Units are looked up by name under UnitArray; a second unit of the same name is reached
        // as "Wolf#2".
        return m_player.Find("UnitArray/" + path).GetComponent<Unit>();
    }

    [Fact]
    public void EnterAStageFromTheTownShowsLoadingThenTheMapWithBothSides()
    {
        StartTown();
        // Read before entering, because the stage's cost of 3 is checked against it at the end.
        int actionPoint = User.invenData.actionPoint;
        // Half a second in, the loading screen is up; three seconds later it has gone and the map
        // is built.
        Do("click Town/Stage", "wait 0.5");
        Assert.Contains("Loading(Clone)", m_player.Show("LoadingUiRoot"));
        Do("wait 3");
        Assert.True(Loading.Instance == null);
        Assert.Equal("StageName \"숲 입구\"\n", m_player.Show("UI/StageName"));
        Assert.Contains("[texture Map01]", m_player.Show("Map"));
        // 4 × 6 = 24 tiles, and Tile1_5 stands at (1 × 1.2, 0, 5 × 1.2) = (1.2, 0, 6); Tiles[0, 3]
        // is water and takes no move, while Tiles[3, 3] can be walked.
        Assert.Equal(4 * 6, Tiles.Length);
        Assert.True(m_player.Find("TileArray/Tile1_5").transform.position == new Vector3(1.2f, 0f, 6f));
        Assert.False(Tiles[0, 3].CheckEnableMoveMapType());
        Assert.True(Tiles[3, 3].CheckEnableMoveMapType());
        Assert.NotNull(m_player.Find("Tree01(Clone)"));

        // The player stands on one of the player gens, picked at random, while the enemies stand
        // on fixed tiles.
        Assert.Contains(Unit("PlayerAttacker").GetCurrTile(), TileManager.Instance.GetPlayerGenList().Values);
        Assert.Same(Tiles[1, 5], Unit("Wolf").GetCurrTile());
        Assert.Same(Tiles[2, 1], Unit("Naby").GetCurrTile());
        Assert.True(Unit("Wolf").pos == Tiles[1, 5].pos);
        // The turn order is shown before any turn runs, and the wolf acts first.
        Assert.Equal("TurnList \"Wolf > PlayerAttacker > Naby\"\n", m_player.Show("UI/TurnList"));
        Assert.Equal(actionPoint - 3, User.invenData.actionPoint);
        Assert.Equal(1, User.playerData.numBattle);
        Assert.DoesNotContain("[e", Log);
    }

    [Fact]
    public void TurnsRunInOrderThePlayerAttacksATappedEnemyAndAutoBattleFinishes()
    {
        StartBattle("Stage1_1");
        Recorder recorder = Record();
        Unit player = Unit("PlayerAttacker"), wolf = Unit("Wolf"), naby = Unit("Naby");
        Do("click UI/EndConditionPanel/OK", "wait 0.1");
        // The wolf watches: nobody within its move points, so it waits; then the player's turn.
        Assert.Same(player, Battle.turnUnit);
        Assert.Equal("Turn \"1턴 PlayerAttacker\"\n", m_player.Show("UI/Turn"));

        // Tapping the wolf starts the player's attack on it; Naby's turn follows before totalTurn
        // reaches 1.
        Do("click UnitArray/Wolf");
        Until(() => Battle.totalTurn == 1);
        // Each attack is the normal attack and the chain strike its attack tag brings: two hits.
        Assert.Equal(wolf.maxHp - 2 * player.CalcDamage(wolf) - 2 * naby.CalcDamage(wolf), wolf.currHp);
        // Naby acted last: its attack against the wolf's defence.
        Assert.Contains("PA \"" + (int)naby.unitStatus.GetStatusValue(StatusIndex.PhysicalAttack) + "\"", m_player.Show("UI/AttackerStat"));
        // The wolf's physical defence, as the stat panel formats it with two decimals.
        Assert.Contains("PD \"11.00\"", m_player.Show("UI/DefenderStat"));

        // Hit, the wolf is alert: next turn it bites the nearest of the two.
        Until(() => Battle.turnUnit == player);
        Assert.True(wolf.GetAi().IsAlertAI() || wolf.GetAi().IsMarchAI());
        // Which of the two was bitten depends on distance, so either one having lost HP passes.
        Assert.True(player.currHp < player.maxHp || naby.currHp < naby.maxHp);
        Assert.Same(player, Battle.turnUnit);

        // Auto plays every remaining turn; the label switches to ON and the battle runs until
        // victory.
        Do("click UI/Auto");
        Until(() => Battle.IsVictory());
        Assert.Equal("Label \"자동 ON\"\n", m_player.Show("UI/Auto/Label"));
        // The wolf's DeadEnd message carries its id, its team and a third value, 9 here, in that
        // order.
        Assert.Equal(new object[] { wolf.id, TeamIndex.ENEMY, 9 }, recorder.m_params[recorder.m_messages.IndexOf(ActionEventMessage.DeadEnd)]);
        Assert.Contains(ActionEventMessage.AllEnemyTeamDead, recorder.m_messages);
        // After the win the enemy side counts 0, the player side keeps both units, and the dead
        // wolf is gone from UnitArray.
        Assert.Equal(0, ObjectManager.Instance.GetNumEvemyTeam());
        Assert.Equal(2, ObjectManager.Instance.GetNumPlayerTeam());
        Assert.Contains("Title \"승리\"", m_player.Show("UI/EndConditionPanel"));
        Assert.DoesNotContain("Wolf", m_player.Show("UnitArray"));
    }

    [Fact]
    public void PatrolWalksTheWayPointsAndTheAiWakesAlertsAndMarches()
    {
        StartBattle("Stage1_2");
        Unit patrol = Unit("Wolf"), watch = Unit("Wolf#2"), player = Unit("PlayerAttacker");
        // Out of the wolves' sight wherever the random gen put the player.
        player.MoveTo(Tiles[0, 0]);
        Do("click UI/EndConditionPanel/OK", "wait 0.1");
        // Nearest way point (1,4), three steps within its four move points.
        Assert.Same(Tiles[1, 4], patrol.GetCurrTile());
        Assert.Same(Tiles[4, 6], watch.GetCurrTile());
        Assert.False(ObjectManager.Instance.IsEnableAlertAI());
        Assert.True(ObjectManager.Instance.IsEnableSleepAI());

        Do("click TileArray/Tile4_6", "click UnitArray/Wolf#2");
        // Once hit, the watching wolf is in alert or march by the time the turn comes back to the
        // player.
        Until(() => Battle.totalTurn == 1 && Battle.turnUnit == player);
        Assert.True(watch.GetAi().IsAlertAI() || watch.GetAi().IsMarchAI());
        // On to the next way point (3,4), round the loop.
        Assert.Same(Tiles[3, 4], patrol.GetCurrTile());
        Do("click UnitArray/Wolf");
        // Both hit and alert: the whole side is alert. Turn 2 brings the skeleton asleep, so they do not march.
        Until(() => patrol.currHp < patrol.maxHp);
        Assert.True(ObjectManager.Instance.IsEnableAlertAI());
        Until(() => ObjectManager.Instance.GetUnitList().Exists(unit => unit.name == "Skeleton"));
        Assert.True(Unit("Skeleton").GetAi().IsSleepAI());
        // The side-wide alert check fails once a sleeping unit is on the side, while the patrol
        // wolf's own state stays alert.
        Assert.False(ObjectManager.Instance.IsEnableAlertAI());
        Assert.True(patrol.GetAi().IsAlertAI());
        Assert.True(player.currHp < player.maxHp);
    }

    [Fact]
    public void StageScriptShowsConditionsLimitsControlAndForcesATapOnOneTile()
    {
        StartBattle("Stage1_1");
        // Before OK the panel lists the victory and lose conditions, and no unit has the turn.
        Assert.Equal("EndConditionPanel\n  Title \"승패 조건\"\n  Condition\n    VictoryTitle \"승리 조건\"\n    Victory \"늑대 쓰러짐\"\n"
            + "    LoseTitle \"패배 조건\"\n    Lose \"10턴 지남\"\n  OK [Button]\n    Label \"확인\"\n", m_player.Show("UI/EndConditionPanel"));
        Assert.Null(Battle.turnUnit);

        // Auto is refused while the script limits control: the label stays OFF, and only Tile1_5,
        // marked by the click effect, takes a tap.
        Do("click UI/EndConditionPanel/OK", "wait 0.1", "click UI/Auto");
        Assert.Equal("Label \"자동 OFF\"\n", m_player.Show("UI/Auto/Label"));
        Assert.True(Battle.isControllLimit);
        Assert.Same(Tiles[1, 5], Battle.m_inputManager.enableClickTile);
        Assert.NotNull(m_player.Find("ClickButtonEffect(Clone)"));

        Recorder recorder = Record();
        // Taps elsewhere, on a tile or on a unit, send no message at all.
        Do("click TileArray/Tile1_4", "click UnitArray/Naby");
        Assert.Empty(recorder.m_messages);
        // The forced tap sends ClickTile with the tile's two indices and clears both the limit and
        // the effect; Find throws ArgumentException for the effect's path once it is gone.
        Do("click TileArray/Tile1_5", "wait 0.1");
        Assert.Equal(new object[] { 1, 5 }, recorder.m_params[recorder.m_messages.IndexOf(ActionEventMessage.ClickTile)]);
        Assert.Null(Battle.m_inputManager.enableClickTile);
        Assert.Throws<System.ArgumentException>(() => m_player.Find("ClickButtonEffect(Clone)"));
        Assert.False(Battle.isControllLimit);
        Do("click UI/Auto");
        Assert.True(Battle.IsAutoBattle());
    }

    [Fact]
    public void StageScriptGensByTurnAndOnAMessageAndWinsWhenItsTurnsPass()
    {
        StartBattle("Stage1_2");
        Do("click UI/Auto", "click UI/EndConditionPanel/OK");
        // Three units at the start: the player and the two wolves.
        Assert.Equal(3, ObjectManager.Instance.GetUnitList().Count);
        Unit wolf = Unit("Wolf#2");
        // A null attacker is accepted; the wolf's death and the script's answer to DeadEnd show
        // one frame later.
        wolf.SetDamage(9999, null);
        m_player.Frames(1);
        // DeadEnd brought a new wolf; the skeleton comes at turn 2.
        Assert.Equal(2, ObjectManager.Instance.GetUnitList().FindAll(unit => unit.name == "Wolf").Count);
        // A plain frame loop with no limit; the skeleton arrives exactly at turn 2, and under auto
        // the victory comes at turn 4.
        while (ObjectManager.Instance.GetUnitList().Find(unit => unit.name == "Skeleton") == null)
            m_player.Frames(1);
        Assert.Equal(2, Battle.totalTurn);
        Until(() => Battle.IsVictory());
        Assert.Contains("Title \"승리\"", m_player.Show("UI/EndConditionPanel"));
        Assert.Equal(4, Battle.totalTurn);
    }

    [Fact]
    public void StageScriptEndsTheBattleWhenItsUnitDies()
    {
        StartBattle("Stage1_3");
        // Stage1_3 has a nexus unit and a knight that starts asleep.
        Assert.True(Unit("Nexus").IsNexus());
        Assert.True(Unit("Knight").GetAi().IsSleepAI());
        Do("click UI/Auto");
        // The wolf marches on the nexus; the knight wakes, its side marching.
        Until(() => Unit("Nexus").currHp < Unit("Nexus").maxHp);
        Until(() => !Unit("Knight").GetAi().IsSleepAI());
        // Killing the knight wins the stage although the wolf still lives, and stage 103 is stored
        // as complete.
        Unit("Knight").SetDamage(9999, Unit("PlayerAttacker"));
        Do("wait 0.1");
        Assert.True(Battle.IsVictory());
        Assert.NotNull(m_player.Find("UnitArray/Wolf"));
        Assert.True(User.stageData.IsCompleteStage(103));
    }

    [Fact]
    public void DefeatShowsItsPanelSavesTheLossAndTheTownLoadsAgain()
    {
        StartBattle("Stage1_1");
        Recorder recorder = Record();
        // AllDead kills the player side: two DeadEnd messages, one per player unit, then EndBattle
        // with false, the all-dead and fail messages, and no enemy-side message.
        ObjectManager.Instance.AllDead();
        Assert.Equal(2, recorder.m_messages.FindAll(msg => msg == ActionEventMessage.DeadEnd).Count);
        Assert.Equal(new object[] { false }, recorder.m_params[recorder.m_messages.IndexOf(ActionEventMessage.EndBattle)]);
        Assert.Contains(ActionEventMessage.AllPlayerTeamDead, recorder.m_messages);
        Assert.Contains(ActionEventMessage.FailStage, recorder.m_messages);
        Assert.DoesNotContain(ActionEventMessage.AllEnemyTeamDead, recorder.m_messages);
        Assert.Equal("EndConditionPanel\n  Title \"패배\"\n  OK [Button]\n    Label \"확인\"\n", m_player.Show("UI/EndConditionPanel"));
        Assert.True(User.stageData.lose);
        Assert.Equal(1, User.playerData.numLose);
        Assert.False(User.stageData.IsCompleteStage(101));
        // A lost battle leaves the inventory empty, with no drops.
        Assert.Empty(User.invenData.LoadInvenList());

        // OK goes back to the town after loading, and the unit save record carries the loss too.
        Do("click UI/EndConditionPanel/OK", "wait 3");
        Assert.NotNull(TownScene.Instance);
        Assert.Equal(1, User.teamData.GetPlayerUnitSaveData()._numLose);
    }

    [Fact]
    public void VictorySavesTheRecordStarsAndCostsThatTheNextStartFinds()
    {
        StartTown();
        int knight = Util.ChangeFromUnitNameToUnitIndex("Knight");
        // The knight joins the team and goes into the first place of entry list 0, the other seven
        // places given 0.
        User.teamData.AddTeamMate(knight);
        User.stageData.SaveEntryList(0, new int[] { knight, 0, 0, 0, 0, 0, 0, 0 });
        Do("click Town/Stage", "wait 3");
        // Two unit icons: the player attacker and the knight. The knight's battle count and
        // lowered stamina show that it was sent in.
        Assert.Equal(2, m_player.Find("UI/UnitIcons").transform.childCount);
        Assert.Equal(1, User.teamData.GetTeamMateByUnitIndex(knight).numBattle);
        Assert.True(User.teamData.GetTeamMateByUnitIndex(knight).currStamina < 100);

        Unit("Knight").SetDamage(9999, null);
        Do("wait 0.1");
        // The dead knight's icon, the second one, has no Complete mark.
        Assert.DoesNotContain("Complete", m_player.Show("UI/UnitIcons/UnitIconList(Clone)#2"));
        ObjectManager.Instance.AllKill();
        Assert.True(Battle.IsVictory());
        // The win with the knight dead is stored as two stars and a score of 100.
        Assert.Equal(2, User.stageData.numStar);
        Assert.Equal(100, User.stageData.score);

        // The record must survive a restart from the login scene: one clear at score 100, one
        // victory, and stage 101's first entry count at 1.
        Restart("LoginScene");
        SceneManager.LoadScene("TownScene");
        m_player.Frames(1);
        StageDifficultSaveData record = User.stageData.GetCompleteStageInfo(101)._difficultData[0];
        Assert.Equal(1, record._clearNum);
        Assert.Equal(100, record._maxScore);
        Assert.Equal(1, User.playerData.numVictory);
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, User.playerData.LoadEnterStage(101));
    }

    /// <summary>
    /// How many of the named item the inventory holds.
    /// </summary>
    int Num(string item)
    {
        return User.invenData.GetItemNum(Util.ChangeFromItemNameToItemIndex(item));
    }

    [Fact]
    public void AWonStageGivesItsFirstClearAndClearRewardsOnceAndItsDropsEachWin()
    {
        StartBattle("Stage1_1");
        ObjectManager.Instance.AllKill();
        // Three stars: the clear reward's 100 gold and the first clear's 10 crystals with the drop's 50 gold and 10 soul.
        Assert.Equal(new[] { 150, 10, 10 }, new[] { Num("Gold"), Num("Soul"), Num("Crystal") });
        // The sure Grade1 item, and at 30 % one more of a grade the drop table draws.
        Assert.InRange(Num("EnhanceRune1") + Num("SkillBookHeal"), 1, 2);
        Assert.InRange(User.invenData.LoadInvenList().Where(index => index > 3).Sum(index => User.invenData.GetItemNum(index)), 1, 2);
        Do("click UI/EndConditionPanel/OK", "wait 3", "click Town/Inven");
        Assert.Contains("Gold [Button]\n      Label \"골드 150\"\n    Soul [Button]\n      Label \"소울 10\"\n    Crystal [Button]\n      Label \"크리스탈 10\"", m_player.Show("Town/InvenPanel"));

        // Inventory and records outlive the reset, as the totals that go on from the first win
        // show.
        EngineLoop.Reset();
        StartBattle("Stage1_1");
        ObjectManager.Instance.AllKill();
        // The second win adds only the drop's 50 gold and 10 soul: 150 + 50 = 200 and 10 + 10 =
        // 20, while crystal stays 10, so the clear and first-clear rewards came once.
        Assert.Equal(new[] { 200, 20, 10 }, new[] { Num("Gold"), Num("Soul"), Num("Crystal") });
        Assert.InRange(Num("EnhanceRune1") + Num("SkillBookHeal"), 2, 4);
    }

    [Fact]
    public void TheTownEntersNoStageThatCostsMoreActionPointsThanThePlayerHas()
    {
        StartTown();
        // ChangeActionPoint takes a difference, so 2 minus the current points leaves exactly 2,
        // below the 3 the stage costs.
        User.invenData.ChangeActionPoint(2 - User.invenData.actionPoint);
        Do("click Town/Stage", "wait 3");
        Assert.Contains("Label \"행동력이 부족합니다.\"", m_player.Show("Town/PopupInfo"));
        // Nothing was spent, and no battle was counted.
        Assert.Equal(2, User.invenData.actionPoint);
        Assert.Equal(0, User.playerData.numBattle);
    }

    [Fact]
    public void PlacementIconsAndTheStatGridShowTheUnits()
    {
        StartBattle("Stage1_1");
        Assert.Equal("UnitIconList(Clone) [IconNormalBack]\n  Icon [PlayerAttacker_1]\n  Mark [PlayerAttackerMark]\n  Level \"Lv.3\"\n  Complete [Complete]\n",
            m_player.Show("UI/UnitIcons/UnitIconList(Clone)"));
        // Tapping the icon fills the defender stat panel with the unit's physical defence in two
        // decimals, with no HP line.
        Do("click UI/UnitIcons/UnitIconList(Clone)");
        string stat = m_player.Show("UI/DefenderStat");
        Assert.Contains("PD \"" + Unit("PlayerAttacker").unitStatus.GetStatusValue(StatusIndex.PhysicalDefence).ToString("F2") + "\"", stat);
        Assert.DoesNotContain("HP", stat);
    }

    [Fact]
    public void GenTilesFallBackToTheNearestEmptyTileOfTheirOwnKind()
    {
        StartBattle("Stage1_1");
        TileManager tiles = TileManager.Instance;
        // Tiles[2, 5] is the enemy gen still free while the wolf stands on Tiles[1, 5].
        Assert.Same(Tiles[2, 5], tiles.GetRandomEnemyGen());
        // A unit put on that tile leaves no enemy gen free.
        ObjectManager.Instance.AddUnit(9, Tiles[2, 5], 1, 1, TeamIndex.ENEMY, AiType.None);
        // Every enemy gen taken: a free tile next to enemy gen 0, not the player's side.
        Tile tile = tiles.GetRandomEnemyGen();
        Assert.Equal(1, tile.GetDistance(Tiles[1, 5]));
        Assert.Null(tile.GetUseUnit());
        // Gen index 7 gives the same fallback tile.
        Assert.Same(tile, tiles.GetEnemyGen(7));
        // A start on water finds nothing.
        Assert.True(tiles.FindNearEmptyTile(Tiles[0, 3]) == null);
    }

    [Fact]
    public void WayPointsAreFoundByDistanceAndLoop()
    {
        StartBattle("Stage1_2");
        TileManager tiles = TileManager.Instance;
        // The way point nearest Tiles[4, 0] has index 2; two steps on wrap round to index 0 on
        // Tiles[1, 4], the patrol's first stop in the patrol test.
        WayPointInfo near = tiles.FindNearWayPoint(Tiles[4, 0]);
        Assert.Equal(2, near._wayPointIndex);
        WayPointInfo last = tiles.FindNextWayPoint(tiles.FindNextWayPoint(near));
        Assert.Same(Tiles[1, 4], last._Tile);
        Assert.Equal(0, last._wayPointIndex);
    }

    [Fact]
    public void BattleChatPlaysItsLinesBeforeTheScriptGoesOn()
    {
        StartBattle("Stage1_3");
        Unit("Knight").SetDamage(9999, Unit("PlayerAttacker"));
        // The knight's death starts a chat; after a second the dialog shows the knight's line, and
        // the battle is not won yet.
        Do("wait 1", "click UI/TalkDialog");
        Assert.Contains("Name \"기사\"\n  Chat \"으윽... 내가 지다니.\"", m_player.Show("UI/TalkDialog"));
        Assert.False(Battle.IsVictory());
        // Further taps and waits run the rest of the chat, and only then does the script go on to
        // the victory.
        Do("click UI/TalkDialog", "wait 1", "click UI/TalkDialog", "click UI/TalkDialog", "wait 1");
        Assert.True(Battle.IsVictory());
    }

    [Fact]
    public void EndConditionsLoseFirstAndRestraintNeedsALivingEnemy()
    {
        StartBattle("Stage1_3");
        // A None condition is never met, even with three null arguments.
        GameEndCondition none = Util.CreateGameEndConditionClass(GameEndConditionType.None);
        none.Init(new object[3]);
        Assert.False(none.IsSatisfyCondition());
        // Restraint is possible while an enemy lives.
        Assert.True(ObjectManager.Instance.IsEnableRestraint());

        GameEndCondition[] turnOver = new GameEndCondition[2];
        for (int i = 0; i < 2; i++)
        {
            turnOver[i] = Util.CreateGameEndConditionClass(GameEndConditionType.TurnOver);
            // TurnOver with "0" is met at once, and one is added as a victory condition and one as
            // a lose condition; sending None makes the battle check them, and the lose side is
            // taken, so there is no victory and the loss is saved.
            turnOver[i].Init(new object[] { "0", null, null });
        }
        Battle.AddVictoryCondition(turnOver[0]);
        Battle.AddLoseCondition(turnOver[1]);
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.None);
        Assert.False(Battle.IsVictory());
        Assert.True(User.stageData.lose);

        // Marking each enemy DEAD by its state alone is enough to make restraint impossible.
        foreach (Unit unit in ObjectManager.Instance.GetUnitList())
            if (Util.IsEnemyTeam(unit.GetTeamIndex()))
                unit.SetState(UnitState.DEAD);
        Assert.False(ObjectManager.Instance.IsEnableRestraint());
    }

    [Fact]
    public void ResetTakesTheMapAwayWithItsObjects()
    {
        StartBattle("Stage1_1");
        // Tile4_6 lies outside Stage1_1's 4 by 6 grid, so finding it shows that Stage1_2 was
        // built; no second Tree01 copy is left from the old map, while Stage1_2's rock is there.
        TileManager.Instance.Reset();
        TileManager.Instance.SetMap("Stage1_2");
        m_player.Frames(1);
        Assert.NotNull(m_player.Find("TileArray/Tile4_6"));
        Assert.Throws<System.ArgumentException>(() => m_player.Find("Tree01(Clone)#2"));
        Assert.NotNull(m_player.Find("Rock01(Clone)"));
    }

    // Skills: the attack's direction, the skill events, and the rules they rest on.

    [Fact]
    public void AnAttackPlaysItsDirectionCueByCueAndTheHitLandsAfterItsEndTime()
    {
        StartBattle("Stage1_1");
        // Enemy directions are skipped, so the wolf's turn later plays no effect cue.
        User.optionData.skipEnemyBattle = true;
        Unit player = Unit("PlayerAttacker"), wolf = Unit("Wolf"), naby = Unit("Naby");
        // From Tiles[1, 0] the tap starts the normal attack's eight-cue direction with the wolf as
        // the only target.
        player.MoveTo(Tiles[1, 0]);
        Do("click UI/EndConditionPanel/OK", "wait 0.1");
        float start = Time.time;
        Do("click UnitArray/Wolf");
        List<DirectionBasic> cues = SkillDirectionManager.Instance.m_directionList;
        Assert.Same(player, SkillManager.Instance.m_attacker);
        Assert.Equal(new[] { wolf }, SkillManager.Instance.GetTargetList());
        Assert.Equal(8, cues.Count);
        // No slash effect has spawned yet.
        Assert.Equal(0, m_player.Find("FxSlash01").transform.childCount);

        // 0.35 s: the left hand on its key, the right one between its own two keys (x stays 0.3).
        Do("wait 0.35");
        Assert.True(player.m_lHand.transform.localPosition == new Vector3(-0.3f, 0f, 0.3f));
        Assert.Equal(0.3f, player.m_rHand.transform.localPosition.x, 3);
        Assert.Equal("LHand\n  Trail\n", m_player.Show("UnitArray/PlayerAttacker/Model/LHand"));
        // 0.55 s: the slash at its offset over the wolf; both sounds played.
        Do("wait 0.2");
        Assert.True(m_player.Find("FxSlash01/FxSlash01(Clone)").transform.position == Tiles[1, 5].pos + new Vector3(0f, 0.7f, 0f));
        Assert.All(cues.OfType<SoundDirection>(), sound => Assert.True(sound.IsEnd()));
        // 0.85 s: the effect went by itself; the hit waits for the end.
        Do("wait 0.3");
        Assert.Throws<System.ArgumentException>(() => m_player.Find("FxSlash01/FxSlash01(Clone)"));
        Assert.Equal(wolf.maxHp, wolf.currHp);
        Until(() => wolf.currHp < wolf.maxHp);
        // The hit lands 1 to 1.1 seconds after the tap, after the effect has gone at 0.85 s, and
        // costs the wolf one CalcDamage.
        Assert.InRange(Time.time - start, 1f, 1.1f);
        Assert.Equal(wolf.maxHp - player.CalcDamage(wolf), wolf.currHp);

        // The wolf's turn, skipped: no effect cue, and its two skills end well before their 2.2 s.
        Until(() => Battle.turnUnit == wolf);
        m_player.Frames(1);
        Assert.Empty(SkillDirectionManager.Instance.m_directionList.OfType<EffectDirection>());
        start = Time.time;
        Until(() => Battle.turnUnit == player);
        // The skipped wolf turn takes 0.5 to 1.5 s of game time.
        Assert.InRange(Time.time - start, 0.5f, 1.5f);
        Assert.True(player.currHp < player.maxHp || naby.currHp < naby.maxHp);
    }

    [Fact]
    public void TheEventsMoveTheUnitsAsTheirNamesSayAndTheTilesFollow()
    {
        StartBattle("Stage1_1");
        Unit player = Unit("PlayerAttacker"), wolf = Unit("Wolf");
        player.MoveTo(Tiles[1, 0]);
        Do("click UI/EndConditionPanel/OK", "wait 0.1");
        // The stage's forced tap on the wolf's gen first.
        wolf.MoveTo(Tiles[1, 2]);
        Do("click TileArray/Tile1_5", "click UnitArray/Wolf", "wait 0.5");
        // Knock back: one tile straight away from the player, taken at once, the wolf in the air.
        Assert.Same(wolf, Tiles[1, 3].GetUseUnit());
        Assert.Null(Tiles[1, 2].GetUseUnit());
        Assert.True(wolf.pos.y > Tiles[1, 3].pos.y);

        // The attack tag: the chain strike follows. Its beam runs from the player to the wolf.
        Until(() => wolf.currHp < wolf.maxHp);
        Assert.True(wolf.pos == Tiles[1, 3].pos);
        Do("wait 0.1");
        SkillLineRenderer beam = m_player.Find("SkillLineRenderer(Clone)").GetComponent<SkillLineRenderer>();
        Assert.True(beam.m_startPos == player.modelPos && beam.m_endPos == wolf.modelPos);
        Assert.Contains("[texture LineBeam01]", m_player.Show("SkillLineRenderer(Clone)"));
        // 0.75 s: the player in the air on its jump, the wolf tossed up; the beam gone after 0.6 s.
        Do("wait 0.65");
        Assert.True(player.pos.y > 0.5f && wolf.pos.y > 0.5f);
        Assert.Throws<System.ArgumentException>(() => m_player.Find("SkillLineRenderer(Clone)"));

        // The player lands on the free tile behind the wolf, the wolf where it was.
        Until(() => player.IsCurrState(UnitState.ACTION_END));
        Assert.Same(player, Tiles[1, 4].GetUseUnit());
        Assert.Same(Tiles[1, 4], player.GetCurrTile());
        Assert.Null(Tiles[1, 0].GetUseUnit());
        Assert.True(player.pos == Tiles[1, 4].pos && wolf.pos == Tiles[1, 3].pos);
        Assert.Same(wolf, Tiles[1, 3].GetUseUnit());
        Assert.Equal(wolf.maxHp - 2 * player.CalcDamage(wolf), wolf.currHp);
    }

    /// <summary>
    /// Gives the manager the state a battle gives an event: attacker, defender and a target list of
    /// the defender alone. It then starts the event and returns it for RunEvent.
    /// </summary>
    BasicSkillEvent StartEvent(BasicSkillEvent skillEvent, Unit attacker, Unit defender)
    {
        SkillManager.Instance.m_attacker = attacker;
        SkillManager.Instance.m_defender = defender;
        SkillManager.Instance.GetTargetList().Clear();
        SkillManager.Instance.GetTargetList().Add(defender);
        skillEvent.StartEffect();
        return skillEvent;
    }

    // Frames of the event to its end; the highest the unit got.
    float RunEvent(BasicSkillEvent skillEvent, Unit unit)
    {
        float top = unit.pos.y;
        for (int i = 0; i < 300 && !skillEvent.IsEnd(); i++)
        {
            // Each step passes 0, yet events still advance and end, as the blur's exact fifteen
            // steps show.
            skillEvent.UpateFrame(0f);
            top = System.Math.Max(top, unit.pos.y);
        }
        Assert.True(skillEvent.IsEnd());
        return top;
    }

    BasicSkillEvent Event(string file)
    {
        return ScriptManager.Instance.GetSkillEventScript(file);
    }

    [Fact]
    public void EachEventLandsOnItsTileOrStaysWhereTheWayIsBlocked()
    {
        StartBattle("Stage1_1");
        Unit player = Unit("PlayerAttacker"), wolf = Unit("Wolf"), naby = Unit("Naby");
        // Player on Tiles[1, 1], wolf on Tiles[1, 2] and Naby on Tiles[1, 4]: one straight line
        // along the second index.
        player.MoveTo(Tiles[1, 1]);
        wolf.MoveTo(Tiles[1, 2]);
        naby.MoveTo(Tiles[1, 4]);
        // Pushed one tile on, then against Naby: a hop in place.
        RunEvent(StartEvent(Event("KnockBack01"), player, wolf), wolf);
        // The first push takes the wolf from Tiles[1, 2] to Tiles[1, 3], the next tile on the line
        // away from the attacker.
        Assert.True(wolf.pos == Tiles[1, 3].pos);
        Assert.Same(Tiles[1, 3], wolf.GetCurrTile());
        Assert.True(RunEvent(StartEvent(Event("KnockBack01"), player, wolf), wolf) > Tiles[1, 3].pos.y + 0.2f);
        Assert.Same(wolf, Tiles[1, 3].GetUseUnit());
        Assert.True(wolf.pos == Tiles[1, 3].pos);

        // The attacker recoils away from where the defender now stands.
        XmlDocument xml = new XmlDocument();
        // Owner="Attacker" makes the event move the attacker instead of the defender; with the
        // wolf now on Tiles[1, 3], the player goes from Tiles[1, 1] back to Tiles[1, 0].
        xml.LoadXml("<KnockBackEvent Owner=\"Attacker\" Time=\"0.3\" Height=\"0.5\"/>");
        KnockBackEvent recoil = new KnockBackEvent();
        recoil.Init(xml.DocumentElement);
        RunEvent(StartEvent(recoil, player, wolf), player);
        Assert.Same(player, Tiles[1, 0].GetUseUnit());
        Assert.Null(Tiles[1, 1].GetUseUnit());

        // A jump over the wolf finds Naby behind it and comes back; with the tile free it lands there.
        BasicSkillEvent jump = StartEvent(Event("JumpingTarget01"), player, wolf);
        RunEvent(jump, player);
        // FinalSetting settles the unit after the steps; with Naby on Tiles[1, 4], the jump ends
        // where it began, on Tiles[1, 0].
        jump.FinalSetting();
        Assert.True(player.pos == Tiles[1, 0].pos);
        Assert.Same(player, Tiles[1, 0].GetUseUnit());
        // Moving Naby off the line frees Tiles[1, 4]: the jump peaks above 0.9, lands there, and
        // Tiles[1, 0] is left empty.
        naby.MoveTo(Tiles[3, 0]);
        jump = StartEvent(Event("JumpingTarget01"), player, wolf);
        Assert.True(RunEvent(jump, player) > 0.9f);
        jump.FinalSetting();
        Assert.True(player.pos == Tiles[1, 4].pos);
        Assert.Same(player, Tiles[1, 4].GetUseUnit());
        Assert.Same(wolf, Tiles[1, 3].GetUseUnit());
        Assert.Null(Tiles[1, 0].GetUseUnit());

        // Tossed up by its height and down where it was; the blur only takes its time.
        Assert.True(RunEvent(StartEvent(Event("AirBone01"), player, wolf), wolf) > 0.9f);
        Assert.True(wolf.pos == Tiles[1, 3].pos);
        // Fourteen steps leave the blur running, and the fifteenth ends it.
        BasicSkillEvent blur = StartEvent(Event("Blur01"), player, wolf);
        for (int i = 0; i < 14; i++)
            blur.UpateFrame(0f);
        Assert.False(blur.IsEnd());
        blur.UpateFrame(0f);
        Assert.True(blur.IsEnd());
    }

    [Fact]
    public void CuesPlayOnceAtTheirTimeAndADirectionWithNoCueStillEnds()
    {
        // A direction file that has only its Info, with an EndTime of 0.5 and no cues, written
        // before the battle starts.
        File.WriteAllText("Assets/Resources/GameData/Skill/SkillDirection/InfoOnly.xml", "<ROOT><Info EndTime=\"0.5\"/></ROOT>");
        StartBattle("Stage1_1");
        SkillDirectionManager direction = SkillDirectionManager.Instance;
        SkillManager.Instance.m_attacker = Unit("PlayerAttacker");
        SkillManager.Instance.m_defender = Unit("Wolf");
        EffectDirection effect = new EffectDirection();
        // A cue at 0.5 s has not started at 0.4 and counts as started from 0.5 on; asking twice
        // after its time still spawns FxCast01 once, under the attacker's model.
        effect.Init(DirectionIndex.Effect, 0.5f);
        effect.SetEffectDirection(EffectAttachIndex.AttackerAttach, "FxCast01", Vector3.zero);
        effect.DirectionStart();
        Assert.False(effect.IsStart(0.4f));
        Assert.True(effect.IsStart(0.5f) && effect.IsStart(0.6f));
        Assert.Equal(1, m_player.Find("UnitArray/PlayerAttacker/Model/FxCast01").transform.childCount);

        // An unknown direction ends at once; one of no cue after its EndTime.
        direction.SetDirection("NoSuchSkill");
        Assert.True(direction.IsEnd());
        direction.SetDirection("InfoOnly");
        // 0.4 s in, it has not ended; by 0.6 s it has.
        Do("wait 0.4");
        Assert.False(direction.IsEnd());
        Do("wait 0.2");
        Assert.True(direction.IsEnd());
    }

    [Fact]
    public void ADirectionSavedInTheEditorAfterAPreviewPlaysTheSameInTheBattle()
    {
        m_player.Start("SDToolScene");
        // In the direction editor: load NormalAttack, preview it, add FxBolt01 at 0.75 s on the
        // defender, and save it under the same name.
        Do("type UI/File/Name NormalAttack", "click UI/File/Load", "click UI/Controller/Play", "wait 1.5",
            "pick UI/Controller/Effect 0.75", "click UI/Controller/AddEffect", "click UI/EffectPanel/EffectSelect",
            "click UI/EffectPanel/List/Grid/FxBolt01", "click UI/EffectPanel/Defender", "click UI/File/Save");
        // The saved file outlives the reset, and the battle's attack reads it: nine cues where the
        // plain attack had eight.
        EngineLoop.Reset();
        StartBattle("Stage1_1");
        Unit("PlayerAttacker").MoveTo(Tiles[1, 0]);
        Do("click UI/EndConditionPanel/OK", "wait 0.1", "click UnitArray/Wolf");
        Assert.Equal(9, SkillDirectionManager.Instance.m_directionList.Count);
        // The slash at its offset over the wolf, then the bolt added in the editor.
        Do("wait 0.55");
        Assert.True(m_player.Find("FxSlash01/FxSlash01(Clone)").transform.position == Tiles[1, 5].pos + new Vector3(0f, 0.7f, 0f));
        // By 0.8 s the bolt added at 0.75 s stands 0.5 above the wolf's tile.
        Do("wait 0.25");
        Assert.True(m_player.Find("FxBolt01/FxBolt01(Clone)").transform.position == Tiles[1, 5].pos + new Vector3(0f, 0.5f, 0f));
    }
}
