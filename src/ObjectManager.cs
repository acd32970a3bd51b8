/*
 * Owns every unit in the battle: it spawns units from spawn info, hands them out of prefab pools,
 * gives them ids from a free list, and removes them again. The battle scene drives per-frame work
 * through UpdateFrame and AfterUpdateFrame, which walk the live unit list in spawn order. NPC and
 * enemy counters rise in AddUnit, the player counter only through AddNumPlayerTeam, and all of
 * them fall when a DeadEnd event arrives, after which an all-dead event may be sent for one side.
 * CreateUnitPool is meant to run before units are added so pooled objects sit under the scene's
 * unit parent; otherwise the pools grow on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : FFMonoBehaviour {

	// Singleton
	static private ObjectManager instance;			// for Instance

	// values 
	// 각 팀별 캐릭터 수
	public int m_numPlayerTeam;
	/// <summary>
	/// NPC and enemy counts rise in AddUnit, but the player count does not and is raised only
	/// through AddNumPlayerTeam. All three fall in CheckDead.
	/// </summary>
	public int m_numNpcTeam;
	public int m_numEnemyTeam;

	// id는 1부터 시작한다.
	private int m_maxId = 500;
	/// <summary>
	/// Live units in spawn order, walked by the frame, turn and query methods below.
	/// </summary>
	private List<Unit> m_unitList = new List<Unit>();
	/// <summary>
	/// Free ids. Awake fills it with 1 to 499 because the loop stops below m_maxId. idGenerate
	/// takes from the front and idReturn appends to the back, so a returned id is reused only after
	/// the others still in the list.
	/// </summary>
	private List<int> m_idList = new List<int>();


	/// <summary>
	/// Scratch list for the random pick in AddUnit(GenInfo). It is emptied after each pick so picks
	/// do not mix.
	/// </summary>
	private List<UnitScript> m_randomGenList = new List<UnitScript>();

	// used array
	private List<Unit> m_unitPool = new List<Unit>();
	/// <summary>
	/// Units handed out from either pool. ReturnUnitInstance accepts only units listed here.
	/// </summary>
	private List<Unit> m_useUnitPool = new List<Unit>();
	private List<Unit> m_nexusPool = new List<Unit>();

	// functions
	public ObjectManager () {}

	// properties
	static public ObjectManager Instance {
		get { return instance; }
	}

	// ============================================================================= for Update functions
	override public void Awake() {
		base.Awake();
		instance = this;
		for(int i=1; i<m_maxId; i++) {
			m_idList.Add(i);
		}
	}

	/// <summary>
	/// 추가된 Updata함수
	/// 원래 Update()함수가 사용된 부분에서 대치됨. 
	/// Update ()함수가 호출 순서가 정확하지 않기 때문에, 순서에 의존적인 경우 문제가 생김.
	/// </summary>
	public void UpdateFrame() {
		// Units spawned earlier update first, since the walk follows m_unitList order.
		for(int index = 0; index < m_unitList.Count; index++) {
			m_unitList[index].UpdateFrame();
		}
	}
	
	/// <summary>
	/// 추가된 Updata함수
	/// 원래 Update()함수가 사용된 부분에서 대치됨. 
	/// Update ()함수가 호출 순서가 정확하지 않기 때문에, 순서에 의존적인 경우 문제가 생김.
	/// </summary>
	public void AfterUpdateFrame () {
		for(int index = 0; index < m_unitList.Count; index++) {
			m_unitList[index].AfterUpdateFrame();
		}
	}

	/// <summary>
	/// 생성 관련 옵션 처리
	/// </summary>
	public Unit AddUnit(GenInfo info, Tile genTile) {
		int index = info._unitIndex;

		// 타입이 지정되어 있으면? 그중에 하나를 뽑는다.
		if(info._unitcategory1 != UnitCategory1.None || 
		   info._unitcategory2 != UnitCategory1.None || 
		   info._unitcategory3 != UnitCategory1.None) {

			// The three category lookups are pooled into one list and one entry is drawn
			// uniformly. A script listed under two given categories, or a category given twice, is
			// therefore twice as likely. For example, 3 scripts in category1 and 1 in category2
			// give each a 1-in-4 chance. A lookup that returns null adds nothing, and the pooled
			// list needs at least one script for the draw to index.
			List<UnitScript> scriptList = null;

			scriptList = ScriptManager.Instance.GetUnitScriptListByCategory(info._unitcategory1);
			if(scriptList != null) { for(int i=0; i<scriptList.Count; i++) { m_randomGenList.Add(scriptList[i]); } }

			scriptList = ScriptManager.Instance.GetUnitScriptListByCategory(info._unitcategory2);
			if(scriptList != null) { for(int i=0; i<scriptList.Count; i++) { m_randomGenList.Add(scriptList[i]); } }

			scriptList = ScriptManager.Instance.GetUnitScriptListByCategory(info._unitcategory3);
			if(scriptList != null) { for(int i=0; i<scriptList.Count; i++) { m_randomGenList.Add(scriptList[i]); } }

			// Random.Range with int arguments excludes the upper bound, so rand is normally 0 to
			// Count-1. The check below only clamps an out-of-range result.
			int rand = UnityEngine.Random.Range(0, m_randomGenList.Count);
			if(rand >= m_randomGenList.Count) { Debug.Log("Random이 이상하다. 반드시 확인 필요!!"); rand = m_randomGenList.Count -1; }

			index = m_randomGenList[rand]._unitIndex;

			// 사용 후 초기화
			m_randomGenList.Clear();
		}

		// Only the unit index is chosen above. Grade, level, team and AI come straight from the
		// spawn info, and the auto and trophy flags are set after the unit is built.
		Unit unit = AddUnit (index, genTile, info._grade, info._level, info._teamIndex, info._aiKind);
		unit.autoPlayer = info._auto;
		unit._statusSwitch._throphy = info._throphy;

		return unit;
	}

	public Unit AddUnit(int unitIndex, Tile genTile, int grade, int level, TeamIndex teamIndex, AiType changeAiType) {
		UnitScript unitScript = ScriptManager.Instance.GetUnitScript(unitIndex);

		Unit unit = null;
		// Structure scripts come from the nexus pool and all others from the unit pool.
		// ReturnUnitInstance routes them back by IsNexus.
		if(unitScript._unitType == UnitType.Structure) {
			unit = GetNexusInstance();
		}
		else {
			unit = GetUnitInstance();
		}

		unit.Init(unitIndex, genTile, grade, level, teamIndex);
		// The id is assigned after Init and before the unit joins the list, the turn order and the
		// Gen event, whose payload is {id, team, unit index}.
		unit.id = this.idGenerate;
		m_unitList.Add(unit);

		if(changeAiType != AiType.None) {
			unit.ChangeAI(changeAiType);
		}

		BattleScene.Instance.m_turnListManager.AddUnit(unit);
		FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.Gen, new object[3]{unit.id, teamIndex, unitIndex});

		// Any team other than PLAYER and NPC is counted as enemy here.
		if(unit.GetTeamIndex() != TeamIndex.PLAYER) {
			if(unit.GetTeamIndex() == TeamIndex.NPC) {
				m_numNpcTeam++;
			}
			else {
				m_numEnemyTeam++;
			}
		}

		return unit;
	}

	/// <summary>
	/// Frees the unit's tile, releases it, returns its id, deactivates it and puts it back in its
	/// pool. Team counters are not changed here; they fall only on a DeadEnd event.
	/// </summary>
	public void RemoveObject(Unit unit) {
		if(unit.GetCurrTile()) {
			unit.GetCurrTile().UseTile(null);
		}

		unit.Release();

		// id 반납
		this.idReturn = unit.id;
		unit.gameObject.SetActive(false);
		ReturnUnitInstance(unit);
		m_unitList.Remove(unit);
	}

	public List<Unit> GetUnitList() {
		return m_unitList;
	}

	public void EndBattle() {
		for(int i=0; i<m_unitList.Count; i++) {
			m_unitList[i].EndBattle();
		}
	}

	/// <summary>
	/// Appends to list, without clearing it first, each unit not on owner's team, dead or alive.
	/// The same-team test is left to Unit.IsSameTeam.
	/// </summary>
	public void CollectTargetList(Unit owner, List<Unit> list) {
		for(int i=0; i<m_unitList.Count; i++) {
			if(owner.IsSameTeam(m_unitList[i])) continue;

			list.Add(m_unitList[i]);
		}
	}

	/// <summary>
	/// Takes the free id at the front. An empty free list makes m_idList[0] throw, so at most 499
	/// units may hold ids at once.
	/// </summary>
	public int idGenerate {

		get {
			int id = m_idList[0];
			m_idList.RemoveAt(0);
			return id;
		}
	}

	/// <summary>
	/// A value already in the free list is logged and ignored, so returning an id twice does not
	/// hand it to two units later.
	/// </summary>
	public int idReturn {
		set {
			if(m_idList.Contains(value)) { Debug.Log("이미 있는 아이디를 반납합니다. 확인 필요!!"); return; }
			m_idList.Add(value);
		}
	}

	// for 웹 메시지
	public void AllKill() {
		// Skips player-side units and deals 99999 damage to all others, passing the current turn
		// unit as the second argument.
		for(int i=0; i<m_unitList.Count; i++) {
			if(Util.IsPlayerTeam(m_unitList[i].GetTeamIndex())) continue;

			m_unitList[i].SetDamage(99999, BattleScene.Instance.turnUnit);
		}
	}

	// for 웹 메시지
	public void AllDead() {
		// Skips enemy-side units and puts each other unit straight into DEAD, without damage.
		for(int i=0; i<m_unitList.Count; i++) {
			if(Util.IsEnemyTeam(m_unitList[i].GetTeamIndex())) continue;
				
			m_unitList[i].SetState(UnitState.DEAD);
		}
	}

	/// <summary>
	/// True only when each unit is ACTION_END or CASTING. An empty list also gives true.
	/// </summary>
	public bool CheckAllUnitActionEnd() {
		for(int i=0; i<m_unitList.Count; i++) {
			if(!m_unitList[i].IsCurrState(UnitState.ACTION_END) &&
			   !m_unitList[i].IsCurrState(UnitState.CASTING)) {
				return false;
			}
		}
		return true;
	}

	public void EndTurn() {
	}


	// 턴이 돌아온 캐릭터에 대한 오토 옵션 처리
	public void SetAutoBattle() {
		// Units with their own auto flag keep it, and the rest follow the scene's auto setting.
		// Only the unit whose id matches the turn unit and that ends up with auto on has its AI
		// turn started.
		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].autoPlayer == true) { continue; }
			m_unitList[i].autoBattle = BattleScene.Instance.IsAutoBattle();

			if(BattleScene.Instance.turnUnit == null) { continue; }
			if(!m_unitList[i].autoBattle) { continue; }
			if(m_unitList[i].id != BattleScene.Instance.turnUnit.id) { continue; }

			m_unitList[i].GetAi().StartTurn();
		}
	}

	/// <summary>
	/// Counts living units built from the script with this unit index; DEAD ones are left out.
	/// </summary>
	public int GetNumUnit(int index) {
		int count = 0;
		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].IsCurrState(UnitState.DEAD)) { continue; }
			if(m_unitList[i].unitStatus._unitScript._unitIndex != index) { continue; }
			count++;
		}

		return count;
	}

	/// <summary>
	/// CheckDead must run first so CheckUnit sees counters already lowered by this DeadEnd.
	/// </summary>
	override public void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList) {
		CheckDead(msg, paramList);
		CheckUnit(msg, paramList);
	}

	private void CheckDead(ActionEventMessage msg, params object[] paramList) {
		if(msg != ActionEventMessage.DeadEnd) return;

		// DeadEnd payloads must carry a TeamIndex at position 1, or this cast throws.
		TeamIndex teamIndex = (TeamIndex)paramList[1];
		if(teamIndex == TeamIndex.PLAYER) {
			m_numPlayerTeam--;
		}

		if(teamIndex == TeamIndex.NPC) {
			m_numNpcTeam--;
		}
		else if(teamIndex == TeamIndex.ENEMY || teamIndex == TeamIndex.ENEMYNPC) {
			m_numEnemyTeam--;
		}
	}

	private void CheckUnit(ActionEventMessage msg, params object[] paramList) {
		if(msg != ActionEventMessage.DeadEnd) return;

		// Player and NPC are one side. With 1 player and 0 NPCs left, a player DeadEnd drops the
		// sum to 0 and sends AllPlayerTeamDead. The enemy check runs only while that side still
		// stands, so one event never sends both.
		if(m_numPlayerTeam + m_numNpcTeam <= 0) {
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.AllPlayerTeamDead);
		}
		else if(m_numEnemyTeam <= 0) {
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.AllEnemyTeamDead);
		}
	}
	// object pool=======================================================
	public void CreateUnitPool() {
		// Makes at least 30 regular unit objects, or one per spawn entry when there are more, plus
		// three nexus objects. All are parented under the scene's unit parent and left inactive.
		int len = GenManager.Instance.GetNumGen();
		if(len <= 30) { len = 30; }

		for(int i=0; i<len; i++) {
			GameObject obj = ResourceManager.Instance.ClonePrefab("Unit");
			obj.transform.parent = BattleScene.Instance.m_unitObjectArray.transform;

			m_unitPool.Add(obj.GetComponent<Unit>());
			obj.SetActive(false);
		}

		// 성단 3개 정도
		for(int i=0; i<3; i++) {
			GameObject obj = ResourceManager.Instance.ClonePrefab("Nexus");
			obj.transform.parent = BattleScene.Instance.m_unitObjectArray.transform;
			
			m_nexusPool.Add(obj.GetComponent<Unit>());
			obj.SetActive(false);
		}
	}
	
	public Unit GetUnitInstance() {
		if(m_unitPool.Count == 0) {
			// When the pool is empty a new object is cloned, and it gets no parent here.
			GameObject obj = ResourceManager.Instance.ClonePrefab("Unit");
			m_unitPool.Add(obj.GetComponent<Unit>());
		}
		
		// Takes from the front, records the unit as in use and activates it before handing it out.
		Unit unit = m_unitPool[0];
		m_useUnitPool.Add(unit);
		
		m_unitPool.RemoveAt(0);
		
		unit.gameObject.SetActive(true);
		return unit;
	}	

	public Unit GetNexusInstance() {
		if(m_nexusPool.Count == 0) {
			GameObject obj = ResourceManager.Instance.ClonePrefab("Nexus");
			m_nexusPool.Add(obj.GetComponent<Unit>());
		}
		
		Unit unit = m_nexusPool[0];
		m_useUnitPool.Add(unit);
		
		m_nexusPool.RemoveAt(0);
		
		unit.gameObject.SetActive(true);
		return unit;
	}
	
	/// <summary>
	/// A unit not handed out by these pools is logged and left alone.
	/// </summary>
	public void ReturnUnitInstance(Unit returnUnit) {
		if(m_useUnitPool.Contains(returnUnit) == false) {
			Debug.LogError(string.Format("사용하지 않은 유닛을 반납한다. {0}", returnUnit.name));
			return;
		}
		
		m_useUnitPool.Remove(returnUnit);

		if(returnUnit.IsNexus()) {
			m_nexusPool.Add(returnUnit);
		}
		else {
			m_unitPool.Add(returnUnit);
		}
	}
	// ====================================================== object pool

	// 모든 Unit이AlertAI가 되었는지 확인.
	public bool IsEnableAlertAI() {
		// True when each living non-PLAYER unit, NPCs included, runs alert or march AI. It is also
		// true when there are no such units.
		int alertAICount = 0;

		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].IsCurrState(UnitState.DEAD)) continue;
			if(m_unitList[i].GetTeamIndex() == TeamIndex.PLAYER) continue;

			if(m_unitList[i].GetAi().IsAlertAI()) { continue; }
			if(m_unitList[i].GetAi().IsMarchAI()) { continue; }

			alertAICount++;
		}

		if(alertAICount > 0) return false;

		return true;
	}

	// 모든 Unit이SightAI가 되었는지 확인.
	public bool IsEnableSightAI() {
		// Same scan, but alert, sight or patrol AI are accepted.
		int sightAICount = 0;

		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].IsCurrState(UnitState.DEAD)) continue;
			if(m_unitList[i].GetTeamIndex() == TeamIndex.PLAYER) continue;

			if(m_unitList[i].GetAi().IsAlertAI()) { continue; }

			if(m_unitList[i].GetAi().IsSightAI()) { continue; }
			if(m_unitList[i].GetAi().IsPatrolAI()) { continue; }

			sightAICount++;
		}
		
		if(sightAICount > 0) return false;
		
		return true;
	}

	// 모든 Unit이SleepAI가 되었는지 확인.
	public bool IsEnableSleepAI() {
		// Accepts alert, sight, patrol or sleep AI. A single living non-PLAYER unit with any other
		// AI gives false.
		int sleepAICount = 0;

		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].IsCurrState(UnitState.DEAD)) continue;
			if(m_unitList[i].GetTeamIndex() == TeamIndex.PLAYER) continue;
			if(m_unitList[i].GetAi().IsAlertAI()) { continue; }
			if(m_unitList[i].GetAi().IsSightAI()) { continue; }
			if(m_unitList[i].GetAi().IsPatrolAI()) { continue; }
			if(m_unitList[i].GetAi().IsSleepAI()) { continue; }

			sleepAICount++;
		}
		
		if(sleepAICount > 0) return false;
		
		return true;
	}

	public bool IsEnableRestraint() {
		// 속박 가능한 상태인지 체크... 이게 가능하려면 속박에 맞는 상태가 적이 있어야 하겠지.
		for(int i=0; i<m_unitList.Count; i++) {
			if(m_unitList[i].IsCurrState(UnitState.DEAD)) { continue; }
			// Returns true at the first living enemy-side unit (ENEMY or ENEMYNPC) that is not
			// already restrained.
			if(Util.IsEnemyTeam(m_unitList[i].GetTeamIndex()) == false) continue;
			if(m_unitList[i].IsRestraint()) { continue; }

			return true;
		}

		return false;
	}

	public void StartGame() {
		for(int i=0; i<m_unitList.Count; i++) {
			m_unitList[i].m_statusBar.Refresh();
		}
	}

	public void AddNumPlayerTeam(int num) { m_numPlayerTeam += num; }
	/// <summary>
	/// Counts NPCs with the player side, the same grouping CheckUnit uses.
	/// </summary>
	public int GetNumPlayerTeam() { return (m_numPlayerTeam + m_numNpcTeam); }
	public int GetNumEvemyTeam() { return m_numEnemyTeam; }
}
