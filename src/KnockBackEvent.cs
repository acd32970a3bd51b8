/*
 * Pushes units one tile away from another unit, with a small hop. With Owner Attacker, StartEffect
 * pushes the attacker away from the defender; with Defender, it pushes each unit in the skill's
 * target list away from the attacker. SettingKnockBack finds the landing tile, moves tile
 * occupancy at once and records the curve. UpateFrame plays all curves with one shared progress,
 * and SetEnd clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class KnockBackEvent : BasicSkillEvent {
	public class KnockBackInfo {
		public Unit _owner;
		public Vector3 _startPos;
		public Vector3 _centerPos;
		public Vector3 _targetPos;
		public Tile _backTile;
	}
	
	List<KnockBackInfo> m_targetList = new List<KnockBackInfo>();
	
	float m_currTime = 0.0f;
	string m_ownerString = string.Empty;
	float m_frameTime = 0f;
	float m_height	= 0.0f;
	List<Tile> m_nearTileList = new List<Tile>();
    
	public KnockBackEvent() {
	}
	
	public override void Init (XmlNode node) {
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Owner"				: m_ownerString = attr.Value; break;			
			case "Time"					: m_frameTime = 1.0f / float.Parse(attr.Value); break;
			case "Height"				: m_height = float.Parse(attr.Value); break;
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
			for(int i = 0; i < m_targetList.Count; ++i) {
				var info = m_targetList[i];
				info._owner.transform.position = info._targetPos;
			}
			
			SetEnd();
		}
	}
	
	override public void StartEffect() {
		var list = SkillManager.Instance.GetTargetList();
		if(m_ownerString == "Attacker") {
			SettingKnockBack(SkillManager.Instance.m_defender, SkillManager.Instance.m_attacker);
		}else if(m_ownerString == "Defender") {
			for(int i = 0; i < list.Count; ++i) {
				SettingKnockBack(SkillManager.Instance.m_attacker, list[i]);
			}
		}

		if(m_targetList.Count != 0){
			m_endSkillAttributeEffect = false;
		}
	}

	void SettingKnockBack(Unit basis, Unit owner) {
			if(owner == null) {
				return;
			}
			owner.CancelCasting();
			KnockBackInfo info = new KnockBackInfo();
			info._owner = owner;
			info._startPos = owner.pos;
		
			Vector3 ownerPos = owner.pos;
			ownerPos.y = 0;		
		
			// The push direction runs from the tile the basis unit stands on.
			Vector3 backPos = basis.GetCurrTile().pos;
			backPos.y = 0;

            info._owner.GetCurrTile().CollectNearTile(m_nearTileList, true);
			// Points from the basis tile to the pushed unit. A tile behind the unit gives a vector
			// from it to the unit that points back toward the basis, which is why 160 to 200
			// degrees is kept.
			Vector3 basisVector = ownerPos - backPos;
			basisVector.Normalize();
			for(int j = 0; j < m_nearTileList.Count; ++j) {
				var backTile = m_nearTileList[j];

				Vector3 pos = backTile.pos;
				pos.y = 0;
				Vector3 vector = ownerPos - pos;
				vector.Normalize();

                // A tile exactly in line on the basis side yields the same direction and is
                // skipped before the angle test.
                if(basisVector == vector) {
					continue;
				}
				double degree = Util.GetDegreeBetweenTwoVectors(basisVector, vector, false);
				if(degree > 200) {
					continue;
				}
				if(degree < 160) {
					continue;
				}
				if(false == backTile.CheckEnableMoveMapType()) {
					continue;
				}
				info._backTile = backTile;
				break;
			}
			// When the tile is missing or occupied, or the unit is gigantic, the unit keeps its
			// place and only hops up and down over its own spot.
			if(info._backTile == null || info._backTile.GetUseUnit() != null || info._owner.IsGigantic() == true) {
				info._targetPos = info._startPos;
				info._centerPos = info._startPos;
			}else {					
				info._targetPos = info._backTile.pos;
				info._centerPos = (info._startPos + info._targetPos)  * 0.5f;
				// Occupancy moves now, before the curve plays, so later units in the same
				// StartEffect see the landing tile as taken.
				info._owner.GetCurrTile().UseTile(null, false);
				info._owner.SetCurrTile(info._backTile);
				info._backTile.UseTile(info._owner, false);
			}
			info._centerPos.y = info._targetPos.y + m_height;

			// Emptied per unit so the next unit's near tiles are not mixed with these.
			m_nearTileList.Clear();

			m_targetList.Add(info);
	}
	
	override public void SetEnd() {
		m_endSkillAttributeEffect = true;
		m_targetList.Clear();
		m_currTime = 0.0f;
		m_nearTileList.Clear();
	}

}
