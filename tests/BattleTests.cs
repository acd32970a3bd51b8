using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The battle as the host plays it: from the town (or a stage that LinkStageAction takes), taps on
// units and tiles, the panels' buttons, then the rules the turns rest on.
public class BattleTests : GameTest
{
    UserInfo User { get { return UserInfo.Instance; } }
    BattleScene Battle { get { return BattleScene.Instance; } }
    Tile[,] Tiles { get { return TileManager.Instance.GetTiles(); } }

    class Recorder : FFMonoBehaviour
    {
        public List<ActionEventMessage> m_messages = new List<ActionEventMessage>();
        public List<object[]> m_params = new List<object[]>();

        public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
        {
            m_messages.Add(msg);
            m_params.Add(paramList);
        }
    }

    void Do(params string[] commands)
    {
        foreach (string command in commands)
            m_player.Command(command, TextWriter.Null);
    }

    void StartTown()
    {
        m_player.Start("LoginScene");
        SceneManager.LoadScene("TownScene");
        m_player.Frames(1);
    }

    // From the town into the stage's battle, as LinkStageAction takes the player there.
    void StartBattle(string stage)
    {
        StartTown();
        LinkStageAction link = new LinkStageAction();
        link.SetStageIndex(Util.ChangeFromStageNameToStageIndex(stage));
        link.StartAction();
        m_player.Wait(3);
    }

    // Frames until the game gets there (a skill's direction takes its time).
    void Until(System.Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
            m_player.Frames(1);
        Assert.True(done());
    }

    Unit Unit(string path)
    {
        return m_player.Find("UnitArray/" + path).GetComponent<Unit>();
    }

    Recorder Record()
    {
        return new GameObject("Recorder").AddComponent<Recorder>();
    }

    [Fact]
    public void EnterAStageFromTheTownShowsLoadingThenTheMapWithBothSides()
    {
        StartTown();
        int actionPoint = User.invenData.actionPoint;
        Do("click Town/Stage", "wait 0.5");
        Assert.Contains("Loading(Clone)", m_player.Show("LoadingUiRoot"));
        Do("wait 3");
        Assert.True(Loading.Instance == null);
        Assert.Equal("StageName \"숲 입구\"\n", m_player.Show("UI/StageName"));
        Assert.Contains("[texture Map01]", m_player.Show("Map"));
        Assert.Equal(4 * 6, Tiles.Length);
        Assert.True(m_player.Find("TileArray/Tile1_5").transform.position == new Vector3(1.2f, 0f, 6f));
        Assert.False(Tiles[0, 3].CheckEnableMoveMapType());
        Assert.True(Tiles[3, 3].CheckEnableMoveMapType());
        Assert.NotNull(m_player.Find("Tree01(Clone)"));

        Assert.Contains(Unit("PlayerAttacker").GetCurrTile(), TileManager.Instance.GetPlayerGenList().Values);
        Assert.Same(Tiles[1, 5], Unit("Wolf").GetCurrTile());
        Assert.Same(Tiles[2, 1], Unit("Naby").GetCurrTile());
        Assert.True(Unit("Wolf").pos == Tiles[1, 5].pos);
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

        Do("click UnitArray/Wolf");
        Until(() => Battle.totalTurn == 1);
        // Each attack is the normal attack and the chain strike its attack tag brings: two hits.
        Assert.Equal(wolf.maxHp - 2 * player.CalcDamage(wolf) - 2 * naby.CalcDamage(wolf), wolf.currHp);
        // Naby acted last: its attack against the wolf's defence.
        Assert.Contains("PA \"" + (int)naby.unitStatus.GetStatusValue(StatusIndex.PhysicalAttack) + "\"", m_player.Show("UI/AttackerStat"));
        Assert.Contains("PD \"11.00\"", m_player.Show("UI/DefenderStat"));

        // Hit, the wolf is alert: next turn it bites the nearest of the two.
        Until(() => Battle.turnUnit == player);
        Assert.True(wolf.GetAi().IsAlertAI() || wolf.GetAi().IsMarchAI());
        Assert.True(player.currHp < player.maxHp || naby.currHp < naby.maxHp);
        Assert.Same(player, Battle.turnUnit);

        Do("click UI/Auto");
        Until(() => Battle.IsVictory());
        Assert.Equal("Label \"자동 ON\"\n", m_player.Show("UI/Auto/Label"));
        Assert.Equal(new object[] { wolf.id, TeamIndex.ENEMY, 9 }, recorder.m_params[recorder.m_messages.IndexOf(ActionEventMessage.DeadEnd)]);
        Assert.Contains(ActionEventMessage.AllEnemyTeamDead, recorder.m_messages);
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
        Assert.False(ObjectManager.Instance.IsEnableAlertAI());
        Assert.True(patrol.GetAi().IsAlertAI());
        Assert.True(player.currHp < player.maxHp);
    }

    [Fact]
    public void StageScriptShowsConditionsLimitsControlAndForcesATapOnOneTile()
    {
        StartBattle("Stage1_1");
        Assert.Equal("EndConditionPanel\n  Title \"승패 조건\"\n  Condition\n    VictoryTitle \"승리 조건\"\n    Victory \"늑대 쓰러짐\"\n"
            + "    LoseTitle \"패배 조건\"\n    Lose \"10턴 지남\"\n  OK [Button]\n    Label \"확인\"\n", m_player.Show("UI/EndConditionPanel"));
        Assert.Null(Battle.turnUnit);

        Do("click UI/EndConditionPanel/OK", "wait 0.1", "click UI/Auto");
        Assert.Equal("Label \"자동 OFF\"\n", m_player.Show("UI/Auto/Label"));
        Assert.True(Battle.isControllLimit);
        Assert.Same(Tiles[1, 5], Battle.m_inputManager.enableClickTile);
        Assert.NotNull(m_player.Find("ClickButtonEffect(Clone)"));

        Recorder recorder = Record();
        Do("click TileArray/Tile1_4", "click UnitArray/Naby");
        Assert.Empty(recorder.m_messages);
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
        Assert.Equal(3, ObjectManager.Instance.GetUnitList().Count);
        Unit wolf = Unit("Wolf#2");
        wolf.SetDamage(9999, null);
        m_player.Frames(1);
        // DeadEnd brought a new wolf; the skeleton comes at turn 2.
        Assert.Equal(2, ObjectManager.Instance.GetUnitList().FindAll(unit => unit.name == "Wolf").Count);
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
        Assert.True(Unit("Nexus").IsNexus());
        Assert.True(Unit("Knight").GetAi().IsSleepAI());
        Do("click UI/Auto");
        // The wolf marches on the nexus; the knight wakes, its side marching.
        Until(() => Unit("Nexus").currHp < Unit("Nexus").maxHp);
        Until(() => !Unit("Knight").GetAi().IsSleepAI());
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

        Do("click UI/EndConditionPanel/OK", "wait 3");
        Assert.NotNull(TownScene.Instance);
        Assert.Equal(1, User.teamData.GetPlayerUnitSaveData()._numLose);
    }

    [Fact]
    public void VictorySavesTheRecordStarsAndCostsThatTheNextStartFinds()
    {
        StartTown();
        int knight = Util.ChangeFromUnitNameToUnitIndex("Knight");
        User.teamData.AddTeamMate(knight);
        User.stageData.SaveEntryList(0, new int[] { knight, 0, 0, 0, 0, 0, 0, 0 });
        Do("click Town/Stage", "wait 3");
        Assert.Equal(2, m_player.Find("UI/UnitIcons").transform.childCount);
        Assert.Equal(1, User.teamData.GetTeamMateByUnitIndex(knight).numBattle);
        Assert.True(User.teamData.GetTeamMateByUnitIndex(knight).currStamina < 100);

        Unit("Knight").SetDamage(9999, null);
        Do("wait 0.1");
        Assert.DoesNotContain("Complete", m_player.Show("UI/UnitIcons/UnitIconList(Clone)#2"));
        ObjectManager.Instance.AllKill();
        Assert.True(Battle.IsVictory());
        Assert.Equal(2, User.stageData.numStar);
        Assert.Equal(100, User.stageData.score);

        Restart("LoginScene");
        SceneManager.LoadScene("TownScene");
        m_player.Frames(1);
        StageDifficultSaveData record = User.stageData.GetCompleteStageInfo(101)._difficultData[0];
        Assert.Equal(1, record._clearNum);
        Assert.Equal(100, record._maxScore);
        Assert.Equal(1, User.playerData.numVictory);
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, User.playerData.LoadEnterStage(101));
    }

    [Fact]
    public void PlacementIconsAndTheStatGridShowTheUnits()
    {
        StartBattle("Stage1_1");
        Assert.Equal("UnitIconList(Clone) [IconNormalBack]\n  Icon [PlayerAttacker_1]\n  Mark [PlayerAttackerMark]\n  Level \"Lv.3\"\n  Complete [Complete]\n",
            m_player.Show("UI/UnitIcons/UnitIconList(Clone)"));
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
        Assert.Same(Tiles[2, 5], tiles.GetRandomEnemyGen());
        ObjectManager.Instance.AddUnit(9, Tiles[2, 5], 1, 1, TeamIndex.ENEMY, AiType.None);
        // Every enemy gen taken: a free tile next to enemy gen 0, not the player's side.
        Tile tile = tiles.GetRandomEnemyGen();
        Assert.Equal(1, tile.GetDistance(Tiles[1, 5]));
        Assert.Null(tile.GetUseUnit());
        Assert.Same(tile, tiles.GetEnemyGen(7));
        // A start on water finds nothing.
        Assert.True(tiles.FindNearEmptyTile(Tiles[0, 3]) == null);
    }

    [Fact]
    public void WayPointsAreFoundByDistanceAndLoop()
    {
        StartBattle("Stage1_2");
        TileManager tiles = TileManager.Instance;
        WayPointInfo near = tiles.FindNearWayPoint(Tiles[4, 0]);
        Assert.Equal(2, near._wayPointIndex);
        WayPointInfo last = tiles.FindNextWayPoint(tiles.FindNextWayPoint(near));
        Assert.Same(Tiles[1, 4], last._Tile);
        Assert.Equal(0, last._wayPointIndex);
    }

    [Fact]
    public void EndConditionsLoseFirstAndRestraintNeedsALivingEnemy()
    {
        StartBattle("Stage1_3");
        GameEndCondition none = Util.CreateGameEndConditionClass(GameEndConditionType.None);
        none.Init(new object[3]);
        Assert.False(none.IsSatisfyCondition());
        Assert.True(ObjectManager.Instance.IsEnableRestraint());

        GameEndCondition[] turnOver = new GameEndCondition[2];
        for (int i = 0; i < 2; i++)
        {
            turnOver[i] = Util.CreateGameEndConditionClass(GameEndConditionType.TurnOver);
            turnOver[i].Init(new object[] { "0", null, null });
        }
        Battle.AddVictoryCondition(turnOver[0]);
        Battle.AddLoseCondition(turnOver[1]);
        FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.None);
        Assert.False(Battle.IsVictory());
        Assert.True(User.stageData.lose);

        foreach (Unit unit in ObjectManager.Instance.GetUnitList())
            if (Util.IsEnemyTeam(unit.GetTeamIndex()))
                unit.SetState(UnitState.DEAD);
        Assert.False(ObjectManager.Instance.IsEnableRestraint());
    }

    [Fact]
    public void ResetTakesTheMapAwayWithItsObjects()
    {
        StartBattle("Stage1_1");
        TileManager.Instance.Reset();
        TileManager.Instance.SetMap("Stage1_2");
        m_player.Frames(1);
        Assert.NotNull(m_player.Find("TileArray/Tile4_6"));
        Assert.Throws<System.ArgumentException>(() => m_player.Find("Tree01(Clone)#2"));
        Assert.NotNull(m_player.Find("Rock01(Clone)"));
    }
}
