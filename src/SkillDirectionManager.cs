/*
 * Plays a skill's scripted presentation from XML files loaded at startup. SetDirection parses the
 * named file's ROOT children into timed cues (effects, sounds, events, left and right trails) plus
 * an Info length, and starts each cue. Update then advances a progress value from 0 to 1 over that
 * length and plays each cue whose start it has reached. After 1, it waits until all cues report
 * ended before ending and releasing them. IsEnd tells callers when the whole direction is over,
 * and automated or skipped battles jump progress straight to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillDirectionManager : FFMonoBehaviour {
	/// <summary>
	/// Set in Awake, so Instance is null until this component has awakened.
	/// </summary>
	static SkillDirectionManager instance;
	public static SkillDirectionManager Instance { get { return instance; } }

	/// <summary>
	/// Keyed by asset name, so two assets with the same name under the folder make Add throw.
	/// </summary>
	Dictionary<string, TextAsset> m_skillDirectionInfoList = new Dictionary<string, TextAsset>();
	/// <summary>
	/// Cues of the direction being played; emptied only when a direction finishes in Update.
	/// </summary>
	public List<DirectionBasic> m_directionList = new List<DirectionBasic>();
	/// <summary>
	/// Length in seconds from the Info node, used as the divisor for progress.
	/// </summary>
	float m_endTime = 0;
	float m_currTime = 0;
	/// <summary>
	/// True while no direction plays; SetDirection clears it and Update sets it once every cue has
	/// ended.
	/// </summary>
	bool m_directionEnd = true;

	public override void Awake() {
		base.Awake();
		instance = this;

		// Loads every asset under this Resources folder; the foreach casts each to TextAsset, so
		// another asset type there would throw.
		var objList = Resources.LoadAll("GameData/Skill/SkillDirection");
		foreach(TextAsset obj in objList) {
			m_skillDirectionInfoList.Add(obj.name, obj);
		}
	}

	// Update is called once per frame
	public void Update () {
		// A direction with no cue (an Info-only file, or only effects dropped on a skipped enemy
		// turn) still runs to its end check and ends.
		if(m_directionEnd == true) {
			return;
		}
		// Until progress reaches 1, cues only play. From then on each frame checks whether all
		// cues have ended, and while any has not, cues keep being processed with progress past 1.
		if(m_currTime >= 1.0f) {
			bool isEnd = true;
			for(int i = 0; i < m_directionList.Count; ++i) {
				if(m_directionList[i].IsEnd() == false) {
					isEnd = false;
					break;
				}
			}

            // Finishing calls DirectionEnd on every cue and releases its objects, empties the list
            // and resets time, so the next SetDirection starts from an empty list at zero.
            if(isEnd == true) {
				m_directionEnd = true;
				for(int i = 0; i < m_directionList.Count; ++i) {
					m_directionList[i].DirectionEnd();
					m_directionList[i].Release();
				}
				m_directionList.Clear();

				m_currTime = 0;
				return;
			}
		}

		for(int i = 0; i < m_directionList.Count; ++i) {
			// Each cue decides by IsStart whether the current progress has reached it.
			if(m_directionList[i].IsStart(m_currTime) == true) {
				m_directionList[i].ProcessPlay(m_currTime);
			}
		}

		// Progress is normalized: with EndTime 2, each second adds 0.5, so 1 is reached after two
		// seconds.
		m_currTime += Time.deltaTime * (1.0f / m_endTime);
	}

	public bool IsEnd() { return m_directionEnd; }
    /// <summary>
    /// Unknown names are logged and leave the state untouched. Cues are appended to m_directionList
    /// without clearing it, and m_endTime keeps its earlier value unless the file has an Info node.
    /// </summary>
    public void SetDirection(string directionName) {
		if(!m_skillDirectionInfoList.ContainsKey(directionName)) {
			Debug.Log(string.Format("{0} File not Found!", directionName));
			return;
		}
		m_directionEnd = false;

		var skillInfo = m_skillDirectionInfoList[directionName];
		XmlDocument xml = new XmlDocument();		
		xml.LoadXml(skillInfo.text);
		XmlNode node = xml.SelectSingleNode("ROOT");
		for(int i = 0; i < node.ChildNodes.Count; ++i) {
			XmlNode cnode = node.ChildNodes[i];
			switch(cnode.Name) {
			case "Info"			: ParseInfo(cnode); break;
			case "Effect"		: ParseEffect(cnode); break;
			case "Sound"		: ParseSound(cnode); break;			
			case "Event"		: ParseEvent(cnode); break;			
			case "LTrail"		: ParseLTrail(cnode); break;
			case "RTrail"		: ParseRTrail(cnode); break;
			default				: Debug.Log(string.Format("알수없는 Direction!{0}", cnode.Name)); break;
			}
		}

		// Cues are started only after the whole file is parsed, in file order.
		for(int i = 0; i < m_directionList.Count; ++i) {
			m_directionList[i].DirectionStart();
		}

		// Setting progress to 1 skips the timed play: on the next Update the end check runs at
		// once, and cues are still processed until they all report ended.
		if(AutoTestManager.Instance) {
			m_currTime = 1.0f;
		}else if(true == UserInfo.Instance.optionData.skipEnemyBattle || UserInfo.Instance.stageData.autoBattleSystem) {
			if(BattleScene.Instance && BattleScene.Instance.turnUnit) {
				if(BattleScene.Instance.turnUnit.GetTeamIndex() != TeamIndex.PLAYER) {
					m_currTime = 1.0f;
				}
			}
		}
    }

	void ParseInfo(XmlNode node) {
		float endTime = 0.0f;
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			// A missing EndTime leaves 0.
			case "EndTime"		: endTime = float.Parse(attr.Value); break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}
		m_endTime = endTime;
	}

	void ParseEffect(XmlNode node) {
		// Effect cues are dropped entirely on a non-player turn when enemy battles are skipped;
		// auto battle alone does not drop them.
		if(UserInfo.Instance.optionData.skipEnemyBattle) {
			if(BattleScene.Instance && BattleScene.Instance.turnUnit) {
				if(BattleScene.Instance.turnUnit.GetTeamIndex() != TeamIndex.PLAYER) {
					return;
				}
			}
		}

		float value = 0.0f;
		string effectName = string.Empty;
		string attackerEffectName = string.Empty;
		string defenderEffectName = string.Empty;
		EffectAttachIndex attachIndex = EffectAttachIndex.None;
		Vector3 pos = Vector3.zero;
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Value"				: value = float.Parse(attr.Value); break;
			case "AttachIndex"			: attachIndex = (EffectAttachIndex)System.Enum.Parse(typeof(EffectAttachIndex), attr.Value); break;
			case "EffectName"			: effectName = attr.Value; break;
			case "AttackerEffect"		: attackerEffectName = attr.Value; break;
			case "DefenderEffect"		: defenderEffectName = attr.Value; break;
			case "PosX"					: pos.x = float.Parse(attr.Value); break;
			case "PosY"					: pos.y = float.Parse(attr.Value); break;
			case "PosZ"					: pos.z = float.Parse(attr.Value); break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}
		// Without EffectName, AttackerEffect is used first and DefenderEffect second, and an unset
		// AttachIndex follows whichever was taken.
		if(effectName == string.Empty) {
			if(attackerEffectName != string.Empty) {
				effectName = attackerEffectName;
				if(attachIndex == EffectAttachIndex.None) {
					attachIndex = EffectAttachIndex.Attacker;
				}
			}else if(defenderEffectName != string.Empty) {
				effectName = defenderEffectName;
				if(attachIndex == EffectAttachIndex.None) {
					attachIndex = EffectAttachIndex.Defender;
				}
			}
		}

		EffectDirection effect = new EffectDirection();
		effect.Init(DirectionIndex.Effect, value);
		effect.SetEffectDirection(attachIndex, effectName, pos);

		m_directionList.Add(effect);
	}

	void ParseSound(XmlNode node) {
		float value = 0.0f;
		string soundName = string.Empty;
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Value"			: value = float.Parse(attr.Value); break;
			case "SoundName"		: soundName = attr.Value; break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}

		SoundDirection sound = new SoundDirection();
		sound.Init(DirectionIndex.Sound, value);
		sound.SetSoundDirection(soundName);
		m_directionList.Add(sound);		
	}

	void ParseEvent(XmlNode node) {
		float value = 0.0f;
		string attackerEvent = string.Empty;
		string defenderEvent = string.Empty;
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Value"				: value = float.Parse(attr.Value); break;
			case "AttackerEvent"		: attackerEvent = attr.Value; break;
			case "DefenderEvent"		: defenderEvent = attr.Value; break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}

		EventDirection eventDirection = new EventDirection();
		eventDirection.Init(DirectionIndex.Event, value);
		eventDirection.SetEventDirection(attackerEvent, defenderEvent);		
		m_directionList.Add(eventDirection);		
	}

	void ParseLTrail(XmlNode node) {
		float value = 0.0f;
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;

		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Value"		: value = float.Parse(attr.Value); break;
			case "PosX"			: pos.x = float.Parse(attr.Value); break;
			case "PosY"			: pos.y = float.Parse(attr.Value); break;
			case "PosZ"			: pos.z = float.Parse(attr.Value); break;
			case "ScaleX"		: scale.x = float.Parse(attr.Value); break;
			case "ScaleY"		: scale.y = float.Parse(attr.Value); break;
			case "ScaleZ"		: scale.z = float.Parse(attr.Value); break;
			case "RotX"			: rot.x = float.Parse(attr.Value); break;
			case "RotY"			: rot.y = float.Parse(attr.Value); break;
			case "RotZ"			: rot.z = float.Parse(attr.Value); break;
			// The four values are stored as raw quaternion components, not angles, and are not
			// normalized here.
			case "RotW"			: rot.w = float.Parse(attr.Value); break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}

		// The temporary object only carries position, scale and rotation into SetTrailDirection;
		// Object.Destroy removes it at the end of the frame.
		GameObject tempObj = new GameObject();
		tempObj.transform.localPosition = pos;
		tempObj.transform.localScale = scale;
		tempObj.transform.localRotation = rot;

		TrailDirection trail = new TrailDirection();
		trail.Init(DirectionIndex.LTrail, value);
		// True marks the left trail; ParseRTrail passes false.
		trail.SetTrailDirection(true, tempObj);
		m_directionList.Add(trail);		

		Object.Destroy(tempObj);
	}

	void ParseRTrail(XmlNode node) {
		float value = 0.0f;
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		foreach(XmlAttribute attr in node.Attributes) {
			switch(attr.Name) {
			case "Value"		: value = float.Parse(attr.Value); break;

			case "PosX"			: pos.x = float.Parse(attr.Value); break;
			case "PosY"			: pos.y = float.Parse(attr.Value); break;
			case "PosZ"			: pos.z = float.Parse(attr.Value); break;
			case "ScaleX"		: scale.x = float.Parse(attr.Value); break;
			case "ScaleY"		: scale.y = float.Parse(attr.Value); break;
			case "ScaleZ"		: scale.z = float.Parse(attr.Value); break;
			case "RotX"			: rot.x = float.Parse(attr.Value); break;
			case "RotY"			: rot.y = float.Parse(attr.Value); break;
			case "RotZ"			: rot.z = float.Parse(attr.Value); break;
			case "RotW"			: rot.w = float.Parse(attr.Value); break;
			default:
				Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				break;
			}
		}

		GameObject tempObj = new GameObject();
		tempObj.transform.localPosition = pos;
		tempObj.transform.localScale = scale;
		tempObj.transform.localRotation = rot;

		TrailDirection trail = new TrailDirection();
		trail.Init(DirectionIndex.RTrail, value);
		// Same as ParseLTrail except for DirectionIndex.RTrail and false.
		trail.SetTrailDirection(false, tempObj);
		m_directionList.Add(trail);		

		Object.Destroy(tempObj);
	}
}
