/*
 * Makes the attacker start its attack tag once: StartEffect captures the attacker, and the next
 * UpateFrame calls StartAttackTag and ends the event.
 */
using UnityEngine;
using System.Xml;

public class AttackTagEvent : BasicSkillEvent {
	
	Unit m_owner;

	public AttackTagEvent() {
	}

	public override void Init (XmlNode node) {
	}

	override public void UpateFrame(float value) {
		if(m_endSkillAttributeEffect == true) {
			return;
		}

		m_owner.StartAttackTag(null);

		m_endSkillAttributeEffect = true;
	}

	override public void StartEffect() {
		m_endSkillAttributeEffect = false;
		m_owner = SkillManager.Instance.m_attacker;
	}
}
