/*
 * Moves an owner unit toward a target unit along a raised curve. StartEffect looks for a free
 * walkable tile on the far side of the target. If it finds one, the owner lands there; otherwise
 * the owner arcs to the target's position and, unless the target is dead by then, arcs back to
 * where it started. UpateFrame runs the outbound phase and then the return phase, and FinalSetting
 * moves tile occupancy to the landing tile when the owner stayed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class JumpingTargetEvent : BasicSkillEvent {

	bool m_return				= false;
	/// <summary>
	/// Set when the outbound arc ends and the owner has to come back; drives the second phase of
	/// UpateFrame.
	/// </summary>
	bool m_startReturn 			= false;
	bool m_moveTarget 			= false;
	string m_ownerString 		= string.Empty;
	string m_targetString 		= string.Empty;
	Vector3 m_startPos 			= Vector3.zero;
	Vector3 m_centerPos 		= Vector3.zero;
	Vector3 m_targetPos 		= Vector3.zero;
	float m_currTime 			= 0.0f;
	float m_frameTime 			= 0f;
	float m_height 				= 0.0f;

	Unit m_owner = null;
	Unit m_target = null;
    Tile m_jumpTile;

	List<Tile> m_nearTileList = new List<Tile>();

	public JumpingTargetEvent() {
	}

	public override void Init (XmlNode node) {
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Owner"				: m_ownerString = attr.Value; break;
			case "Target"				: m_targetString = attr.Value; break;			
			case "Time"			: m_frameTime = 1.0f / float.Parse(attr.Value); break;
			case "Height"		: m_height = float.Parse(attr.Value); break;
			default:
				Debug.Log(string.Format("{0} invalid Data!!", attr.Name));
				break;
			}
		}
	}

	override public void UpateFrame(float value) {
		if(m_endSkillAttributeEffect == true) {
			return;
		}

		if(true == m_moveTarget) {
			m_currTime += Time.deltaTime *  m_frameTime;
			m_owner.pos = Util.Bezier3(m_startPos, m_centerPos, m_targetPos, m_currTime);
			if(m_currTime >= 1.0f) {
				m_owner.pos = m_targetPos;
				m_moveTarget = false;
				// Progress restarts at 0 so the return arc runs its own full Time.
				m_currTime = 0;
				if(false == m_return) {
					SetEnd();
				}else {
					if(true == m_target.IsCurrState(UnitState.DEAD)) {
						SetEnd();
					}else {
						m_startReturn = true;
					}
				}
				// Returning here means the return arc starts on the next frame.
				return;
			}
		}

		if(true == m_startReturn) {
			m_currTime += Time.deltaTime *  m_frameTime;
			m_owner.pos = Util.Bezier3(m_targetPos, m_centerPos, m_startPos, m_currTime);
			if(m_currTime >= 1.0f) {
				m_owner.pos = m_startPos;
				m_startReturn = false;
				SetEnd();
			}
		}
	}

	override public void StartEffect() {
		m_endSkillAttributeEffect = false;
		m_return = false;

		if(m_ownerString == "Attacker") {
			m_owner = SkillManager.Instance.m_attacker;
		}else if(m_ownerString == "Defender") {
			m_owner = SkillManager.Instance.m_defender;
		}

		if(m_targetString == "Attacker") {
			m_target = SkillManager.Instance.m_attacker;
		}else if(m_targetString == "Defender") {
			m_target = SkillManager.Instance.m_defender;
		}

		m_startPos = m_owner.pos;
		m_targetPos = m_target.pos;

		Vector3 m_ownerPos = m_owner.pos;
		m_ownerPos.y = 0;

		Vector3 targetTilePos = m_target.GetCurrTile().pos;
		targetTilePos.y = 0;


		m_target.GetCurrTile().CollectNearTile(m_nearTileList, true);
		// Points from the owner to the target tile on the ground plane. A tile behind the target
		// gives a vector from it to the target that points back toward the owner, near 180 degrees
		// from this one.
		Vector3 basisVector = targetTilePos - m_ownerPos;
		basisVector.Normalize();
		Tile jumpTile = null;
		for(int i = 0; i < m_nearTileList.Count; ++i) {
			var currTile = m_nearTileList[i];
			if(false == currTile.CheckEnableMoveMapType()) {
				continue;
			}
			if(currTile == m_owner.GetCurrTile()) {
				continue;
			}
			Vector3 pos = currTile.pos;
			pos.y = 0;
			Vector3 vector = targetTilePos - pos;
			vector.Normalize();

			double degree = Util.GetDegreeBetweenTwoVectors(basisVector, vector, false);
			// Only angles from 160 to 200 pass, so the first walkable tile roughly opposite the
			// owner is chosen, in the order CollectNearTile returned.
			if(degree > 200) {
				continue;
			}
			if(degree < 160) {
				continue;
			}
			jumpTile = currTile;
			break;
		}
		if(jumpTile == null || (jumpTile.GetUseUnit() != null && jumpTile.GetUseUnit() != m_owner) || m_target.IsGigantic() == true) {
			m_return = true;
		}else {
			// Staying, the owner lands on the free tile behind the target.
			m_jumpTile = jumpTile;
			m_targetPos = jumpTile.pos;
		}
		m_centerPos = (m_startPos + m_targetPos) * 0.5f;
		// The height is set as an absolute y, not added to the endpoints' y.
		m_centerPos.y = m_height;
		m_moveTarget = true;
	}

	override public void SetEnd() {
		m_currTime = 0.0f;
		m_endSkillAttributeEffect = true;
		m_startReturn = false;
		m_moveTarget = false;

		m_nearTileList.Clear();
	}

	public override void FinalSetting() {
		if(false == m_return) {
			// Frees the old tile, then points the owner at the landing tile and marks it as used;
			// this needs m_jumpTile from the same StartEffect.
			m_owner.GetCurrTile().UseTile(null, false);
			m_owner.SetCurrTile(m_jumpTile);
			m_jumpTile.UseTile(m_owner, false);
		}
	}
}
