/*
 * Drives a skill-direction editing tool: it loads a named XML timeline of effect, sound, event and
 * left or right trail keys, shows each key as a marker on a lane slider, plays them back and
 * writes them back to XML. Every key pairs a DirectionInfo marker with a DirectionBasic subtype.
 * Parsing and the tool's add buttons both end in an Add*Direction method or AddTrail, which
 * appends to m_directionList and re-sorts it. Playback moves the effect slider's value from 0 to 1
 * over m_endTime seconds in Update and passes that value to each key that reports it has started.
 * Other panels reach the controller through the static Instance, so Awake must run before they
 * call in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SDToolControllerPanel : FFMonoBehaviour 
{
	/// <summary>
	/// Set by Awake; if more than one panel wakes, the last one wins.
	/// </summary>
	static SDToolControllerPanel instance;
	public static SDToolControllerPanel Instance { get { return instance; } }
	
	/// <summary>
	/// Length in seconds of a full slider sweep. Slider values run from 0 to 1, so a key at 0.5
	/// with m_endTime 2 fires at 1 second.
	/// </summary>
	public float m_endTime = 1.0f;
	/// <summary>
	/// Slider position in seconds, shown in the label; ResetController zeroes it.
	/// </summary>
	float m_currTime;
	/// <summary>
	/// Doubles as the playhead: its value is the time every key is compared against, and
	/// ProcessPlay advances it.
	/// </summary>
	public UISlider m_effectSlider;
	public UISlider m_eventSlider;
	public UISlider m_lTrailSlider;
	public UISlider m_rTrailSlider;
	public UISlider m_cameraSlider;
	public UISlider m_soundSlider;
	public UILabel m_sliderLabel;
	public UIInput m_endTimeInput;
	public CustomButton m_playButton;
	
	public bool m_play;

	/// <summary>
	/// Kept sorted by each direction's value through ListSort after every add and edit, so saving
	/// writes the entries in time order.
	/// </summary>
	public List<DirectionInfo> m_directionList = new List<DirectionInfo>();
	/// <summary>
	/// Scratch buffer for ListSort, empty outside that call.
	/// </summary>
	List<DirectionInfo> m_sortList = new List<DirectionInfo>(); 

	public SDToolEffectPanel m_effectSettingPanel;
	public SDToolSoundPanel m_soundSettingPanel;
	public SDToolEventPanel m_eventSettingPanel;

	public override void Awake()
	{
		base.Awake ();
		instance = this;
		
		UIEventListener el = UIEventListener.Get(m_effectSlider.thumb.gameObject);
		el.onPress += OnPressThumb;
	}

	public void Update()
	{
		// Runs each frame but does nothing while m_play is false.
		ProcessPlay();
	}

	/// <summary>
	/// The path lies under Resources and has no extension. If the asset is missing, this logs and
	/// returns before the reset, so the current keys stay as they are.
	/// </summary>
	public void ParserDirection(string fileName)
	{
		string filePath = "GameData/Skill/SkillDirection/" + fileName;
		TextAsset xmlDocu = Resources.Load(filePath) as TextAsset;
		if(xmlDocu == null)
		{
			Debug.Log(string.Format("{0}.xml file is null!!", filePath));
			return;
		}
		
		//Reset
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			// Each existing key is released and its marker destroyed before loading, as Reset
			// does, so a reload does not stack keys on top of the old ones.
			m_directionList[i]._basic.Release();
			Destroy(m_directionList[i].gameObject);
		}
		m_directionList.Clear();
		
		XmlDocument docu = new XmlDocument();
		// With no resolver, the parser does not fetch external resources such as DTDs.
		docu.XmlResolver = null;
		docu.LoadXml(xmlDocu.text);
		
		XmlNode rootNode = docu.SelectSingleNode("ROOT");
		
		// Children are handled in file order, but each add re-sorts the list, so file order does
		// not affect playback order.
		for(int i=0; i<rootNode.ChildNodes.Count; ++i)
		{
			XmlNode node = rootNode.ChildNodes[i];
			switch(node.Name)
			{
				case "Info": ParseInfo(node); break;
				case "Effect": ParseEffect(node); break;
				case "Sound": ParseSound(node); break;
				case "Event": ParseEvent(node); break;
				case "LTrail": ParseLTrail(node); break;
				case "RTrail": ParseRTrail(node); break;
				// Unknown element names are logged and skipped.
				default:
				{
					Debug.Log(string.Format("알수없는 Direction!{0}", node.Name));
				} break;
			}
		}
	}
	/// <summary>
	/// A missing EndTime leaves 0. The input field is updated to whatever value was read.
	/// </summary>
	void ParseInfo(XmlNode node)
	{
		float endTime = 0.0f;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "EndTime"	: endTime = float.Parse(attr.Value); break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		m_endTime = endTime;
		m_endTimeInput.value = string.Format("{0}", m_endTime);
	}

	void ParseEffect(XmlNode node)
	{
		float value = 0.0f;
		string effectName = string.Empty;
		string attackerEffect = string.Empty;
		string defenderEffect = string.Empty;
		EffectAttachIndex attach = EffectAttachIndex.None;
		Vector3 localPos = Vector3.zero;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "Value"	: value = float.Parse(attr.Value); break;
				// Enum.Parse throws if the text names no EffectAttachIndex member.
				case "AttachIndex" : attach = (EffectAttachIndex)System.Enum.Parse(typeof(EffectAttachIndex), attr.Value); break;
				case "EffectName" : effectName = attr.Value; break;
				case "AttackerEffect" : attackerEffect = attr.Value; break;
				case "DefenderEffect" : defenderEffect = attr.Value; break;
				case "PosX": localPos.x = float.Parse(attr.Value); break;
				case "PosY": localPos.y = float.Parse(attr.Value); break;
				case "PosZ": localPos.z = float.Parse(attr.Value); break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		// Names fall back in order: EffectName, then AttackerEffect, then DefenderEffect. A
		// fallback sets the attach point only if AttachIndex was absent. Example: AttackerEffect
		// alone gives that name attached to Attacker; with AttachIndex Weapon as well, it stays
		// Weapon.
		if(effectName == string.Empty)
		{
			if(attackerEffect != string.Empty)
			{
				effectName = attackerEffect;
				if(attach == EffectAttachIndex.None)
				{
					attach = EffectAttachIndex.Attacker;
				}
			}
			else if(defenderEffect != string.Empty)
			{
				effectName = defenderEffect;
				if(attach == EffectAttachIndex.None)
				{
					attach = EffectAttachIndex.Defender;
				}
			}
		}
		AddEffectDirection(attach, effectName, localPos, value);
	}

	void ParseSound(XmlNode node)
	{
		float value = 0.0f;
		string soundName = string.Empty;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "Value"	: value = float.Parse(attr.Value); break;
				case "SoundName": soundName = attr.Value; break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		AddSoundDirection(soundName, value);
	}

	void ParseEvent(XmlNode node)
	{
		float value = 0.0f;
		string attackerEvent = string.Empty;
		string defenderEvent = string.Empty;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "Value"	: value = float.Parse(attr.Value); break;
				case "AttackerEvent": attackerEvent = attr.Value; break;
				case "DefenderEvent": defenderEvent = attr.Value; break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		AddEventDirection(attackerEvent, defenderEvent, value);
	}

	/// <summary>
	/// Attributes missing from the node keep their identity defaults: zero position, unit scale and
	/// rotation parts (0,0,0,1). Rotation attributes are read raw as quaternion components.
	/// </summary>
	void ParseLTrail(XmlNode node)
	{
		float value = 0.0f;
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "Value"	: value = float.Parse(attr.Value); break;
				case "PosX"		: pos.x = float.Parse(attr.Value); break;
				case "PosY"		: pos.y = float.Parse(attr.Value); break;
				case "PosZ"		: pos.z = float.Parse(attr.Value); break;
				case "ScaleX"	: scale.x = float.Parse(attr.Value); break;
				case "ScaleY"	: scale.y = float.Parse(attr.Value); break;
				case "ScaleZ"	: scale.z = float.Parse(attr.Value); break;
				case "RotX"		: rot.x = float.Parse(attr.Value); break;
				case "RotY"		: rot.y = float.Parse(attr.Value); break;
				case "RotZ"		: rot.z = float.Parse(attr.Value); break;
				case "RotW"		: rot.w = float.Parse(attr.Value); break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		// A throwaway object carries the parsed pose into AddTrail, which takes a GameObject. The
		// object is destroyed right after the call.
		GameObject temp = new GameObject();
		temp.transform.localPosition = pos;
		temp.transform.localScale = scale;
		temp.transform.localRotation = rot;
		AddTrail(true, temp, value);
		GameObject.Destroy(temp);
	}

	/// <summary>
	/// Same as ParseLTrail, but builds a right-hand trail key.
	/// </summary>
	void ParseRTrail(XmlNode node)
	{
		float value = 0.0f;
		Vector3 pos = Vector3.zero;
		Vector3 scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		foreach(XmlAttribute attr in node.Attributes)
		{
			switch(attr.Name)
			{
				case "Value"	: value = float.Parse(attr.Value); break;
				case "PosX"		: pos.x = float.Parse(attr.Value); break;
				case "PosY"		: pos.y = float.Parse(attr.Value); break;
				case "PosZ"		: pos.z = float.Parse(attr.Value); break;
				case "ScaleX"	: scale.x = float.Parse(attr.Value); break;
				case "ScaleY"	: scale.y = float.Parse(attr.Value); break;
				case "ScaleZ"	: scale.z = float.Parse(attr.Value); break;
				case "RotX"		: rot.x = float.Parse(attr.Value); break;
				case "RotY"		: rot.y = float.Parse(attr.Value); break;
				case "RotZ"		: rot.z = float.Parse(attr.Value); break;
				case "RotW"		: rot.w = float.Parse(attr.Value); break;
				default:
				{
					Debug.Log(string.Format("알수 없는 attr{0}", attr.Name));
				} break;
			}
		}
		GameObject temp = new GameObject();
		temp.transform.localPosition = pos;
		temp.transform.localScale = scale;
		temp.transform.localRotation = rot;
		AddTrail(false, temp, value);
		GameObject.Destroy(temp);
	}

	/// <summary>
	/// The existing asset is loaded only to reuse its document, whose ROOT node is then cleared of
	/// children and attributes. If the asset cannot be found, nothing is saved.
	/// </summary>
	public void SaveDirection(string fileName)
	{
		string filePath = "GameData/Skill/SkillDirection/" + fileName;
		TextAsset xmlDocu = Resources.Load(filePath) as TextAsset;
		if(xmlDocu == null)
		{
			Debug.Log(string.Format("{0}.xml file is null!!", filePath));
			return;
		}
		
		XmlDocument docu = new XmlDocument();
		docu.XmlResolver = null;
		docu.LoadXml(xmlDocu.text);

		XmlNode rootNode = docu.SelectSingleNode("ROOT");
		rootNode.RemoveAll();
		
		XmlElement docuElement = null;
		XmlElement infoElement = docu.CreateElement( "Info" );
		// Info goes first, then the keys in list order, which ListSort keeps ascending by value.
		infoElement.SetAttribute("EndTime", string.Format("{0}", m_endTime) );
		rootNode.AppendChild( infoElement );
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			DirectionBasic basic = info._basic;
			// A key whose index matches none of these cases writes nothing.
			switch(basic.GetDirectionIndex())
			{
				case DirectionIndex.Effect:
				{
					EffectDirection d = (EffectDirection)basic;
					docuElement = docu.CreateElement( "Effect" );
					docuElement.SetAttribute("Value", string.Format("{0}", d.GetValue()));
					docuElement.SetAttribute("AttachIndex", string.Format("{0}", d.m_attachIndex));
					// Effects are always written with EffectName and AttachIndex, so legacy
					// AttackerEffect or DefenderEffect entries come back in that form.
					docuElement.SetAttribute("EffectName", d.m_effectName);
					docuElement.SetAttribute("PosX", string.Format("{0}", d.m_localPos.x));
					docuElement.SetAttribute("PosY", string.Format("{0}", d.m_localPos.y));
					docuElement.SetAttribute("PosZ", string.Format("{0}", d.m_localPos.z));
					rootNode.AppendChild( docuElement );
				}break;
				case DirectionIndex.Event:
				{
					EventDirection d = (EventDirection)basic;
					docuElement = docu.CreateElement( "Event" );
					docuElement.SetAttribute("Value", string.Format("{0}", d.GetValue()));
					docuElement.SetAttribute("AttackerEvent", d.m_attackerEventName);
					docuElement.SetAttribute("DefenderEvent", d.m_defenderEventName);
					rootNode.AppendChild( docuElement );
				}break;
				case DirectionIndex.LTrail:
				{
					TrailDirection d = (TrailDirection)basic;
					docuElement = docu.CreateElement( "LTrail" );
					docuElement.SetAttribute("Value", string.Format("{0}", d.GetValue()));
					// A trail's pose is read from its target object's local transform at save
					// time, so it records wherever that object is now.
					docuElement.SetAttribute("PosX", string.Format("{0}", d.m_targetObject.transform.localPosition.x));
					docuElement.SetAttribute("PosY", string.Format("{0}", d.m_targetObject.transform.localPosition.y));
					docuElement.SetAttribute("PosZ", string.Format("{0}", d.m_targetObject.transform.localPosition.z));
					docuElement.SetAttribute("ScaleX", string.Format("{0}", d.m_targetObject.transform.localScale.x));
					docuElement.SetAttribute("ScaleY", string.Format("{0}", d.m_targetObject.transform.localScale.y));
					docuElement.SetAttribute("ScaleZ", string.Format("{0}", d.m_targetObject.transform.localScale.z));
					docuElement.SetAttribute("RotX", string.Format("{0}", d.m_targetObject.transform.localRotation.x));
					docuElement.SetAttribute("RotY", string.Format("{0}", d.m_targetObject.transform.localRotation.y));
					docuElement.SetAttribute("RotZ", string.Format("{0}", d.m_targetObject.transform.localRotation.z));
					docuElement.SetAttribute("RotW", string.Format("{0}", d.m_targetObject.transform.localRotation.w));
					rootNode.AppendChild( docuElement );
				}break;
				case DirectionIndex.RTrail:
				{
					TrailDirection d = (TrailDirection)basic;
					docuElement = docu.CreateElement( "RTrail" );
					docuElement.SetAttribute("Value", string.Format("{0}", d.GetValue()));
					docuElement.SetAttribute("PosX", string.Format("{0}", d.m_targetObject.transform.localPosition.x));
					docuElement.SetAttribute("PosY", string.Format("{0}", d.m_targetObject.transform.localPosition.y));
					docuElement.SetAttribute("PosZ", string.Format("{0}", d.m_targetObject.transform.localPosition.z));
					docuElement.SetAttribute("ScaleX", string.Format("{0}", d.m_targetObject.transform.localScale.x));
					docuElement.SetAttribute("ScaleY", string.Format("{0}", d.m_targetObject.transform.localScale.y));
					docuElement.SetAttribute("ScaleZ", string.Format("{0}", d.m_targetObject.transform.localScale.z));
					docuElement.SetAttribute("RotX", string.Format("{0}", d.m_targetObject.transform.localRotation.x));
					docuElement.SetAttribute("RotY", string.Format("{0}", d.m_targetObject.transform.localRotation.y));
					docuElement.SetAttribute("RotZ", string.Format("{0}", d.m_targetObject.transform.localRotation.z));
					docuElement.SetAttribute("RotW", string.Format("{0}", d.m_targetObject.transform.localRotation.w));
					rootNode.AppendChild( docuElement );
				}break;
				case DirectionIndex.Sound:
				{
					SoundDirection d = (SoundDirection)basic;
					docuElement = docu.CreateElement( "Sound" );
					docuElement.SetAttribute("Value", string.Format("{0}", d.GetValue()));
					docuElement.SetAttribute("SoundName", d.m_soundName);
					rootNode.AppendChild( docuElement );
				}break;
			}
		}
		
		// Written to a file path relative to the working directory that mirrors the Resources path
		// loaded above.
		docu.Save("Assets/Resources/" + filePath + ".xml");
	}

	/// <summary>
	/// Example: a slider value of 0.25 with m_endTime 2 gives 0.5, shown as 0.50.
	/// </summary>
	public void SliderChange()
	{
		m_currTime = (m_effectSlider.value * m_endTime);
		m_sliderLabel.text = string.Format("{0:f2}", m_currTime);
	}

	/// <summary>
	/// float.Parse throws on text that is not a number, which leaves m_endTime unchanged.
	/// </summary>
	public void SetEndTime()
	{
		m_endTime = float.Parse(m_endTimeInput.value);
	}
	
	/// <summary>
	/// Toggles playback. It needs both combatants and at least one key; otherwise it only logs.
	/// ResetController runs first, so each start rewinds the slider to 0 and ends any running keys.
	/// Starting then calls DirectionStart on every key in time order, and stopping resets again.
	/// </summary>
	public void PlayButton()
	{
		if(SDToolScene.Instance.m_attacker == null || SDToolScene.Instance.m_defender == null)
		{
			Debug.Log("Attacker와 Defender를 설정 하세요.");
			return;
		}

		if(m_directionList.Count == 0)
		{
			Debug.Log("Event가 하나도 없습니다.");
			return;
		}
		
		ResetController();
		
		m_play = !m_play;
		
		if(m_play == true)
		{
			m_playButton.m_text.SetText("Stop");
						
			for(int i = 0; i < m_directionList.Count; ++i)
			{
				DirectionInfo info = m_directionList[i];
				info._basic.DirectionStart();
			}
		}
		else
		{
			m_playButton.m_text.SetText("Play");
			ResetController();
		}
	}
	
	/// <summary>
	/// Per-frame order: once the slider reaches 1 and every key reports IsEnd, playback is reset
	/// and toggled off through PlayButton. Otherwise each started key is processed at the current
	/// value, and then the slider advances by deltaTime / m_endTime. Example: m_endTime 2 and a
	/// 0.016 s frame add 0.008, so a full sweep takes about 125 frames, or 2 seconds.
	/// </summary>
	void ProcessPlay()
	{
		if(m_play == false)
			return;
		
		float currValue = m_effectSlider.value;
		
		if(currValue >= 1.0f)
		{
			bool end = true;
			
			for(int i = 0; i < m_directionList.Count; ++i)
			{
				DirectionInfo info = m_directionList[i];
				if(info._basic.IsEnd() == false)
				{
					end = false;
					break;
				}
			}
			
			if(end == true)
			{
				ResetController();
				PlayButton();
				return;
			}
		}
		
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			if(info._basic.IsStart(currValue) == true)
			{
				info._basic.ProcessPlay(currValue);
			}
		}
		
		currValue += (Time.deltaTime * (1.0f / m_endTime));
		m_effectSlider.value = currValue;
	}
	
	void AddEffect()
	{
		m_effectSettingPanel.ShowPanel(true);
	}

	void EndEffect()
	{
		m_effectSettingPanel.ShowPanel(false);
	}

	/// <summary>
	/// Each add passes the playhead first and its lane slider second; for effects, both are the
	/// playhead. The value is the key's normalized time.
	/// </summary>
	public void AddEffectDirection(EffectAttachIndex index, string effectName, Vector3 localPos, float value)
	{
		GameObject obj = ResourceManager.Instance.ClonePrefab("EventSlider");
		DirectionInfo info = obj.GetComponent<DirectionInfo>();
		info.Init(m_effectSlider, m_effectSlider, value);
		
		EffectDirection basic = new EffectDirection();
		basic.Init(DirectionIndex.Effect, value);
		basic.SetEffectDirection(index, effectName, localPos);
		
		info._basic = basic;
		
		// Appending and then sorting keeps the list ordered by value.
		m_directionList.Add(info);
		
		ListSort();
	}
	
	void AddEvent()
	{
		m_eventSettingPanel.ShowPanel(true);
	}

	void EndEvent()
	{
		m_eventSettingPanel.ShowPanel(false);
	}

	public void AddEventDirection(string attackerEvent, string defenderEvent, float value)
	{
		GameObject obj = ResourceManager.Instance.ClonePrefab("EventSlider");
		DirectionInfo info = obj.GetComponent<DirectionInfo>();
		info.Init(m_effectSlider, m_eventSlider, value);
		
		EventDirection basic = new EventDirection();
		basic.Init(DirectionIndex.Event, value);
		basic.SetEventDirection(attackerEvent, defenderEvent);
		
		info._basic = basic;
		
		m_directionList.Add(info);

		ListSort();
	}

	void AddCamera()
	{
	}
	
	/// <summary>
	/// Trail keys added from the tool use the attacker's live hand object and the playhead's
	/// current value, so an attacker must be set.
	/// </summary>
	void AddLTrail()
	{
		AddTrail(true, SDToolScene.Instance.m_attacker.m_lHand, Instance.m_effectSlider.value);
	}

	void AddRTrail()
	{
		AddTrail(false, SDToolScene.Instance.m_attacker.m_rHand, Instance.m_effectSlider.value);
	}
	
	/// <summary>
	/// lHand picks the left or right lane slider and the matching DirectionIndex. The rest follows
	/// the other add methods.
	/// </summary>
	void AddTrail(bool lHand, GameObject targetObject, float value)
	{
		UISlider slider = null;
		DirectionIndex index = DirectionIndex.None;
		if(lHand == true)
		{
			slider = m_lTrailSlider;
			index = DirectionIndex.LTrail;
		}
		else
		{
			slider = m_rTrailSlider;
			index = DirectionIndex.RTrail;
		}
		
		GameObject obj = ResourceManager.Instance.ClonePrefab("EventSlider");
		DirectionInfo info = obj.GetComponent<DirectionInfo>();
		info.Init(m_effectSlider, slider, value);
		
		TrailDirection basic = new TrailDirection();
		basic.Init(index, value);
		basic.SetTrailDirection(lHand, targetObject);

		info._basic = basic;
		
		m_directionList.Add(info);
		
		ListSort();
	}

	void AddSound()
	{
		m_soundSettingPanel.ShowPanel(true);
	}

	void EndSound()
	{
		m_soundSettingPanel.ShowPanel(false);
	}

	public void AddSoundDirection(string soundName, float value)
	{
		GameObject obj = ResourceManager.Instance.ClonePrefab("EventSlider");
		DirectionInfo info = obj.GetComponent<DirectionInfo>();
		info.Init(m_effectSlider, m_soundSlider, value);
		
		SoundDirection basic = new SoundDirection();
		basic.Init(DirectionIndex.Sound, value);
		basic.SetSoundDirection(soundName);
		
		info._basic = basic;
		
		m_directionList.Add(info);

		ListSort();
	}
	
	/// <summary>
	/// Drops every key: each direction is released, its marker destroyed, and the list emptied.
	/// </summary>
	public void Reset()
	{
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			info._basic.Release();
			
			Destroy(info.gameObject);
		}
		
		m_directionList.Clear();
	}
	
	/// <summary>
	/// Ends every key, returns the hands to their rest pose, snaps attacker and defender to their
	/// current tile positions, and rewinds the playhead and time to 0. Both combatants must be set,
	/// which PlayButton checks before calling this.
	/// </summary>
	void ResetController()
	{
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			info._basic.DirectionEnd();
		}

		ResetTrail();
		
		SDToolScene.Instance.m_attacker.pos = SDToolScene.Instance.m_attacker.GetCurrTile().pos;
		SDToolScene.Instance.m_defender.pos = SDToolScene.Instance.m_defender.GetCurrTile().pos;
		
		m_effectSlider.value = 0.0f;
		m_currTime = 0.0f;
	}

	/// <summary>
	/// Hands return to unit scale, no rotation and zero local offset.
	/// </summary>
	void ResetTrail()
	{
		SDToolScene.Instance.m_attacker.m_lHand.transform.localScale = Vector3.one;
		SDToolScene.Instance.m_attacker.m_lHand.transform.localRotation = Quaternion.identity;
		SDToolScene.Instance.m_attacker.m_lHand.transform.localPosition = Vector3.zero;

		SDToolScene.Instance.m_attacker.m_rHand.transform.localScale = Vector3.one;
		SDToolScene.Instance.m_attacker.m_rHand.transform.localRotation = Quaternion.identity;
		SDToolScene.Instance.m_attacker.m_rHand.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Removes only the first key whose marker is the given object; an unknown object is ignored.
	/// Removing an entry keeps the rest in order, so no sort is needed.
	/// </summary>
	public void DeleteEvent(GameObject gameObject)
	{
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			if(info.gameObject == gameObject)
			{
				// The direction is released first, as Reset does, then its marker destroyed.
				info._basic.Release();
				GameObject.Destroy(info.gameObject);
				m_directionList.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// EditDirection may change the key's value. The marker is then re-initialised on its own
	/// parent slider with the new value, and the list is re-sorted.
	/// </summary>
	public void EditEvent(GameObject gameObject)
	{
		for(int i = 0; i < m_directionList.Count; ++i)
		{
			DirectionInfo info = m_directionList[i];
			if(info.gameObject == gameObject)
			{
				info._basic.EditDirection();
				// A trail key takes the slider's time: its marker moves there, the list is sorted.
				info.Init(m_effectSlider, info.transform.parent.GetComponent<UISlider>(), info._basic.GetValue());
				ListSort();
				break;
			}
		}
	}
	
	public void OnPressThumb(GameObject thumb, bool pressed)
	{
		if(pressed == true)
		{
			
		}
	}

	/// <summary>
	/// Selection sort by GetValue: each pass moves the smallest remaining key to m_sortList, and
	/// then all keys are copied back. The strict &gt; keeps the first of equal values, so ties keep
	/// their earlier order. Example: values 0.5, 0.2, 0.5 come out as 0.2, then the first 0.5, then
	/// the second.
	/// </summary>
	public void ListSort()
	{
		m_sortList.Clear();
		for(; ;)
		{
			if(m_directionList.Count == 0)
				break;

			DirectionInfo minInfo = null;
			for(int i = 0; i < m_directionList.Count; ++i)
			{
				if(minInfo == null)
				{
					minInfo = m_directionList[i];
					continue;
				}
				
				DirectionInfo info = m_directionList[i];
				
				if(minInfo._basic.GetValue() > info._basic.GetValue())
				{
					minInfo = info;
				}
			}
			
			//순서대로 해야함
			m_sortList.Add(minInfo);
			// Remove takes out the very instance found, so the loop ends once the list is empty.
			m_directionList.Remove(minInfo);
		}
		
		for(int i = 0; i < m_sortList.Count; ++i)
		{
			m_directionList.Add(m_sortList[i]);
		}
		m_sortList.Clear();
	}
}
