using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The battle of the stage the town chose (stageData.stageScript): its map and its stage script
/// (GameData/Map and GameData/Quest, both named after the stage's index name), the player and the
/// entry teammates on the player gens, then turns in turn order until an end condition or a
/// wiped-out side ends it; the record is saved and the result panel leads back to the town.
/// </summary>
public class BattleScene : FFMonoBehaviour
{
	static private BattleScene instance;
	static public BattleScene Instance {
		get { return instance; }
	}

	public GameObject m_map;						// 맵 배경
	public GameObject m_unitObjectArray;			// 유닛 풀
	public TurnListManager m_turnListManager;
	public InputManager m_inputManager;
	public EndConditionPanel m_endConditionPanel;
	public CustomLabel m_stageNameLabel;
	public CustomLabel m_turnLabel;
	public CustomLabel m_autoLabel;
	public UIGrid m_unitIconGrid;					// 배치 아이콘
	public StatInfoGrid m_attackerStat;
	public StatInfoGrid m_defenderStat;

	private StageScript m_stageScript;
	private QuestParent m_stageQuest = new QuestParent();	// 스테이지 스크립트
	private bool m_loadStageQuest;
	private List<GameEndCondition> m_victoryList = new List<GameEndCondition>();
	private List<GameEndCondition> m_loseList = new List<GameEndCondition>();
	private List<UnitIconList> m_unitIconList = new List<UnitIconList>();
	private bool m_endBattle;
	private bool m_victory;

	public Unit turnUnit { get; private set; }
	public int totalTurn { get; private set; }
	// 조작 제한: 자동 전투를 켜고 끌 수 없다.
	public bool isControllLimit { get; set; }

	override public void Awake() {
		base.Awake();
		instance = this;
	}

	public void Start() {
		m_stageScript = UserInfo.Instance.stageData.stageScript;
		UserInfo.Instance.stageData.killDeadScore = 0;
		m_stageNameLabel.SetText(m_stageScript._stageName);
		RefreshAutoLabel();

		// 맵의 물건은 Prefab 아래 폴더에 있다.
		ResourceManager.Instance.LoadAllPrefab();
		TileManager.Instance.SetMap(m_stageScript._stageIndexName);
		// 0턴의 생성은 파싱 때 GenManager로 가니 풀보다 먼저.
		LoadStageScript();
		ObjectManager.Instance.CreateUnitPool();
		PlaceEntryUnit();
		PayStage();
		ObjectManager.Instance.StartGame();
	}

	private void LoadStageScript() {
		TextAsset textAsset = Resources.Load("GameData/Quest/" + m_stageScript._stageIndexName) as TextAsset;
		if(textAsset == null) {
			Debug.Log(string.Format("{0}.xml file is null!!", m_stageScript._stageIndexName));
			return;
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(textAsset.text);
		QuestParser.numChat = 0;
		m_stageQuest.Init(m_stageScript._stageName, m_stageScript._stageIndexName);
		QuestParser.ParseRootNode(m_stageQuest, xmlDoc.SelectSingleNode("ROOT").ChildNodes);
		m_loadStageQuest = true;
	}

	/// <summary>
	/// The player's unit and the non-zero members of the last entry list that the stage does not
	/// except, each on a free player gen, with its icon.
	/// </summary>
	private void PlaceEntryUnit() {
		TeamData teamData = UserInfo.Instance.teamData;
		List<int> entryList = new List<int>();
		entryList.Add(teamData.LoadPlayerUnitIndex());
		foreach(int unitIndex in UserInfo.Instance.stageData.LoadEntryList()) {
			if(unitIndex != 0 && !entryList.Contains(unitIndex)) entryList.Add(unitIndex);
		}

		foreach(int unitIndex in entryList) {
			if(m_stageScript.IsExceptStory(unitIndex)) continue;

			UnitSaveData saveData = teamData.GetTeamMateByUnitIndex(unitIndex);
			Unit unit = ObjectManager.Instance.AddUnit(unitIndex, TileManager.Instance.GetRandomPlayerGen(), saveData.grade, saveData.level, TeamIndex.PLAYER, AiType.None);
			ObjectManager.Instance.AddNumPlayerTeam(1);

			GameObject iconObject = ResourceManager.Instance.ClonePrefab("UnitIconList");
			Util.AddGridChild(iconObject, m_unitIconGrid);
			UnitIconList icon = iconObject.GetComponent<UnitIconList>();
			icon.SetUnitIcon(SelectUnit, unitIndex, m_unitIconList.Count);
			icon.SetComplete(unit);
			m_unitIconList.Add(icon);
		}
		m_unitIconGrid.repositionNow = true;
	}

	// 들어갈 때: 행동력, 각 유닛의 스태미나, 들어간 횟수.
	private void PayStage() {
		UserInfo userInfo = UserInfo.Instance;
		userInfo.invenData.ChangeActionPoint(-m_stageScript._useActionPoint);
		foreach(UnitIconList icon in m_unitIconList) {
			userInfo.teamData.UseStamina(icon.unitIndex, m_stageScript._useStamina);
		}
		userInfo.playerData.EnterStage(m_stageScript._stageIndex, ChanceManager.Instance.m_difficult);
		userInfo.playerData.numBattle++;
	}

	/// <summary>
	/// ObjectManager's frame, the stage script, then the turn unless the script holds it; after
	/// the end only the units and the script go on.
	/// </summary>
	public void Update() {
		ObjectManager.Instance.UpdateFrame();

		if(m_loadStageQuest) {
			if(!m_stageQuest.IsStart() && m_stageQuest.IsSatisFyCondition()) {
				m_stageQuest.StartQuest();
			}
			m_stageQuest.UpdateFrame();
		}

		RemoveDeadUnit();
		if(!m_endBattle) {
			GenManager.Instance.UpdateFrame();
			if(!m_stageQuest.IsStopProcessByQuest()) {
				ProcessTurn();
			}
		}

		ObjectManager.Instance.AfterUpdateFrame();
	}

	private void RemoveDeadUnit() {
		List<Unit> unitList = ObjectManager.Instance.GetUnitList();
		for(int i = unitList.Count - 1; i >= 0; i--) {
			Unit unit = unitList[i];
			if(!unit.IsCurrState(UnitState.DEAD)) continue;

			m_turnListManager.RemoveUnit(unit);
			foreach(UnitIconList icon in m_unitIconList) {
				if(icon.genUnit == unit) icon.Reset();
			}
			ObjectManager.Instance.RemoveObject(unit);
		}
	}

	/// <summary>
	/// While the turn unit has not acted, the turn waits (for the player's tap). When every unit
	/// has acted a new turn begins; otherwise the next unit in turn order takes its turn.
	/// </summary>
	private void ProcessTurn() {
		if(turnUnit != null && turnUnit.IsCurrState(UnitState.IDLE) && ObjectManager.Instance.GetUnitList().Contains(turnUnit)) return;

		if(ObjectManager.Instance.CheckAllUnitActionEnd()) {
			ObjectManager.Instance.EndTurn();
			turnUnit = null;
			totalTurn++;
			m_turnListManager.NewTurn();
			CheckEndCondition();
			return;
		}

		turnUnit = m_turnListManager.GetNextUnit();
		if(turnUnit == null) return;

		m_turnLabel.SetTextIndexArgument("Turn", totalTurn + 1, turnUnit.name);
		TileManager.Instance.ResetTileProperty(turnUnit);
		turnUnit.StartTurn();
		ObjectManager.Instance.SetAutoBattle();
	}

	/// <summary>
	/// A tap on a tile (InputManager): on the player's turn by hand, an enemy there is attacked,
	/// unless a skill is still playing.
	/// </summary>
	public void ClickTile(Tile tile) {
		if(m_endBattle || turnUnit == null || m_stageQuest.IsStopProcessByQuest() || SkillManager.Instance.IsUseSkill()) return;
		if(turnUnit.GetTeamIndex() != TeamIndex.PLAYER || turnUnit.autoPlayer || turnUnit.autoBattle) return;
		if(!turnUnit.IsCurrState(UnitState.IDLE)) return;

		Unit target = tile.GetUseUnit();
		if(target == null || turnUnit.IsSameTeam(target)) return;

		turnUnit.Attack(target);
	}

	// 자동 전투 버튼
	public void ClickAutoBattle() {
		if(isControllLimit) return;

		UserInfo.Instance.stageData.autoBattleSystem = !IsAutoBattle();
		RefreshAutoLabel();
		ObjectManager.Instance.SetAutoBattle();
	}

	private void RefreshAutoLabel() {
		m_autoLabel.SetTextIndexArgument("AutoBattle", IsAutoBattle() ? "ON" : "OFF");
	}

	public bool IsAutoBattle() {
		return UserInfo.Instance.stageData.autoBattleSystem;
	}

	// 배치 아이콘을 누르면 그 유닛의 능력치
	public void SelectUnit(int unitIndex) {
		foreach(UnitIconList icon in m_unitIconList) {
			if(icon.unitIndex == unitIndex && icon.genUnit != null) {
				ShowStat(icon.genUnit, icon.genUnit);
			}
		}
	}

	// 공격하는 쪽과 맞는 쪽의 능력치
	public void ShowStat(Unit attacker, Unit defender) {
		m_attackerStat.gameObject.SetActive(true);
		m_attackerStat.SetSmartStat(attacker.unitStatus, true);
		m_defenderStat.gameObject.SetActive(true);
		m_defenderStat.SetSmartStat(defender.unitStatus, false);
	}

	public void AddVictoryCondition(GameEndCondition condition) {
		m_victoryList.Add(condition);
	}

	public void AddLoseCondition(GameEndCondition condition) {
		m_loseList.Add(condition);
	}

	// 조건 창의 글: 조건마다 한 줄
	public string GetConditionExplain(bool victory) {
		List<string> explainList = new List<string>();
		foreach(GameEndCondition condition in victory ? m_victoryList : m_loseList) {
			explainList.Add(condition.GetExplain());
		}
		return string.Join("\n", explainList);
	}

	// 패배 조건이 먼저
	private void CheckEndCondition() {
		foreach(GameEndCondition condition in m_loseList) {
			if(condition.IsSatisfyCondition()) { EndBattle(false); return; }
		}
		foreach(GameEndCondition condition in m_victoryList) {
			if(condition.IsSatisfyCondition()) { EndBattle(true); return; }
		}
	}

	override public void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList) {
		if(m_loadStageQuest) {
			m_stageQuest.OccurEventActionMessage(msg, paramList);
		}
		foreach(GameEndCondition condition in m_victoryList) condition.OccurEventActionMessage(msg, paramList);
		foreach(GameEndCondition condition in m_loseList) condition.OccurEventActionMessage(msg, paramList);

		switch(msg) {
		case ActionEventMessage.AllEnemyTeamDead:
			EndBattle(true);
			break;
		case ActionEventMessage.AllPlayerTeamDead:
			EndBattle(false);
			break;
		}
		CheckEndCondition();
	}

	/// <summary>
	/// Ends the battle once: the units stop, the record is saved, EndBattle {victory} goes out and
	/// the result panel opens.
	/// </summary>
	public void EndBattle(bool victory) {
		if(m_endBattle) return;

		m_endBattle = true;
		m_victory = victory;
		ObjectManager.Instance.EndBattle();
		SaveRecord(victory);
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.EndBattle, victory);
		m_endConditionPanel.OpenPanel(false);
	}

	public bool IsVictory() {
		return m_victory;
	}

	/// <summary>
	/// Victory: stars by the entry units still standing (all 3, half or more 2, else 1), score 100
	/// a kill, the stage cleared at the chosen difficulty and its rewards gained; defeat marks the
	/// stage lost. The player's and each entry unit's wins or losses count, and CompleteStage or
	/// FailStage goes out.
	/// </summary>
	private void SaveRecord(bool victory) {
		UserInfo userInfo = UserInfo.Instance;
		StageData stageData = userInfo.stageData;
		StageDifficult difficult = ChanceManager.Instance.m_difficult;
		int numAlive = 0;
		foreach(UnitIconList icon in m_unitIconList) {
			if(icon.genUnit != null && !icon.genUnit.IsCurrState(UnitState.DEAD)) numAlive++;
			if(victory) userInfo.teamData.AddVictory(icon.unitIndex);
			else userInfo.teamData.AddLose(icon.unitIndex);
		}
		stageData.turnScore = totalTurn;
		stageData.lose = !victory;

		if(victory) {
			stageData.numStar = numAlive == m_unitIconList.Count ? 3 : (numAlive * 2 >= m_unitIconList.Count ? 2 : 1);
			stageData.score = stageData.killDeadScore * 100;
			// CompleteStage 가 읽는 저장 기록으로: 첫 클리어는 그 난이도의 기록이 아직 없을 때, 클리어 보상은 보상 표시가 이번에 처음 켜질 때.
			CompleteStageSaveData record = stageData.LoadCompleteStageData(m_stageScript._stageIndex);
			StageDifficultSaveData difData = record == null ? new StageDifficultSaveData() : record._difficultData[(int)difficult];
			stageData.CompleteStage(m_stageScript._stageIndex, difficult, stageData.score, stageData.numStar, m_stageScript._enableRandom);
			GainReward(m_stageScript._stageReward[(int)difficult], difData._clearNum == 0, !difData._recieveClearReward && stageData.IsRecieveClearReward(m_stageScript._stageIndex, difficult));
			userInfo.playerData.numVictory++;
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.CompleteStage);
		}
		else {
			userInfo.playerData.numLose++;
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.FailStage);
		}
	}

	// 이긴 스테이지의 보상: 드롭의 골드와 소울, 확률로 드롭 표의 비율로 뽑은 등급의 아이템 하나, 확정 등급마다 아이템 하나.
	private void GainReward(StageRewardScript reward, bool firstClear, bool clearReward) {
		InvenData invenData = UserInfo.Instance.invenData;
		if(firstClear) invenData.GainItem(reward._firstClearReward);
		if(clearReward) invenData.GainItem(reward._clearReward);
		invenData.ChangeGold((int)reward._dropAssets._gold);
		invenData.ChangeSoul((int)reward._dropAssets._soul);
		if(Util.IsSuccessChance(reward._dropAssets._chance)) GainDropItem(DrawDropType(reward._dropAssets._dropTable));
		foreach(ItemDropType dropType in reward._surelyDropItemList) GainDropItem(dropType);
	}

	private ItemDropType DrawDropType(Dictionary<ItemDropType, float> dropTable) {
		float total = 0f;
		foreach(float chance in dropTable.Values) total += chance;
		float value = Util.GetRandomFloatValue(0f, total);
		ItemDropType dropType = ItemDropType.None;
		foreach(KeyValuePair<ItemDropType, float> drop in dropTable) {
			dropType = drop.Key;
			if(value < drop.Value) break;
			value -= drop.Value;
		}
		return dropType;
	}

	// 그 등급의 아이템 하나.
	private void GainDropItem(ItemDropType dropType) {
		List<ItemScript> itemList = ScriptManager.Instance.GetItemListByGrade(dropType);
		UserInfo.Instance.invenData.GainItem(itemList[Util.GetRandomIntValue(0, itemList.Count - 1)]._itemIndex, 1);
	}

	// 결과 창의 확인: 마을로 돌아간다.
	public void ReturnTown() {
		ResourceManager.Instance.ClonePrefab("Loading", Vector3.zero);
		Loading.Instance.loadingScene = "TownScene";
	}
}
