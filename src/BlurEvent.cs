/*
 * Waits for Time seconds of frame time after StartEffect and then ends; the shown code only counts
 * time.
 */
using UnityEngine;
using System.Xml;

public class BlurEvent : BasicSkillEvent {
	float m_time = 0;
	float m_currTime = 0;

	public BlurEvent() {
	}

	public override void Init (XmlNode node) {
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			// Unlike the move events, Time is kept in seconds, not turned into a rate.
			case "Time"			: m_time = float.Parse(attr.Value); break;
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
		m_currTime += Time.deltaTime;
		if(m_currTime >= m_time) {
			m_currTime = 0f;
			m_endSkillAttributeEffect = true;
			return;
		}
    }

	override public void StartEffect() {
		m_endSkillAttributeEffect = false;
	}
}
