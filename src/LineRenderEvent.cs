/*
 * Draws a line from the attacker to each target for Time seconds. StartEffect clones one
 * SkillLineRenderer per target, sets its start at the attacker's model position and applies the
 * parsed look. UpateFrame moves each line's end to its target's model position every frame. Once
 * Time has passed, it destroys the line objects and clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LineRenderEvent : BasicSkillEvent {

	string m_textureName;
	float m_height 		= 0.0f;
	float m_uvAnimationX = 1.0f;
	float m_uvAnimationY = 1.0f;
	float m_texNumX = 1.0f;
	float m_texNumY = 1.0f;
	float m_startWidth = 0.0f;
	float m_endWidth = 0.0f;
	float m_aniSpped = 0.0f;
	float m_elapsedTime = 0;
	float m_currTime = 0f;

	Unit m_owner;

	List<LineRendererInfo> m_infoList = new List<LineRendererInfo>();

	public LineRenderEvent() {
	}

	public override void Init (XmlNode node) {
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			// Seconds, compared directly with accumulated frame time.
			case "Time"						: m_elapsedTime = float.Parse(attr.Value); break;
			case "UVAnimationX"				: m_uvAnimationX = float.Parse(attr.Value); break;
			case "UVAnimationY"				: m_uvAnimationY = float.Parse(attr.Value); break;
			case "TexNumX"					: m_texNumX = float.Parse(attr.Value); break;
			case "TexNumY"					: m_texNumY = float.Parse(attr.Value); break;
			case "StartWidth"				: m_startWidth = float.Parse(attr.Value); break;
			case "EndWidth"					: m_endWidth = float.Parse(attr.Value); break;
			case "TextureName"				: m_textureName = attr.Value; break;
			case "Height"					: m_height = float.Parse(attr.Value); break;
			case "AniSpeed"					: m_aniSpped = float.Parse(attr.Value); break;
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

		for(int i = 0; i < m_infoList.Count; ++i) {
			// The end follows the target each frame, while the start stays where StartEffect set
			// it.
			m_infoList[i]._line.ProcessEnd(m_infoList[i]._target.modelPos);
		}		
		if(m_currTime >= m_elapsedTime) {
			m_endSkillAttributeEffect = true;
			for(int i = 0; i < m_infoList.Count; ++i) {
				// Destroys the cloned objects so repeated casts do not leave lines behind; the
				// list is cleared so the next StartEffect starts with none.
				Object.Destroy(m_infoList[i]._line.gameObject);
			}
			m_infoList.Clear();
        }
	}

	override public void StartEffect() {
		// With an empty target list, the timer still runs to its end with no lines.
		m_currTime = 0f;
		m_endSkillAttributeEffect = false;
		m_owner = SkillManager.Instance.m_attacker;
		List<Unit> list = SkillManager.Instance.GetTargetList();
		for(int i = 0; i < list.Count; ++i) {
			LineRendererInfo info;
			info = new LineRendererInfo();
			info._target = list[i];
			info._line = ResourceManager.Instance.ClonePrefab("SkillLineRenderer").GetComponent<SkillLineRenderer>();
			info._line.SetStart(m_owner.modelPos);
			info._line.SetHeight(m_height);
			info._line.SetWidth(m_startWidth, m_endWidth);
			info._line.SetTexture(m_textureName);
			info._line.SetAniSpeed(m_aniSpped);
			info._line.SetTexNum(m_texNumX, m_texNumY);
			info._line.SetUvAnimation(m_uvAnimationX, m_uvAnimationY);
			info._line.Show(true);
			m_infoList.Add(info);
		}
	}
}
