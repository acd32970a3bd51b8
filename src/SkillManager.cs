using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the skill a unit uses in battle: it sets the attacker, the defender and the targets that
/// the skill events act on, plays the direction named after the skill, and when the direction ends
/// lands the hit on each target. An attack tag in the direction makes the attacker follow with the
/// skill's connection skill; then the attacker's action ends.
/// </summary>
public class SkillManager : FFMonoBehaviour
{
	static SkillManager instance;
	public static SkillManager Instance {
		get { return instance; }
	}

	public Unit m_attacker;
	public Unit m_defender;

	private List<Unit> m_targetList = new List<Unit>();
	private SkillScript m_skillScript;		// 연출 중인 스킬
	private SkillScript m_tagSkill;			// 공격 태그로 이어서 쓸 연결 스킬
	private Unit m_tagTarget;

	override public void Awake() {
		base.Awake();
		instance = this;
	}

	public List<Unit> GetTargetList() {
		return m_targetList;
	}

	public bool IsUseSkill() {
		return m_skillScript != null;
	}

	public void UseSkill(Unit attacker, Unit defender, SkillScript skillScript) {
		m_attacker = attacker;
		m_defender = defender;
		m_targetList.Clear();
		m_targetList.Add(defender);
		m_skillScript = skillScript;
		m_tagSkill = null;
		SkillDirectionManager.Instance.SetDirection(skillScript._skillIndexName);
	}

	// 공격 태그: 이 스킬이 맞은 뒤 연결 스킬로 target(없으면 같은 대상)을 이어서 공격한다.
	// 쓰는 스킬이 없으면 (연출 편집기의 미리보기) 이을 것도 없다.
	public void SetAttackTag(Unit target) {
		if(m_skillScript == null || m_skillScript._connectionSkill == string.Empty) return;

		m_tagSkill = ScriptManager.Instance.GetSkillScriptBySkillIndexName(m_skillScript._connectionSkill);
		m_tagTarget = target != null ? target : m_defender;
	}

	// 연출이 끝나면 맞는다.
	public void Update() {
		if(m_skillScript == null || !SkillDirectionManager.Instance.IsEnd()) return;

		m_skillScript = null;
		foreach(Unit target in m_targetList) {
			target.SetDamage(m_attacker.CalcDamage(target), m_attacker);
		}

		if(m_tagSkill != null && !m_tagTarget.IsCurrState(UnitState.DEAD)) {
			UseSkill(m_attacker, m_tagTarget, m_tagSkill);
			return;
		}
		m_attacker.SetState(UnitState.ACTION_END);
	}
}
