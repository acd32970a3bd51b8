/*
 * Base for skill events, with empty virtual hooks. m_endSkillAttributeEffect starts true, meaning
 * idle or finished; subclasses clear it in StartEffect and set it again when done, and IsEnd
 * reports it.
 */
using UnityEngine;
using System.Xml;

public class BasicSkillEvent {
	protected bool m_endSkillAttributeEffect = true;

	public BasicSkillEvent () {
	}
	
	public virtual void Init(XmlNode node) {
	}

	public virtual void UpateFrame(float value) {
	}

	public virtual void StartEffect() {
	}

	public virtual bool IsEnd() {
        return m_endSkillAttributeEffect;
    }

	public virtual void SetAttackAni() {
	}

	public virtual void SetHit() {
	}

	public virtual void SetEnd() {
	}

	public virtual void FinalSetting() {
	}
}
