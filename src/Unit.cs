using UnityEngine;

/// <summary>
/// A unit in battle, taken from the pool and set up for one team: its status from the balance
/// table, its health, the tile it stands on, its state in the turn and its AI.
/// </summary>
public class Unit : FFMonoBehaviour {

	public UnitStatusBar m_statusBar;
	public Transform m_transform;			// 모델
	public GameObject m_lHand;
	public GameObject m_rHand;
	public UnitStatusSwitch _statusSwitch = new UnitStatusSwitch();

	private UnitStatus m_unitStatus;
	private TeamIndex m_teamIndex;
	private UnitState m_state;
	private Tile m_currTile;
	private UnitAI m_ai;
	private int m_currHp;
	private int m_grade;

	public int id { get; set; }
	public bool autoPlayer { get; set; }	// 자동 전투와 상관없이 AI가 움직인다.
	public bool autoBattle { get; set; }	// 자동 전투 중

	public UnitStatus unitStatus { get { return m_unitStatus; } }
	public int currHp { get { return m_currHp; } }
	public int maxHp { get { return Util.Lower(m_unitStatus.GetStatusValue(StatusIndex.MaxHealthPoint)); } }

	public Vector3 pos {
		get { return transform.position; }
		set { transform.position = value; }
	}

	// 모델의 가운데
	public Vector3 modelPos {
		get { return m_transform.position; }
	}

	/// <summary>
	/// Sets the pooled object up as a new unit at full health, standing on genTile, with its
	/// script's AI; the object takes the unit's index name.
	/// </summary>
	public void Init(int unitIndex, Tile genTile, int grade, int level, TeamIndex teamIndex) {
		m_teamIndex = teamIndex;
		m_grade = grade;
		m_unitStatus = Util.CalcStatus(this, teamIndex, unitIndex, level, grade);
		m_currHp = maxHp;
		m_state = UnitState.IDLE;
		autoPlayer = false;
		autoBattle = false;
		_statusSwitch = new UnitStatusSwitch();
		ChangeAI(m_unitStatus._unitScript._aiType);

		name = m_unitStatus._unitScript._unitIndexName;
		genTile.UseTile(this);
		m_statusBar.Refresh();
	}

	// 풀에 돌아가기 전에
	public void Release() {
		m_currTile = null;
		m_ai = null;
	}

	public void ChangeAI(AiType aiType) {
		m_ai = new UnitAI(this, aiType);
	}

	public UnitAI GetAi() {
		return m_ai;
	}

	public TeamIndex GetTeamIndex() {
		return m_teamIndex;
	}

	// 플레이어 편(PLAYER, NPC)과 적 편(ENEMY, ENEMYNPC)
	public bool IsSameTeam(Unit unit) {
		return Util.IsPlayerTeam(m_teamIndex) == Util.IsPlayerTeam(unit.GetTeamIndex());
	}

	public bool IsCurrState(UnitState state) {
		return m_state == state;
	}

	/// <summary>
	/// A dead unit stays dead. Dying sends DeadEnd with {id, team, unit index}.
	/// </summary>
	public void SetState(UnitState state) {
		if(m_state == UnitState.DEAD) return;

		m_state = state;
		if(state == UnitState.DEAD) {
			// 적이 쓰러지면 처치 수
			if(Util.IsEnemyTeam(m_teamIndex)) UserInfo.Instance.stageData.killDeadScore++;
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.DeadEnd, id, m_teamIndex, m_unitStatus._unitScript._unitIndex);
		}
	}

	// 턴이 왔다. 자동 전투는 ObjectManager.SetAutoBattle이 시작한다.
	public void StartTurn() {
		if(autoPlayer) {
			m_ai.StartTurn();
		}
	}

	/// <summary>
	/// The attack of the turn: the skill of the Attack slot on the target. SkillManager lands the
	/// hit after its direction and ends the turn.
	/// </summary>
	public void Attack(Unit target) {
		BattleScene.Instance.ShowStat(this, target);
		int skillIndex = m_unitStatus._unitScript.GetSkillIndex(SkillSlotIndex.Attack, m_grade, Util.IsEnemyTeam(m_teamIndex));
		SkillManager.Instance.UseSkill(this, target, ScriptManager.Instance.GetSkillScript(skillIndex));
	}

	// 공격 태그: 이어서 한 번 더 공격한다. target이 없으면 같은 대상.
	public void StartAttackTag(Unit target) {
		SkillManager.Instance.SetAttackTag(target);
	}

	// 시전을 멈춘다: 시전하던 스킬은 쓰지 못하고 행동이 끝난다.
	public void CancelCasting() {
		if(IsCurrState(UnitState.CASTING)) {
			SetState(UnitState.ACTION_END);
		}
	}

	// 그 손의 궤적을 켠다. 손이 움직이는 만큼 궤적이 남는다.
	public void SetTrail(bool lHand) {
		Util.GetTransformByName((lHand ? m_lHand : m_rHand).transform, "Trail").gameObject.SetActive(true);
	}

	/// <summary>
	/// The stronger of the physical and magical attack against the target's defence of that kind:
	/// attack x 100 / (100 + defence), rounded up, e.g. 40 against 20 gives 34.
	/// </summary>
	public int CalcDamage(Unit target) {
		float physical = m_unitStatus.GetStatusValue(StatusIndex.PhysicalAttack);
		float magical = m_unitStatus.GetStatusValue(StatusIndex.MagicalAttack);
		bool magic = magical > physical;
		float defence = target.unitStatus.GetStatusValue(magic ? StatusIndex.MagicalDefence : StatusIndex.PhysicalDefence);
		return Util.Upper((magic ? magical : physical) * 100f / (100f + defence));
	}

	// 맞으면 체력이 준다. 0이 되면 죽는다.
	public void SetDamage(int damage, Unit attacker) {
		if(IsCurrState(UnitState.DEAD)) return;

		m_currHp = System.Math.Max(0, m_currHp - damage);
		m_statusBar.Refresh();
		m_ai.Damaged();

		if(m_currHp == 0) {
			SetState(UnitState.DEAD);
		}
	}

	public void MoveTo(Tile tile) {
		m_currTile.UseTile(null);
		tile.UseTile(this);
	}

	public Tile GetCurrTile() {
		return m_currTile;
	}

	public void SetCurrTile(Tile tile) {
		m_currTile = tile;
	}

	// 성단 (건물)
	public bool IsNexus() {
		return m_unitStatus._unitScript._unitType == UnitType.Structure;
	}

	// 큰 유닛은 주변 8칸도 차지한다. 표의 유닛 중에는 없다.
	public bool IsGigantic() {
		return false;
	}

	// 속박된 상태. 속박하는 스킬이 아직 없다.
	public bool IsRestraint() {
		return false;
	}

	// 유닛은 바로 움직이니 매 프레임 할 일이 없다.
	public void UpdateFrame() {
	}

	public void AfterUpdateFrame() {
	}

	// 전투가 끝나면 더 움직이지 않는다.
	public void EndBattle() {
		SetState(UnitState.ACTION_END);
	}
}
