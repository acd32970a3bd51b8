/*
 * Lifts each chosen unit up and sets it back down on the spot it started from, along a curve
 * through a point raised by Height. StartEffect records each unit's position and cancels its
 * casting. UpateFrame moves all of them with one shared progress value, and SetEnd drops the
 * records once progress reaches 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class AirBoneEvent : BasicSkillEvent {
	public class AirBoneInfo {
		public Unit _owner;
		public Vector3 _startPos;
		public Vector3 _centerPos;
		public Vector3 _targetPos;
	}

	List<AirBoneInfo> m_targetList = new List<AirBoneInfo>();

	float m_currTime = 0.0f;
	float m_frameTime = 0f;
	float m_height = 0.0f;
	string m_targetString = string.Empty;
	
	public AirBoneEvent() {
	}
	
	public override void Init (XmlNode node) {
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Target"				: m_targetString = attr.Value; break;			
			// Stored as a rate: Time 0.5 gives 2, so progress climbs by 2 per second and reaches 1
			// after half a second.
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
		m_currTime += Time.deltaTime *  m_frameTime;
		for(int i = 0; i < m_targetList.Count; ++i) {
			var info = m_targetList[i];
			info._owner.transform.position = Util.Bezier3(info._startPos, info._centerPos, info._targetPos, m_currTime);
		}
		if(m_currTime >= 1.0f) {
			// Snaps each unit exactly onto its target, since progress can pass 1 on the last
			// frame.
			for(int i = 0; i < m_targetList.Count; ++i) {
				var info = m_targetList[i];
				info._owner.transform.position = info._targetPos;
			}
			
			SetEnd();
		}
	}
	
	override public void StartEffect() {
		List<Unit> list = new List<Unit>();
		// Any other Target value leaves the list empty, so nothing is recorded and the event is
		// not switched on.
		if(m_targetString == "Defender") {
			list = SkillManager.Instance.GetTargetList();
		}else if(m_targetString == "Attacker") {
			list.Add(SkillManager.Instance.m_attacker);
		}
		for(int i = 0; i < list.Count; ++i) {
			AirBoneInfo info = new AirBoneInfo();
			info._owner = list[i];
			info._startPos = info._owner.pos;
			info._targetPos = info._owner.pos;
			// Start and target are the same point, so the control point sits straight above the
			// unit at Height.
			info._centerPos = (info._startPos + info._targetPos)  * 0.5f;
			info._centerPos.y = info._targetPos.y + m_height;
			info._owner.CancelCasting();

			m_targetList.Add(info);
		}

		if(m_targetList.Count != 0){
			m_endSkillAttributeEffect = false;
		}
	}
	
	override public void SetEnd() {
		m_endSkillAttributeEffect = true;
		m_targetList.Clear();
		m_currTime = 0.0f;
	}	
}
