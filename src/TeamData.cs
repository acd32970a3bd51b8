/*
 * Keeps a player's team of units: one save record per unit, the runes each unit has equipped,
 * lists of unit indices, a few conversion flags and a temporary practice unit. Everything is
 * stored through Util's binary save and load calls under string keys such as
 * "UnitSaveData_{index}". FirstSettingAfterPlay fills the in-memory dictionary m_unitList from the
 * stored lists, bringing each record in line with its unit script first, and later readers such as
 * GetPlayerUnitSaveData and the three Check...System passes use that dictionary. Most mutators
 * instead load a record from storage, change it and save it, and SaveUnitData then puts the saved
 * object into the dictionary. GoogleSaveData and GoogleLoadData turn the whole team into and out
 * of a "Team" XML element.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TeamData  
{
	/// <summary>
	/// Keyed by unit index and holds both player units and mates; filled by FirstSettingAfterPlay,
	/// GoogleLoadData and AddTeamMate, and kept current by SaveUnitData only for keys already
	/// present.
	/// </summary>
	public Dictionary<int, UnitSaveData> m_unitList = new Dictionary<int, UnitSaveData> ();
	/// <summary>
	/// Practice unit built by AddPracticeTeamMate; it is never written to storage, so
	/// GetTeamMateByUnitIndex, EnhanceChange and EnhanceDelete check it before the stored records.
	/// </summary>
	public UnitSaveData m_nabyData;
	/// <summary>
	/// Indices of player units; set by FirstSettingAfterPlay, reset to empty by GoogleLoadData and
	/// appended by AddTeamMate for "Player" nodes, which needs it non-null.
	/// </summary>
	public List<int> m_playerList;

	public TeamData()
	{
		
	}

//------------------------------------------------------------------------------
	public void FirstSettingAfterPlay()
	{	
		// Clearing first lets the method run again without Add failing on keys from an earlier
		// run.
		m_unitList.Clear();

		// LoadUnitList returns a freshly stored empty list when none exists, so a new save yields
		// no mates here.
		List<int> unitList = LoadUnitList();

		for(int i = 0; i < unitList.Count; ++i)
		{

			// This upgrades a stored max grade of 4 to 5 for units whose script max is 3. It runs
			// before the skill check loads the copy that is kept.
			CheckTeamData(unitList[i]);
			// CheckChangeSkillData reloads the record from storage and returns null when none is
			// stored; such indices are skipped instead of added.
			UnitSaveData tempSaveData = CheckChangeSkillData(unitList[i]);
			if(tempSaveData == null)
				continue;
			// Dictionary.Add throws on a duplicate key, so an index stored twice, or in both
			// lists, stops the method here.
			m_unitList.Add(unitList[i], tempSaveData);
		}

		// On a fresh save this call creates and stores the five default player units and the
		// selected player index.
		m_playerList = LoadPlayerUnitList();

		for(int i = 0; i < m_playerList.Count; ++i)
		{			
			UnitSaveData tempSaveData = CheckChangeSkillData(m_playerList[i]);
			if(tempSaveData == null)
				continue;
			m_unitList.Add(m_playerList[i], tempSaveData);
		}


		// Once quest "Tutorial3" is complete, the selected player unit's type is recorded as
		// enabled if it is not yet; this needs the selected index to be a key of m_unitList, which
		// the loop above gives when that index is in the player list and has a record.
		if(UserInfo.Instance.questData.IsCompleteQuest(Util.ChangeFromQuestNameToQuestIndex("Tutorial3")))
		{
			UnitSaveData tmepData = GetPlayerUnitSaveData();
			UnitScript playerScript = ScriptManager.Instance.GetUnitScript(tmepData.unitIndex);
			if(!UserInfo.Instance.playerData.LoadEnablePlayerType(playerScript._unitType))
			{				
				UserInfo.Instance.playerData.SaveEnablePlayerType(playerScript._unitType);
			}
		}
	}
	
//------------------------------------------------	
	public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
	{
		// Layout: a "Team" element with four attributes, one "Meet" child per met unit, then one
		// "Player" or "Mate" child per unit in m_unitList carrying "Rune" and "Skill" children;
		// GoogleLoadData reads the same names back.
		XmlElement teamElement = doc.CreateElement("Team");

		// The selected player index and the three conversion flags go on the Team element itself;
		// the flags are written as "True" or "False", which bool.Parse accepts on load.
		teamElement.SetAttribute("SelectPlayer", LoadPlayerUnitIndex().ToString());
		teamElement.SetAttribute("TransEnhanceRune", LoadCompleteTransEnhance().ToString());
		teamElement.SetAttribute("TransTSEnhanceRune1", LoadCompleteTransTurnSpeedEnhance().ToString());
		teamElement.SetAttribute("TransTSEnhanceRune2", LoadCompleteTransTurnSpeedEnhance2().ToString());

		List<int> unitList = LoadMeetUnitList();
		for(int i = 0; i < unitList.Count; ++i)
		{
			XmlElement meetElement = doc.CreateElement("Meet");
			meetElement.SetAttribute("Index", unitList[i].ToString());
			teamElement.AppendChild(meetElement);
		}

		// Iterates the in-memory dictionary, so a unit that is stored but not in m_unitList is not
		// written.
		foreach(KeyValuePair<int, UnitSaveData> pair in m_unitList)
		{
			UnitSaveData unitData = pair.Value;
			XmlElement teamMateElement = null;
			// IsPlayerUnit reads the stored player list on each call, so the element name follows
			// storage rather than m_playerList.
			if(IsPlayerUnit(unitData.unitIndex))
			{
				teamMateElement = doc.CreateElement("Player");
			}
			else
			{
				teamMateElement = doc.CreateElement("Mate");
			}			

			teamMateElement.SetAttribute("UnitIndex", unitData._unitIndex.ToString());
			teamMateElement.SetAttribute("Exp", unitData._exp.ToString());
			teamMateElement.SetAttribute("Level", unitData._level.ToString());
			teamMateElement.SetAttribute("Grade", unitData._grade.ToString());
			teamMateElement.SetAttribute("MaxGrade", unitData._maxGrade.ToString());
			teamMateElement.SetAttribute("CurrStamina", unitData._currStamina.ToString());
			teamMateElement.SetAttribute("MaxStamina", unitData._maxStamina.ToString());
			// Time values are written as totalSeconds and read back into the same field on load.
			teamMateElement.SetAttribute("LastStaminaTime", unitData._lastStaminaTime.totalSeconds.ToString());
			teamMateElement.SetAttribute("CurrHp", unitData._currHp.ToString());
			teamMateElement.SetAttribute("MaxHp", unitData._maxHp.ToString());
			teamMateElement.SetAttribute("SelectSkillnum", unitData._selectSkillnum.ToString());
			teamMateElement.SetAttribute("NumBattle", unitData._numBattle.ToString());
			teamMateElement.SetAttribute("NumVictory", unitData._numVictory.ToString());
			teamMateElement.SetAttribute("NumLose", unitData._numLose.ToString());
			teamMateElement.SetAttribute("ConnectionPoint", unitData._connectionPoint.ToString());
			teamMateElement.SetAttribute("NumCompleteArbeit", unitData._numCompleteArbeit.ToString());
			teamMateElement.SetAttribute("NumEnhance", unitData._numEnhance.ToString());
			teamMateElement.SetAttribute("RemainJoinTime", unitData._remainJoinTime.totalSeconds.ToString());
			teamMateElement.SetAttribute("NumGiveupArbeit", unitData._numGiveupArbeit.ToString());
			teamMateElement.SetAttribute("NumLearnSkill", unitData._numLearnSkill.ToString());
			teamMateElement.SetAttribute("NumStrengthenSkill", unitData._numStrengthenSkill.ToString());


			// LoadEquipData creates and stores an empty EquipData for a unit that has none, so
			// saving can write equip files as a side effect.
			EquipData equipData = LoadEquipData(unitData._unitIndex);
			// Only filled rune slots are written; the "Index" attribute keeps the slot number so
			// the load puts each rune back in the same slot.
			for(int i = 0; i < equipData._equipData.Length; ++i)
			{
				EnhanceRuneSaveData runeData = equipData._equipData[i];
				if(runeData == null)
					continue;
				
				XmlElement equipElement = doc.CreateElement("Rune");
				equipElement.SetAttribute("Index", i.ToString());
				equipElement.SetAttribute("ItemIndex", runeData._itemIndex.ToString());
				equipElement.SetAttribute("ItemGrade", runeData._itemGrade.ToString());

				// "Array" records the position in _mainStatus or _supportStatus; null entries are
				// skipped and stay null after load.
				for(int j = 0; j < runeData._mainStatus.Length; ++j)
				{
					EnhanceRuneStatusData statusData = runeData._mainStatus[j];
					if(statusData == null)
						continue;
					
					XmlElement mainElement = doc.CreateElement("Main");
					mainElement.SetAttribute("Array", j.ToString());
					mainElement.SetAttribute("Status", statusData._status.ToString());
					mainElement.SetAttribute("Level", statusData._level.ToString());
					equipElement.AppendChild(mainElement);
				}
				for(int j = 0; j < runeData._supportStatus.Length; ++j)
				{
					EnhanceRuneStatusData statusData = runeData._supportStatus[j];
					if(statusData == null)
						continue;
					
					XmlElement supportElement = doc.CreateElement("Support");
					supportElement.SetAttribute("Array", j.ToString());
					supportElement.SetAttribute("Status", statusData._status.ToString());
					supportElement.SetAttribute("Level", statusData._level.ToString());
					equipElement.AppendChild(supportElement);
				}
				
				teamMateElement.AppendChild(equipElement);
			}

			
			// Slots run from Start up to but not including SlotNum; empty slots are left out, and
			// each skill carries its own SlotIndex so the load can place it.
			for(SkillSlotIndex slot = SkillSlotIndex.Start; (int)slot < (int)SkillSlotIndex.SlotNum; ++slot)
			{
				SkillSaveData skillData = unitData._skillListInfo[(int)slot];
				if(skillData == null)
					continue;

				XmlElement skillElement = doc.CreateElement("Skill");
				skillElement.SetAttribute("Index", skillData._skillIndex.ToString());
				skillElement.SetAttribute("Level", skillData._level.ToString());
				skillElement.SetAttribute("SlotIndex", skillData._slotIndex.ToString());
				teamMateElement.AppendChild(skillElement);
			}
			
			teamElement.AppendChild(teamMateElement);
		}

		rootNode.AppendChild(teamElement);
	}

//------------------------------------------------
	public void GoogleLoadData(XmlNode rootNode)
	{
		// 기존 데이터를 모두 지워버린다
		List<int> unitIndexList = LoadUnitList();
		// Both the mate list and the player list are gathered before the list files themselves are
		// deleted, because the per-unit file names come from them.
		unitIndexList.AddRange(LoadPlayerUnitList());
		for(int i = 0; i < unitIndexList.Count; ++i)
		{
			Util.DeleteBinaryFormat( string.Format("UnitSaveData_{0}", unitIndexList[i]));
			Util.DeleteBinaryFormat( string.Format("EquipSaveData_{0}", unitIndexList[i]));
		}
		// Only the meet list and the two index lists are deleted; the selected player index and
		// the three flag files stay as they were unless the XML sets them.
		Util.DeleteBinaryFormat( "MeetUnitList");
		Util.DeleteBinaryFormat( "UnitList");
		Util.DeleteBinaryFormat( "PlayerUnitList");
		
		// m_playerList must be a fresh empty list before the child loop, since AddTeamMate appends
		// every "Player" node to it.
		m_playerList = new List<int>();
		m_unitList.Clear();
		
		// 새로 데이터를 읽어온다
		XmlNode teamNode = rootNode.SelectSingleNode("Team");
		// With no "Team" element the method ends with the unit data deleted and nothing loaded;
		// later calls to LoadUnitList and LoadPlayerUnitList then recreate an empty list and the
		// default player units.
		if(teamNode == null)
			return;
		
		foreach(XmlAttribute attr in teamNode.Attributes)
		{
			switch(attr.Name)
			{
			case "SelectPlayer":
				SavePlayerUnitIndex( int.Parse(attr.Value) );
				break;
			case "TransEnhanceRune":
				// A flag is only ever set here; a "False" value leaves whatever flag file is
				// already stored.
				if(bool.Parse(attr.Value) == true)
					SaveCompleteTransEnhance();
				break;
			case "TransTSEnhanceRune1":
				if(bool.Parse(attr.Value) == true)
					SaveCompleteTransTurnSpeedEnhance();
				break;
			case "TransTSEnhanceRune2":
				if(bool.Parse(attr.Value) == true)
					SaveCompleteTransTurnSpeedEnhance2();
				break;
			// Unknown attributes and child elements are logged and ignored rather than stopping
			// the load.
			default:
				Debug.LogError ("No Name!!!");
				break;
			}				
		}
		
		for(int i = 0; i < teamNode.ChildNodes.Count; ++i)
		{
			XmlNode eventNode = teamNode.ChildNodes[i];
			switch(eventNode.Name)
			{
			case "Meet":
				// Takes the first attribute, which GoogleSaveData writes as "Index"; AddMeetUnit
				// skips indices already present.
				AddMeetUnit( int.Parse(eventNode.Attributes[0].Value));
				break;
			case "Player":
				// Units are added in XML order; each call saves the record and updates the stored
				// lists and m_unitList.
				AddTeamMate(true, eventNode);
				break;	
			case "Mate":
				AddTeamMate(false, eventNode);
				break;	
				
			default:
				Debug.LogError ("No Name!!!");
				break;
			}
		}
		// Adding zero experience still runs the level loop on the selected player unit, which
		// rewrites maxPlayerLevel and maxActionPoint from the loaded level; it needs a stored
		// player index, from "SelectPlayer" or kept from before, whose record exists.
		AddPlayerExp(0);
	}	

	/// <summary>
	/// Writes back only when a value changed, so an unchanged record is not rewritten; returns null
	/// when no record is stored.
	/// </summary>
	private UnitSaveData CheckTeamData(int unitIndex)
	{
		UnitScript script = ScriptManager.Instance.GetUnitScript(unitIndex);
		
		UnitSaveData saveData = LoadUnitData(unitIndex);
		if(saveData == null)
			return null;

		bool change = false;

		if(script._maxGrade == 3 && saveData.maxGrade == 4)
		{
			saveData._maxGrade = 5;
			change = true;
		}

		if(change)
			SaveUnitData(saveData);

		return saveData;
	}

	/// <summary>
	/// Brings a stored record's skills, selectable-slot count and upgrade limit in line with the
	/// unit script for the record's current grade, saves only if something changed, and returns the
	/// record or null if none is stored. _grade is 1-based: grade 2 reads _gradeScript[1].
	/// </summary>
	private UnitSaveData CheckChangeSkillData(int unitIndex)
	{
		UnitScript script = ScriptManager.Instance.GetUnitScript(unitIndex);

		UnitSaveData saveData = LoadUnitData(unitIndex);
		if(saveData == null)
			return null;
		
		bool change = false;

		// Fixed slots run from Start through Belong7 inclusive; a script skill index of 0 means
		// the slot has no skill.
		for(int i = (int)SkillSlotIndex.Start; i <= (int)SkillSlotIndex.Belong7; ++i)
		{
			SkillSaveData skillData = saveData.skillListInfo[i];
			int skillIndex = script._gradeScript[saveData._grade - 1]._skillIndex[i];

			if(skillData == null && skillIndex == 0)
				continue;

			// Four cases: both empty is skipped; a missing stored skill is created at level 1; a
			// skill the script no longer lists is removed; a changed index is replaced while the
			// stored level is kept.
			if(skillData == null)
			{
				SkillSaveData temp = new SkillSaveData();
				temp._skillIndex = skillIndex;
				temp._slotIndex = (SkillSlotIndex)i;
				temp._level = 1;
				saveData.skillListInfo[i] = temp;
				change = true;
			}
			else if(skillIndex == 0)
			{
				saveData.skillListInfo[i] = null;
				change = true;
			}
			else if(skillData._skillIndex != skillIndex)
			{
				skillData._skillIndex = skillIndex;
				change = true;
			}
		}

		// When the slot count changes, Select slots past the new count are cleared. With
		// _numSkillSlot 2, Select1 and Select2 give num 1 and 2 and stay, while Select3 to Select5
		// give 3 to 5 and are set to null.
		if(saveData._selectSkillnum != script._gradeScript[saveData.grade - 1]._numSkillSlot)
		{
			saveData._selectSkillnum = script._gradeScript[saveData.grade - 1]._numSkillSlot;
			change = true;
			int num = 0;
			for(int i = (int)SkillSlotIndex.Select1; i <= (int)SkillSlotIndex.Select5; ++i)
			{
				++num;
				SkillSaveData skillData = saveData.skillListInfo[i];
				if(skillData == null)
					continue;
				if(num <= script._gradeScript[saveData.grade - 1]._numSkillSlot)
					continue;
				saveData.skillListInfo[i] = null;
			}
		}

		// Only the upgrade limit is copied from the grade script; the upgrades already stored are
		// not touched.
		if(saveData._enhanceSkillList._enhanceNum != script._gradeScript[saveData.grade - 1]._enhanceNum)
		{
			change = true;
			saveData._enhanceSkillList._enhanceNum = script._gradeScript[saveData.grade - 1]._enhanceNum;
		}

		if(change)
			SaveUnitData(saveData);

		return saveData;
	}

	/// <summary>
	/// Writes the record, then replaces the dictionary entry only when the unit is already a key,
	/// so a new unit must be added to m_unitList separately. A reference taken from m_unitList
	/// earlier stops being the dictionary's entry once a freshly loaded copy is saved here.
	/// </summary>
	public void SaveUnitData(UnitSaveData saveData)
	{
		Util.SaveBinaryFormat( string.Format("UnitSaveData_{0}", saveData.unitIndex), saveData);		
		
		if(m_unitList.ContainsKey(saveData.unitIndex))
			m_unitList[saveData.unitIndex] = saveData;
	}
	/// <summary>
	/// Callers test the result for null to mean that no record is stored under this index.
	/// </summary>
	public UnitSaveData LoadUnitData(int unitIndex)
	{
		return (UnitSaveData) Util.LoadBinaryFormat(string.Format("UnitSaveData_{0}", unitIndex));
	}
	
	public void SaveUnitList(List<int> unitList)
	{
		Util.SaveBinaryFormat( "UnitList", unitList);
	}	
	/// <summary>
	/// A missing list is created empty and stored at once, so callers never get null.
	/// </summary>
	public List<int> LoadUnitList()
	{
		object obj = Util.LoadBinaryFormat("UnitList");
		if(obj == null)
		{
			List<int> unitList = new List<int>();
			SaveUnitList(unitList);
			return unitList;
		}
		return (List<int>)obj;
	}
	
	public void SaveEquipData(int unitIndex, EquipData saveData)
	{
		Util.SaveBinaryFormat( string.Format("EquipSaveData_{0}", unitIndex), saveData);
	}
	
	/// <summary>
	/// A missing equip record is created empty and saved before being returned, as with the lists.
	/// </summary>
	public EquipData LoadEquipData(int unitIndex)
	{
		object obj = Util.LoadBinaryFormat( string.Format("EquipSaveData_{0}", unitIndex));
		if(obj == null)
		{
			EquipData tempData = new EquipData();
			SaveEquipData(unitIndex, tempData);
			return tempData;
		}
		return (EquipData)obj;
	}
	
//------------------------------------------------	
	public void SaveTeamListLineup(TeamLineupIndex lineupIndex)
	{
		Util.SaveBinaryFormat("TeamListLineup", lineupIndex);
	}
	/// <summary>
	/// Defaults to TeamLineupIndex.Name when no choice was stored.
	/// </summary>
	public TeamLineupIndex LoadTeamListLineup()
	{		
		object obj = Util.LoadBinaryFormat("TeamListLineup");
		if(obj == null)
			return TeamLineupIndex.Name;
		return (TeamLineupIndex) obj;
	}

//------------------------------------------------
	public void SaveCompleteTransEnhance()
	{
		Util.SaveBinaryFormat("CompleteTransEnhance", true);
	}

	/// <summary>
	/// Only the presence of the stored value is tested; its content is not read, and nothing in
	/// this class clears it.
	/// </summary>
	public bool LoadCompleteTransEnhance()
	{
		object obj = Util.LoadBinaryFormat("CompleteTransEnhance");
		if(obj == null)
			return false;
		
		return true;
	}

//------------------------------------------------
	public void SaveCompleteTransTurnSpeedEnhance()
	{
		Util.SaveBinaryFormat("CompleteTransTurnSpeedEnhance", true);
	}

	/// <summary>
	/// Same presence test under its own key; CheckTransTurnSpeedEnhanceSystem sets this flag and
	/// the next one together.
	/// </summary>
	public bool LoadCompleteTransTurnSpeedEnhance()
	{
		object obj = Util.LoadBinaryFormat("CompleteTransTurnSpeedEnhance");
		if(obj == null)
			return false;
		
		return true;
	}

//------------------------------------------------
	public void SaveCompleteTransTurnSpeedEnhance2()
	{
		Util.SaveBinaryFormat("CompleteTransTurnSpeedEnhance2", true);
	}

	/// <summary>
	/// When set, CheckTransTurnSpeedEnhance2System returns at once.
	/// </summary>
	public bool LoadCompleteTransTurnSpeedEnhance2()
	{
		object obj = Util.LoadBinaryFormat("CompleteTransTurnSpeedEnhance2");
		if(obj == null)
			return false;
		
		return true;
	}

//------------------------------------------------
	public void SaveMeetUnitList(List<int> unitList)
	{
		Util.SaveBinaryFormat("MeetUnitList", unitList);
	}	
	/// <summary>
	/// A missing meet list is created empty and stored, like the unit list.
	/// </summary>
	public List<int> LoadMeetUnitList()
	{
		object obj = Util.LoadBinaryFormat("MeetUnitList");
		if(obj == null)
		{
			List<int> unitList = new List<int>();
			SaveMeetUnitList(unitList);
			return unitList;
		}
		return (List<int>)obj;
	}
	
//------------------------------------------------
	public void SavePlayerList(List<int> unitList)
	{
		Util.SaveBinaryFormat("PlayerUnitList", unitList);
	}	
	/// <summary>
	/// Returns the stored list if any; otherwise creates the five default player units, saves each,
	/// marks the attacker as the selected player and stores the list, so even IsPlayerUnit can
	/// create them on a fresh save.
	/// </summary>
	public List<int> LoadPlayerUnitList()
	{
		object obj = Util.LoadBinaryFormat("PlayerUnitList");
		if(obj != null)
			return (List<int>)obj;

		List<int> unitList = new List<int>();
		int unitIndex = Util.ChangeFromUnitNameToUnitIndex("PlayerAttacker");
		UnitSaveData tempSaveData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, tempSaveData);
		// Level 3 overrides the script start level that SetTeamUnitIndex just set.
		tempSaveData._level = 3;
		SaveUnitData(tempSaveData);
		unitList.Add(unitIndex);

		// Storing the selected index here is what lets LoadPlayerUnitIndex succeed on a new save.
		SavePlayerUnitIndex(unitIndex);

		unitIndex = Util.ChangeFromUnitNameToUnitIndex("PlayerDefender");
		tempSaveData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, tempSaveData);
		tempSaveData._level = 3;
		SaveUnitData(tempSaveData);
		unitList.Add(unitIndex);

		unitIndex = Util.ChangeFromUnitNameToUnitIndex("PlayerRanger");
		tempSaveData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, tempSaveData);
		tempSaveData._level = 3;
		SaveUnitData(tempSaveData);
		unitList.Add(unitIndex);

		unitIndex = Util.ChangeFromUnitNameToUnitIndex("PlayerMagician");
		tempSaveData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, tempSaveData);
		tempSaveData._level = 3;
		SaveUnitData(tempSaveData);
		unitList.Add(unitIndex);

		unitIndex = Util.ChangeFromUnitNameToUnitIndex("PlayerHealer");
		tempSaveData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, tempSaveData);
		tempSaveData._level = 3;
		SaveUnitData(tempSaveData);
		unitList.Add(unitIndex);

		SavePlayerList(unitList);

		return unitList;
	}	
	
	public void SavePlayerUnitIndex(int unitIndex)
	{
		Util.SaveBinaryFormat("SelectPlayerUnitIndex", unitIndex);
	}

	public int LoadPlayerUnitIndex()
	{
		// The stored object is unboxed to int; with nothing stored the cast throws instead of
		// returning a default.
		return (int) Util.LoadBinaryFormat("SelectPlayerUnitIndex");
	}

	/// <summary>
	/// Fills a record from the unit script. Grade is 1-based into _gradeScript, stamina starts at
	/// 100 of 100, and each slot from Start below SlotNum gets a level-1 skill when
	/// script.GetSkillIndex returns non-zero; slots returning 0 stay empty.
	/// </summary>
	public void SetTeamUnitIndex(int unitIndex, UnitSaveData data)
	{
		// 애셋에 있는 파일을 가져와서 씀
		data._unitIndex = unitIndex;
		UnitScript script = ScriptManager.Instance.GetUnitScript(unitIndex);

		data._name = script._unitName;
		data._level = script._startLevel;
		data._grade = script._startGrade;
		data._maxGrade = script._maxGrade;
		data._enhanceSkillList._enhanceNum = script._gradeScript[data._grade - 1]._enhanceNum;
		data._selectSkillnum = script._gradeScript[data._grade - 1]._numSkillSlot;
		data._maxStamina = 100;
		data._currStamina = 100;
		
		for(SkillSlotIndex slot = SkillSlotIndex.Start ; (int)slot < (int)SkillSlotIndex.SlotNum ; ++slot)
		{
			int strIndex = script.GetSkillIndex(slot, data._grade, false);
			if(strIndex == 0)
				continue;
			
			SkillSaveData skillData = new SkillSaveData();
			skillData._slotIndex = slot;
			skillData._skillIndex = strIndex;
			skillData._level = 1;
			data._skillListInfo[(int)slot] = skillData;
		}

	}

	/// <summary>
	/// Looks up a unit by its index name, creates it through the debug path of AddTeamMate(int,
	/// bool), then calls StrengthenSkill four times on each of ten fixed and belonging slots. A
	/// slot holding a skill ends at level 5 (1 plus 4); empty slots are skipped by StrengthenSkill.
	/// Returns null when no script matches the name.
	/// </summary>
	public UnitSaveData AddTeamMate(string unitIndex)
	{
		UnitScript script = ScriptManager.Instance.GetUnitScriptByUnitIndexName(unitIndex);
		if(script == null)
			return null;
		
		UnitSaveData tempTeamSaveData = AddTeamMate(script._unitIndex, true);
		
		for(int i = 0 ; i < 4 ; ++i)
		{
			// The calls go through UserInfo.Instance.teamData; each one loads and saves the record
			// and raises both the unit's and the player's strengthen counters.
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Start);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Recovery);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Attack);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong1);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong2);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong3);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong4);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong5);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong6);
		}
		for(int i = 0 ; i < 4 ; ++i)
		{
			UserInfo.Instance.teamData.StrengthenSkill(tempTeamSaveData.unitIndex, SkillSlotIndex.Belong7);
		}
		
		return tempTeamSaveData;
	}

	/// <summary>
	/// Creates a record from the script, saves it, appends the index to the stored mate list and
	/// adds it to m_unitList. With debug true the unit gets level 40 and its max grade, or level 50
	/// when that grade is 4. Dictionary.Add throws if the index is already a key.
	/// </summary>
	public UnitSaveData AddTeamMate(int index, bool debug = false)
	{
		UnitSaveData teamSaveData = new UnitSaveData();
		SetTeamUnitIndex(index, teamSaveData);	

		if(debug)
		{
			teamSaveData._level = 40;
			teamSaveData._grade = teamSaveData.maxGrade;
			if(teamSaveData._grade == 4)
				teamSaveData._level = 50;
		}
		
		// The record is saved before the Add, so SaveUnitData here writes the file but leaves the
		// dictionary alone.
		SaveUnitData(teamSaveData);
		
		List<int> unitList = LoadUnitList();
		unitList.Add(index);
		SaveUnitList(unitList);	
		
		m_unitList.Add(index, teamSaveData);

		// Unity objects convert to bool, so the timer is added only when a TimerManager instance
		// exists.
		if(TimerManager.Instance)
		{
			TimerManager.Instance.AddStaminaTimer(index);
		}

		// The event is sent only while a QuestManager exists, with the unit index as its one
		// argument.
		if(QuestManager.Instance != null)
		{
			object[] temp = new object[1];
			temp[0] = index;
			FFMonoBehaviourManager.Instance.SendEventActionMessage(ActionEventMessage.AddTeamMate, temp);		
		}

		return teamSaveData;
	}
	
	/// <summary>
	/// Rebuilds one unit from a "Player" or "Mate" element written by GoogleSaveData. Attributes
	/// fill a new record, "Skill" children go into the slot named by their SlotIndex, and "Rune"
	/// children are equipped into the slot named by their Index. The record is then saved, added to
	/// the player list or the stored mate list, and added to m_unitList.
	/// </summary>
	public void AddTeamMate(bool player, XmlNode teamNode)
	{
		UnitSaveData tempTeamSaveData = new UnitSaveData();
		foreach(XmlAttribute attr in teamNode.Attributes)
		{
			switch(attr.Name)
			{
			case "UnitIndex":
				// Every numeric attribute goes through int.Parse, which throws on text that is not
				// an integer.
				tempTeamSaveData._unitIndex = int.Parse(attr.Value);
				break;
			case "Exp":
				tempTeamSaveData._exp = int.Parse(attr.Value);
				break;
			case "Level":
				tempTeamSaveData._level = int.Parse(attr.Value);
				break;
			case "Grade":
				tempTeamSaveData._grade = int.Parse(attr.Value);
				break;
			case "MaxGrade":
				tempTeamSaveData._maxGrade = int.Parse(attr.Value);
				break;
			case "CurrStamina":
				tempTeamSaveData._currStamina = int.Parse(attr.Value);
				break;
			case "MaxStamina":
				tempTeamSaveData._maxStamina = int.Parse(attr.Value);
				break;
			case "LastStaminaTime":
				tempTeamSaveData._lastStaminaTime.totalSeconds = int.Parse(attr.Value);
				break;
			case "CurrHp":
				tempTeamSaveData._currHp = int.Parse(attr.Value);
				break;
			case "MaxHp":
				tempTeamSaveData._maxHp = int.Parse(attr.Value);
				break;
			case "SelectSkillnum":
				tempTeamSaveData._selectSkillnum = int.Parse(attr.Value);
				break;
			case "NumBattle":
				tempTeamSaveData._numBattle = int.Parse(attr.Value);
				break;
			case "NumVictory":
				tempTeamSaveData._numVictory = int.Parse(attr.Value);
				break;
			case "NumLose":
				tempTeamSaveData._numLose = int.Parse(attr.Value);
				break;
			case "ConnectionPoint":
				tempTeamSaveData._connectionPoint = int.Parse(attr.Value);
				break;
			case "NumCompleteArbeit":
				tempTeamSaveData._numCompleteArbeit = int.Parse(attr.Value);
				break;
			case "NumEnhance":
				tempTeamSaveData._numEnhance = int.Parse(attr.Value);
				break;
			case "RemainJoinTime":
				tempTeamSaveData._remainJoinTime.totalSeconds = int.Parse(attr.Value);
				break;
			case "NumGiveupArbeit":
				tempTeamSaveData._numGiveupArbeit = int.Parse(attr.Value);
				break;
			case "NumLearnSkill":
				tempTeamSaveData._numLearnSkill = int.Parse(attr.Value);
				break;
			case "NumStrengthenSkill":
				tempTeamSaveData._numStrengthenSkill = int.Parse(attr.Value);
				break;
			default:
				Debug.LogError ("No Name!!!");
				break;
			}				
		}
		
		for(int i = 0; i < teamNode.ChildNodes.Count; ++i)
		{
			XmlNode eventNode = teamNode.ChildNodes[i];
			switch(eventNode.Name)
			{

			case "Skill":
				{
					SkillSaveData skillData = new SkillSaveData();
					foreach(XmlAttribute attr in eventNode.Attributes)
					{
						switch(attr.Name)
						{
						case "Index":
							skillData._skillIndex = int.Parse(attr.Value);
							break;
						case "Level":
							skillData._level = int.Parse(attr.Value);
							break;
						case "SlotIndex":
							// Enum.Parse takes the member name, which is what ToString wrote on
							// save.
							skillData._slotIndex = (SkillSlotIndex)System.Enum.Parse(typeof(SkillSlotIndex), attr.Value);;
							break;
						default:
							Debug.LogError ("No Name!!!");
							break;
						}				
					}
					// A skill with no SlotIndex attribute lands in the slot whose enum value is 0.
					tempTeamSaveData._skillListInfo[(int)skillData._slotIndex] = skillData;
					break;
				}
				
			case "Rune":
				{
					// Index defaults to 0, so a rune without an "Index" attribute goes into slot
					// 0.
					int index = 0;
					EnhanceRuneSaveData runeData = new EnhanceRuneSaveData();
					foreach(XmlAttribute attr in eventNode.Attributes)
					{
						switch(attr.Name)
						{
						case "Index":
							index = int.Parse(attr.Value);
							break;
						case "ItemIndex":
							runeData._itemIndex = int.Parse(attr.Value);
							break;
						case "ItemGrade":
							runeData._itemGrade = (ItemGrade)System.Enum.Parse(typeof(ItemGrade), attr.Value);
							break;
						default:
							Debug.LogError ("No Name!!!");
							break;
						}				
					}
					
					for(int index0 = 0; index0 < eventNode.ChildNodes.Count; ++index0)
					{
						XmlNode eventNode1 = eventNode.ChildNodes[index0];
						switch(eventNode1.Name)
						{
						case "Main":
							{
								int arrayIndex = 0;
								EnhanceRuneStatusData statusData = new EnhanceRuneStatusData();
								foreach(XmlAttribute attr in eventNode1.Attributes)
								{
									switch(attr.Name)
									{
									case "Array":
										arrayIndex = int.Parse(attr.Value);
										break;
									case "Status":
										statusData._status = (EnhanceStatusIndex)System.Enum.Parse(typeof(EnhanceStatusIndex), attr.Value);
										break;
									case "Level":
										statusData._level = int.Parse(attr.Value);
										break;
									default:
										Debug.LogError ("No Name!!!");
										break;
									}				
								}
								// Each status goes back to its saved "Array" position; positions
								// absent from the XML stay as the new EnhanceRuneSaveData left
								// them.
								runeData._mainStatus[arrayIndex] = statusData;
								break;
							}
						case "Support":
							{
								int arrayIndex = 0;
								EnhanceRuneStatusData statusData = new EnhanceRuneStatusData();
								foreach(XmlAttribute attr in eventNode1.Attributes)
								{
									switch(attr.Name)
									{
									case "Array":
										arrayIndex = int.Parse(attr.Value);
										break;
									case "Status":
										statusData._status = (EnhanceStatusIndex)System.Enum.Parse(typeof(EnhanceStatusIndex), attr.Value);
										break;
									case "Level":
										statusData._level = int.Parse(attr.Value);
										break;
									default:
										Debug.LogError ("No Name!!!");
										break;
									}				
								}
								runeData._supportStatus[arrayIndex] = statusData;
								break;
							}
						}						
					}
					
					// Equip stores a copy in the unit's equip file and raises the player's
					// numEnhance, so the load counts each restored rune; the unit index is already
					// set because all attributes are read before the children.
					Equip(tempTeamSaveData.unitIndex, index, runeData);
					break;
				}
			}
		}
		
		// m_unitList does not yet hold the key, so only the file is written here.
		SaveUnitData(tempTeamSaveData);
		
		// Player units go to m_playerList and are stored from it; mates are appended to the stored
		// list and get a stamina timer, player units do not.
		if(player)
		{
			m_playerList.Add(tempTeamSaveData.unitIndex);
			SavePlayerList(m_playerList);
		}
		else
		{
			List<int> unitList = LoadUnitList();
			unitList.Add(tempTeamSaveData.unitIndex);
			SaveUnitList(unitList);
			
			if(TimerManager.Instance)
			{
				TimerManager.Instance.AddStaminaTimer(tempTeamSaveData.unitIndex);
			}
		}
		
		// Throws if the XML holds the same unit index twice.
		m_unitList.Add(tempTeamSaveData.unitIndex, tempTeamSaveData);
	}

//------------------------------------------------
	public void AddPracticeTeamMate(int level)
	{
		// Builds the practice unit in memory only: script defaults, then grade forced to 1 and the
		// given level. Skills and upgrade limit were already chosen by SetTeamUnitIndex from the
		// script's start grade, before the override.
		int unitIndex = Util.ChangeFromUnitNameToUnitIndex("Naby");
		m_nabyData = new UnitSaveData();
		SetTeamUnitIndex(unitIndex, m_nabyData);	
		m_nabyData._grade = 1;
		m_nabyData._level = level;

		// The team list shows the unit only when a TownScene instance is present.
		if(TownScene.Instance != null)
			TownScene.Instance.m_teamManager.m_teamListPanel.AddNaby();
	}

	/// <summary>
	/// Clears the practice unit, closes the skill, enhance, evolution, strengthen and combination
	/// panels and reopens the team list before the practice entry is removed and the list sorted
	/// again.
	/// </summary>
	public void RemovePracticeTeamMate()
	{
		m_nabyData = null;	
		
		TownScene.Instance.m_skillLearnPanel.ClosePanel();
		TownScene.Instance.m_skillPanel.ClosePanel();
		TownScene.Instance.m_enhancePanel.ClosePanel();
		TownScene.Instance.m_evolutionPanel.ClosePanel();
		TownScene.Instance.m_teamManager.m_strengthenPanel.ClosePanel();
		TownScene.Instance.m_teamManager.m_combinationPanel.ClosePanel();
		TownScene.Instance.m_teamManager.m_teamListPanel.OpenPanel();
		
		if(TownScene.Instance != null)
		{
			TownScene.Instance.m_teamManager.m_teamListPanel.RemoveNaby();
			TownScene.Instance.m_teamManager.m_teamListPanel.TeammateSort();
		}
		
	}

//------------------------------------------------
	public UnitSaveData GetTeamMateByUnitIndex(int unitIndex)
	{
		// m_unitList wins; the practice unit is returned only when its index is not a key there,
		// and unknown indices give null.
		if(m_unitList.ContainsKey(unitIndex) == false)
		{
			if(m_nabyData != null && m_nabyData.unitIndex == unitIndex)
			{
				return m_nabyData;
			}
			
			return null;
		}

		return m_unitList[unitIndex];
	}	
	
//------------------------------------------------
	public void RecoveryStamina(int unitIndex, int value)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// value is a percentage of max stamina: with _maxStamina 100 and value 30 the product is
		// about 30 before Util.Upper makes it an int, and added to a current 90 the result is
		// capped at 100.
		int recoveryStamina = Util.Upper((float)tempData._maxStamina * value * 0.01f);
		
		tempData._currStamina += recoveryStamina;

		if(tempData._currStamina >= tempData._maxStamina)
			tempData._currStamina = tempData._maxStamina;
		
		SaveUnitData(tempData);
		
	}

	public void UseStamina(int unitIndex, int useStamina)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;

		// Unlike RecoveryStamina, no bound is applied here, and each call also counts one battle.
		tempData._currStamina -= useStamina;
		tempData._numBattle += 1;
		SaveUnitData(tempData);
	}

	public void SetCurrStamina(int unitIndex, int currStamina)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		tempData._currStamina = currStamina;
		SaveUnitData(tempData);
	}
	
	public void AddStamina(int unitIndex, int addStamina)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// Adds without capping at _maxStamina.
		tempData._currStamina += addStamina;
		SaveUnitData(tempData);
	}
	
	public void SetLastStaminaTime(int unitIndex, TimeData tiemdata)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		tempData._lastStaminaTime = tiemdata;
		SaveUnitData(tempData);
	}

	public void AddLastStaminaTime(int unitIndex, TimeData tiemdata)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		// Uses TimeData's + operator on the stored time.
		tempData._lastStaminaTime += tiemdata;
		SaveUnitData(tempData);
	}

//------------------------------------------------
	public void LevelUp(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;

		// A level-up also refills stamina to the maximum and raises the player-wide level-up
		// count.
		tempData._level += 1;	
		tempData._currStamina = tempData._maxStamina;
		SaveUnitData(tempData);

		UserInfo.Instance.playerData.numLevelUpUnit += 1;
	}

	public void DoEvolution(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// The grade goes up by one and the upgrade limit for the new grade is set, so _gradeScript
		// must have an entry for that grade.
		tempData._grade += 1;
		
		UnitScript script = ScriptManager.Instance.GetUnitScript(unitIndex);
		
		tempData.enhanceSkillList._enhanceNum = script._gradeScript[tempData._grade - 1]._enhanceNum;		
		
		// Saving first matters: CheckChangeSkillData loads the record from storage, so it sees the
		// new grade and syncs skills and slot count to it.
		SaveUnitData(tempData);
		CheckChangeSkillData(unitIndex);
		UserInfo.Instance.playerData.numEvolution += 1;
	}

	public void DoRebirth(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// Rebirth keeps the grade, raises max grade, resets level to 1 and exp to 0, resets skills
		// to the grade's defaults and returns each equipped rune to the rune inventory.
		UnitScript script = ScriptManager.Instance.GetUnitScript(unitIndex);
		
		// 3성은 +2로 바꿈
		if(script._maxGrade == 3)
		{			
			tempData._maxGrade += 2;
		}
		else
		{
			tempData._maxGrade += 1;
		}
		
		tempData._level = 1;
		tempData._exp = 0;
		tempData.enhanceSkillList._enhanceNum = script._gradeScript[tempData._grade - 1]._enhanceNum;
		tempData._selectSkillnum =  script._gradeScript[tempData._grade - 1]._numSkillSlot;
		
		// Every slot from Start through Select5 is cleared first, so learned skills in Select
		// slots are dropped; then Start through Belong7 are refilled at level 1 from the grade
		// script.
		for(SkillSlotIndex j = SkillSlotIndex.Start ; j <= SkillSlotIndex.Select5 ; ++j)
		{	
			tempData.skillListInfo[(int)j] = null;
		}
		
		for(SkillSlotIndex slot = SkillSlotIndex.Start ; slot <= SkillSlotIndex.Belong7 ; ++slot)
		{
			int strIndex = script._gradeScript[tempData._grade - 1]._skillIndex[(int)slot];
			if(strIndex == 0)
				continue;
			
			SkillSaveData skillData = new SkillSaveData();
			skillData._skillIndex = strIndex;
			skillData._slotIndex = slot;
			skillData._level = 1;
			tempData.skillListInfo[(int)slot] = skillData;
		}
		
		SaveUnitData(tempData);

		// Each filled equip slot is handed to enhanceRuneData and emptied; the emptied record is
		// saved after the loop.
		EquipData equipData = LoadEquipData(unitIndex);
		for(int i = 0; i < equipData._equipData.Length; ++i)
		{
			if(equipData._equipData[i] == null)
				continue;
			
			UserInfo.Instance.enhanceRuneData.AddEnhanceRune(equipData._equipData[i]);
			equipData._equipData[i] = null;
		}
		
		SaveEquipData(unitIndex, equipData);
	}

//------------------------------------------------
	public void Equip(int unitIndex, int arrayIndex, EnhanceRuneSaveData runeData)
	{		
		// The rune is copied with Copy before storing, so later changes to the caller's object do
		// not reach the stored slot; CheckTransEnhanceSystem passes one reused object for every
		// rune it equips. Each call also counts toward the player's numEnhance.
		EquipData tempData = LoadEquipData(unitIndex);
		EnhanceRuneSaveData test = new EnhanceRuneSaveData();
		test.Copy(runeData);
		tempData._equipData[arrayIndex] = test;
		SaveEquipData(unitIndex, tempData);

		UserInfo.Instance.playerData.numEnhance += 1;
	}
	
	public void UnEquip(int unitIndex, int arrayIndex)
	{
		EquipData tempData = LoadEquipData(unitIndex);
		tempData._equipData[arrayIndex] = null;
		SaveEquipData(unitIndex, tempData);
	}

	public int GetEquipNum(int unitIndex)
	{
		// Counts slots holding a rune whose _mainStatus array exists; empty slots are not counted.
		EquipData tempData = LoadEquipData(unitIndex);
		
		int num = 0;
		for(int i = 0; i < tempData._equipData.Length; ++i)
		{
			if(tempData._equipData[i] == null)
				continue;
			if(tempData._equipData[i]._mainStatus == null)
				continue;
			num += 1;
		}		
		return num;
	}

//------------------------------------------------
	public void EnhanceChange(int unitIndex, int arrayIndex, StatusIndex index, float value)
	{
		// The practice unit is changed in memory only: no save, no _numEnhance and no player
		// counter.
		if(m_nabyData != null && unitIndex == m_nabyData._unitIndex)
		{
			EnhanceSkill newEnhanceSkill = m_nabyData._enhanceSkillList._enhanceList[arrayIndex];
			if(newEnhanceSkill == null)
				newEnhanceSkill = new EnhanceSkill();
			
			// _currNum totals all upgrades made; the slot's own _enhanceNum counts upgrades in
			// that slot, while _index and _value are replaced, not added.
			m_nabyData._enhanceSkillList._currNum += 1;
			newEnhanceSkill._index = index;				
			newEnhanceSkill._value = value;
			newEnhanceSkill._enhanceNum += 1;
			m_nabyData._enhanceSkillList._enhanceList[arrayIndex] = newEnhanceSkill;			
			return;
		}
		
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		EnhanceSkill enhanceSkill = tempData._enhanceSkillList._enhanceList[arrayIndex];
		
		if(enhanceSkill == null)
			enhanceSkill = new EnhanceSkill();
		
		tempData._enhanceSkillList._currNum += 1;
		enhanceSkill._index = index;		
		enhanceSkill._value = value;
		enhanceSkill._enhanceNum += 1;
		
		tempData._enhanceSkillList._enhanceList[arrayIndex] = enhanceSkill;
		// Stored units also count the upgrade in _numEnhance and in the player's numEnhance.
		tempData._numEnhance += 1;
		SaveUnitData(tempData);
		
		UserInfo.Instance.playerData.numEnhance += 1;
	}
	
	public void EnhanceDelete(int unitIndex, int arrayIndex)
	{
		if(m_nabyData != null && unitIndex == m_nabyData._unitIndex)
		{
			// Deleting subtracts the slot's upgrade count from the total: a slot with _enhanceNum
			// 3 and a total of 7 leaves 4. The slot must hold an upgrade.
			m_nabyData._enhanceSkillList._currNum -= m_nabyData._enhanceSkillList._enhanceList[arrayIndex]._enhanceNum;
			m_nabyData._enhanceSkillList._enhanceList[arrayIndex] = null;
			return;
		}
		
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		tempData._enhanceSkillList._currNum -= tempData._enhanceSkillList._enhanceList[arrayIndex]._enhanceNum;
		tempData._enhanceSkillList._enhanceList[arrayIndex] = null;
		SaveUnitData(tempData);
	}

//------------------------------------------------
	public SkillSaveData LearnSkill(int unitIndex, SkillSlotIndex slotIndex, int buySkillIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return null;
		
		// Learning overwrites whatever skill is in the slot with a new level-1 skill.
		SkillSaveData buySkillSaveData = new SkillSaveData();
		buySkillSaveData._slotIndex = slotIndex;
		buySkillSaveData._skillIndex = buySkillIndex;
		buySkillSaveData._level = 1;
		
		tempData._skillListInfo[(int)slotIndex] = buySkillSaveData;
		
		tempData._numLearnSkill += 1;
		
		SaveUnitData(tempData);

		UserInfo.Instance.playerData.numLearnSkill += 1;
		return buySkillSaveData;
	}

	public bool IsEnableLearnSkill(int unitIndex, int buySkillIndex)
	{
		// Reads through GetTeamMateByUnitIndex, so it uses the in-memory record and covers the
		// practice unit; returns false when the unit is unknown or any slot already holds this
		// skill index.
		UnitSaveData tempData = GetTeamMateByUnitIndex(unitIndex);
		if(tempData == null)
			return false;

		for(SkillSlotIndex i = SkillSlotIndex.Start; i < SkillSlotIndex.SlotNum; ++i)
		{
			if(tempData._skillListInfo[(int)i] == null)
				continue;
			
			if(tempData._skillListInfo[(int)i]._skillIndex != buySkillIndex)
				continue;
			
			return false;
		}
		return true;
	}

	public void RemoveSkill(int unitIndex, SkillSlotIndex slotIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;

		tempData._skillListInfo[(int)slotIndex] = null;
		SaveUnitData(tempData);

		UserInfo.Instance.playerData.numRemoveSkill += 1;
	}

	public void StrengthenSkill(int unitIndex, SkillSlotIndex slotIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// An empty slot leaves the record and counters unchanged.
		if(tempData._skillListInfo[(int)slotIndex] == null)
			return;
		
		tempData._skillListInfo[(int)slotIndex]._level += 1;
		tempData._numStrengthenSkill += 1;
		SaveUnitData(tempData);

		UserInfo.Instance.playerData.numStrengthenSkill += 1;
	}

//------------------------------------------------
	public void ResetCurrHp()
	{
		// Sets current HP to full for each player unit and each mate: Util.CalcStatus computes
		// status from index, level and grade, and Util.Lower's result of the max HP is stored.
		List<int> teamList = LoadPlayerUnitList();
		for(int i = 0; i < teamList.Count; ++i)
		{
			UnitSaveData tempData = LoadUnitData(teamList[i]);
			UnitStatus unitStatus = Util.CalcStatus(null, TeamIndex.PLAYER, tempData._unitIndex, tempData._level, tempData._grade);
			tempData._currHp = Util.Lower(unitStatus.GetStatusValue(StatusIndex.MaxHealthPoint));
			SaveUnitData(tempData);
			unitStatus = null;
		}
		
		teamList = LoadUnitList();
		for(int i = 0; i < teamList.Count; ++i)
		{
			UnitSaveData tempData = LoadUnitData(teamList[i]);
			UnitStatus unitStatus = Util.CalcStatus(null, TeamIndex.PLAYER, tempData._unitIndex, tempData._level, tempData._grade);
			tempData._currHp = Util.Lower(unitStatus.GetStatusValue(StatusIndex.MaxHealthPoint));
			SaveUnitData(tempData);
			unitStatus = null;
		}

	}

	public void LoseEndlessDungeon(int[] endlessList)
	{		
		// Zero entries are empty places and skipped; HP is halved with integer division, so 75
		// becomes 37.
		for(int i = 0 ; i < endlessList.Length; ++i)
		{
			if(endlessList[i] == 0)
				continue;
			
			UnitSaveData unitData = LoadUnitData(endlessList[i]);
			unitData._currHp /= 2;
			SaveUnitData(unitData);

		}
	}

//------------------------------------------------
	public void SetCurrHp(int unitIndex, int currHp)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		// Player units keep their HP; this call only changes mates.
		if(IsPlayerUnit(unitIndex))
			return;
		
		tempData._currHp = currHp;
		SaveUnitData(tempData);
	}

//------------------------------------------------
	public UnitSaveData GetPlayerUnitSaveData()
	{
		// Reads from m_unitList, so FirstSettingAfterPlay or GoogleLoadData must have added the
		// selected player unit, or the indexer throws KeyNotFoundException.
		return m_unitList[LoadPlayerUnitIndex()];
	}

	public bool IsPlayerUnit(int unitIndex)
	{
		// Loads the stored player list on each call; on a fresh save this creates the default
		// player units.
		List<int> playerList = LoadPlayerUnitList();
		if(playerList.Contains(unitIndex) == false)
			return false;
		
		return true;
	}

//------------------------------------------------
	public void AddMeetUnit(int unitIndex)
	{
		List<int> tempSaveData = LoadMeetUnitList();
		
		// Duplicates are ignored, so the list holds each index once; the panel is sorted again
		// only when an index was added and the panel exists.
		if(tempSaveData.Contains(unitIndex))
			return;
		
		tempSaveData.Add(unitIndex);
		SaveMeetUnitList(tempSaveData);

		if(TeammatePanel.Instance)
		{
			TeammatePanel.Instance.m_teamListPanel.TeammateSort();
		}
	}

	public bool IsMeetUnit(int unitIndex)
	{		
		List<int> tempSaveData = LoadMeetUnitList();		
		
		if(tempSaveData.Contains(unitIndex) == false)
			return false;

		return true;
	}

//------------------------------------------------
	public void AddExp(int unitIndex, int addExp)
	{

	}
	
	/// <summary>
	/// Adds experience to the selected player unit, levelling it while the amount reaches the gap
	/// to that level's _playerExp. Example: level 5 with exp 80, a table value of 100 and 50 added
	/// gives a gap of 20, so level 6 with 30 left; if level 6 needs 120, exp ends at 30.
	/// </summary>
	public void AddPlayerExp(int addExp)
	{
		int remainExp = addExp;
		
		int maxPlayerLevel = UserInfo.Instance.playerData.maxPlayerLevel;
		UnitSaveData tempData = LoadUnitData( LoadPlayerUnitIndex() );
		while(true)
		{
			LevelExpTable levelExpTable = ScriptManager.Instance.GetLevelExpTable(tempData._level);
			int addExpMax = levelExpTable._playerExp - tempData.exp;
			
			// Strict less-than means an amount exactly equal to the gap still levels up, leaving
			// exp 0 at the new level.
			if(remainExp < addExpMax)
			{
				tempData.exp += remainExp;
				break;
			}
			else
			{
				remainExp -= addExpMax;

				tempData._level++;
				tempData.exp = 0;

				// Only a level above the stored maximum raises it; a lower level leaves it as it
				// was.
				if(tempData._level > maxPlayerLevel)
				{
					maxPlayerLevel = tempData._level;				
				}
			}
		}
		
		UserInfo.Instance.playerData.maxPlayerLevel = maxPlayerLevel;
		// Action points are 20 plus the max level, so max level 12 gives 32; the record is then
		// saved with its new level and exp.
		UserInfo.Instance.playerData.maxActionPoint = 20 + UserInfo.Instance.playerData.maxPlayerLevel;
		SaveUnitData(tempData);
	}

	public void SetMaxPlayerLevel()
	{
		// Raises the selected player unit toward the level cap for its grade: 20 for grade 1, then
		// 10 more per grade up to 70 for grade 6, with 20 for any other grade.
		UnitSaveData unitData = GetPlayerUnitSaveData();
		
		int tempLevel = unitData.level;
		int tempMaxLevel = 20;

		switch(unitData.grade)
		{
		case 1:
			tempMaxLevel = 20;
			break;
		case 2:
			tempMaxLevel = 30;
			break;
		case 3:
			tempMaxLevel = 40;
			break;
		case 4:
			tempMaxLevel = 50;
			break;
		case 5:
			tempMaxLevel = 60;
			break;
		case 6:
			tempMaxLevel = 70;
			break;
		}

		int tempExp = 0;
		// Sums the table's _playerExp for each level from the current one up to one below the cap;
		// at level 28 and grade 2 that is the values for 28 and 29, which AddPlayerExp then adds.
		for(int i = tempLevel; i < tempMaxLevel; ++i)
		{
			LevelExpTable levelExpTable = ScriptManager.Instance.GetLevelExpTable(i);
			tempExp += levelExpTable._playerExp;
		}

		AddPlayerExp(tempExp);
	}

//------------------------------------------------
	public void AddVictory(int unitIndex)
	{
		// These counter methods each load one record, add to one field and save it; a missing
		// record is ignored.
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		tempData._numVictory += 1;
		SaveUnitData(tempData);
	}
	
	public void AddLose(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		tempData._numLose += 1;
		SaveUnitData(tempData);
	}
	public void AddCompleteArbeit(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		tempData._numCompleteArbeit += 1;
		SaveUnitData(tempData);
	}

	public void AddGiveupArbeit(int unitIndex)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;
		
		tempData._numGiveupArbeit += 1;
		SaveUnitData(tempData);
	}

	public void AddConnectionPoint(int unitIndex, int point)
	{
		UnitSaveData tempData = LoadUnitData(unitIndex);
		if(tempData == null)
			return;

		tempData._connectionPoint += point;
		SaveUnitData(tempData);
	}

	/// <summary>
	/// Unless its flag is stored, totals each unit's stored upgrades by status and turns every
	/// status other than TurnSpeed into rune items, equipping the first ones on the unit and
	/// sending the rest to the rune inventory, then stores the flag. Totals are per unit, since the
	/// dictionary is cleared after each unit.
	/// </summary>
	public void CheckTransEnhanceSystem()
	{
		if(LoadCompleteTransEnhance())
			return;
				
		Dictionary<StatusIndex, EnhanceSkill> enhanceStatusInfo = new Dictionary<StatusIndex, EnhanceSkill>();
			
		foreach(KeyValuePair<int, UnitSaveData> pair in m_unitList)
		{
			UnitScript unitScript = ScriptManager.Instance.GetUnitScript(pair.Key);
			UnitSaveData unitData = pair.Value;
			
			for(int index = 0; index < unitData.enhanceSkillList._enhanceList.Length; ++index)
			{
				EnhanceSkill skill = unitData.enhanceSkillList._enhanceList[index];
				if(skill == null)
					continue;

				// Upgrades of one status in different slots merge: counts 2 and 3 with values 4
				// and 5 give a count of 5 and a value of 9.
				if(!enhanceStatusInfo.ContainsKey(skill._index))
				{
					EnhanceSkill tempSkill = new EnhanceSkill();
					enhanceStatusInfo.Add(skill._index, tempSkill);
				}
				
				enhanceStatusInfo[skill._index]._enhanceNum += skill._enhanceNum;
				enhanceStatusInfo[skill._index]._value += skill._value;
			}
			
			// One rune object serves every rune of this unit; its status fields are reset for each
			// status and each rune.
			EnhanceRuneSaveData tempData = new EnhanceRuneSaveData();
			tempData._mainStatus[0] = new EnhanceRuneStatusData();
			tempData._supportStatus[0] = new EnhanceRuneStatusData();
			// Counts the runes made for this unit across all its statuses; it decides which ones
			// are equipped.
			int enhanceNum = 0;
			
			foreach(KeyValuePair<StatusIndex, EnhanceSkill> pair1 in enhanceStatusInfo)
			{
				tempData._mainStatus[0]._level = 0;
				tempData._mainStatus[0]._status = EnhanceStatusIndex.None;
				tempData._supportStatus[0]._level = 0;
				tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
				
				EnhanceStatusIndex index = Util.ChangeEnhanceStatusIndexToStatusIndex(pair1.Key);
				
				EnhanceSkillScript script = ScriptManager.Instance.GetEnhanceSkillScript(index);
				
				// TurnSpeed totals make no rune here; the TurnSpeed passes below handle them.
				if(index == EnhanceStatusIndex.TurnSpeed)
				{
				}
				else
				{
					float limitMax = 0;
					float limitMin = 0;	
					
					switch(index)
					{
					case EnhanceStatusIndex.PhysicalDefence:
					case EnhanceStatusIndex.MagicalDefence:
						{
							// The two defence statuses use fixed numbers instead of the script:
							// with a count of 3, tempMax is 360, limitMax is 360 times 4 over 2,
							// or 720, and limitMin is 120 minus 30, or 90.
							int tempMax = 120 * pair1.Value._enhanceNum;
							limitMax = tempMax * (pair1.Value._enhanceNum + 1) / 2;
						}
						{
							int level = 120 - (pair1.Value._enhanceNum * 10);
							limitMin = level;
						}
						break;
					default:
						// Other statuses scale the script's min and max by 2 times the count: _min
						// 1, _max 3 and count 4 give 8 to 24.
						limitMax = script._max * 2 * pair1.Value._enhanceNum;
						limitMin = script._min * 2 * pair1.Value._enhanceNum;
						break;
					}
					
					// The total value picks a grade by where it falls between min and max: up to
					// 49 percent of the way is Normal, up to 84 percent High, above that Highest;
					// with 8 to 24, totals up to 15.84 are Normal and up to 21.44 High.
					if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.49f))
					{
						tempData._itemGrade = ItemGrade.Normal;
					}
					else if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.84f))
					{
						tempData._itemGrade = ItemGrade.High;
					}
					else
					{
						tempData._itemGrade = ItemGrade.Highest;
					}

					// The threshold on the unit's upgrade total is 16, or 21 when the unit's
					// script max grade is 4. Below it a status needs at least 5 upgrades to keep
					// its graded result, at or above it at least 3; otherwise the rune is Normal.
					// A defence status that passes the count becomes Highest.
					int enableFourCorner = 16;
					if(unitScript._maxGrade == 4)
						enableFourCorner += 5;
					 
					if(unitData.enhanceSkillList._currNum < enableFourCorner)
					{
						if(pair1.Value._enhanceNum < 5)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
						else
						{
							switch(index)
							{
							case EnhanceStatusIndex.PhysicalDefence:
							case EnhanceStatusIndex.MagicalDefence:
								tempData._itemGrade = ItemGrade.Highest;
								break;
							}
						}
						
					}
					else
					{
						if(pair1.Value._enhanceNum < 3)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
						else
						{
							switch(index)
							{
							case EnhanceStatusIndex.PhysicalDefence:
							case EnhanceStatusIndex.MagicalDefence:
								tempData._itemGrade = ItemGrade.Highest;
								break;
							}
						}
					}
									
					// The item index follows the grade, and every rune made from this status
					// shares that grade.
					tempData._itemIndex = Util.GetEnhanceRuneItemIndexByGrade(tempData._itemGrade);

					tempData._mainStatus[0]._status = index;

					// The count is split into runes of at most five upgrades, each worth main
					// level 2 per upgrade: a count of 12 gives levels 10, 10 and 4. The merged
					// entry's count is used up, which ends the loop at 0.
					while(true)
					{
						if(pair1.Value._enhanceNum == 0)
							break;
						
						if(pair1.Value._enhanceNum > 5)
						{
							tempData._mainStatus[0]._level = 10;
							pair1.Value._enhanceNum -= 5;
						}
						else
						{
							tempData._mainStatus[0]._level = pair1.Value._enhanceNum * 2;
							pair1.Value._enhanceNum = 0;
						}
						
						enhanceNum++;
						
						tempData._supportStatus[0]._level = 0;
						tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
						EnhanceStatusIndex supportStatus = EnhanceStatusIndex.None;
						
						// A rune gets a random support status at level 2 only when
						// Util.IsSuccessChance(5.0f) succeeds; otherwise the support stays None.
						if(Util.IsSuccessChance(5.0f))
						{
							supportStatus = Util.GetRandomEnhanceStatus();
							tempData._supportStatus[0]._status = supportStatus;
							tempData._supportStatus[0]._level = 2;
						}
						
						// Runes up to the grade's _enhanceNum go into equip slots 0, 1 and so on;
						// later ones go to the inventory. With an _enhanceNum of 2 and three
						// runes, two are equipped and one is added to enhanceRuneData.
						if(enhanceNum <= unitScript._gradeScript[unitData.grade - 1]._enhanceNum)
						{
							Equip(pair.Key, enhanceNum - 1, tempData);
						}
						else
						{
							UserInfo.Instance.enhanceRuneData.AddEnhanceRune(tempData);
						}
					}					
				}
			}
			tempData = null;
			enhanceStatusInfo.Clear();
		}
		
		// The flag is stored only after every unit is processed.
		SaveCompleteTransEnhance();
	}

	/// <summary>
	/// Same grading and splitting limited to TurnSpeed totals, without the defence case; every rune
	/// made goes to the rune inventory and nothing is equipped.
	/// </summary>
	public void CheckTransTurnSpeedEnhanceSystem()
	{
		if(LoadCompleteTransTurnSpeedEnhance())
			return;
		
		Dictionary<StatusIndex, EnhanceSkill> enhanceStatusInfo = new Dictionary<StatusIndex, EnhanceSkill>();
		
		foreach(KeyValuePair<int, UnitSaveData> pair in m_unitList)
		{
			UnitScript unitScript = ScriptManager.Instance.GetUnitScript(pair.Key);
			UnitSaveData unitData = pair.Value;
			
			for(int index = 0; index < unitData.enhanceSkillList._enhanceList.Length; ++index)
			{
				EnhanceSkill skill = unitData.enhanceSkillList._enhanceList[index];
				if(skill == null)
					continue;
				
				if(!enhanceStatusInfo.ContainsKey(skill._index))
				{
					EnhanceSkill tempSkill = new EnhanceSkill();
					enhanceStatusInfo.Add(skill._index, tempSkill);
				}
				
				enhanceStatusInfo[skill._index]._enhanceNum += skill._enhanceNum;
				enhanceStatusInfo[skill._index]._value += skill._value;
			}
			
			EnhanceRuneSaveData tempData = new EnhanceRuneSaveData();
			tempData._mainStatus[0] = new EnhanceRuneStatusData();
			tempData._supportStatus[0] = new EnhanceRuneStatusData();
			
			foreach(KeyValuePair<StatusIndex, EnhanceSkill> pair1 in enhanceStatusInfo)
			{
				tempData._mainStatus[0]._level = 0;
				tempData._mainStatus[0]._status = EnhanceStatusIndex.None;
				tempData._supportStatus[0]._level = 0;
				tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
				
				EnhanceStatusIndex index = Util.ChangeEnhanceStatusIndexToStatusIndex(pair1.Key);
				
				EnhanceSkillScript script = ScriptManager.Instance.GetEnhanceSkillScript(index);

				float limitMax = 0;
				float limitMin = 0;	

				// Only TurnSpeed passes; the other statuses belong to CheckTransEnhanceSystem.
				if(index != EnhanceStatusIndex.TurnSpeed)
				{
				}
				else
				{
					limitMax = script._max * 2 * pair1.Value._enhanceNum;
					limitMin = script._min * 2 * pair1.Value._enhanceNum;
					
					if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.49f))
					{
						tempData._itemGrade = ItemGrade.Normal;
					}
					else if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.84f))
					{
						tempData._itemGrade = ItemGrade.High;
					}
					else
					{
						tempData._itemGrade = ItemGrade.Highest;
					}

					int enableFourCorner = 16;
					if(unitScript._maxGrade == 4)
						enableFourCorner += 5;
					
					if(unitData.enhanceSkillList._currNum < enableFourCorner)
					{
						if(pair1.Value._enhanceNum < 5)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
					}
					else
					{
						if(pair1.Value._enhanceNum < 3)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
					}
					
					tempData._itemIndex = Util.GetEnhanceRuneItemIndexByGrade(tempData._itemGrade);
					
					tempData._mainStatus[0]._status = index;
					while(true)
					{
						if(pair1.Value._enhanceNum == 0)
							break;
						
						if(pair1.Value._enhanceNum > 5)
						{
							tempData._mainStatus[0]._level = 10;
							pair1.Value._enhanceNum -= 5;
						}
						else
						{
							tempData._mainStatus[0]._level = pair1.Value._enhanceNum * 2;
							pair1.Value._enhanceNum = 0;
						}
						
						tempData._supportStatus[0]._level = 0;
						tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
						EnhanceStatusIndex supportStatus = EnhanceStatusIndex.None;
						
						if(Util.IsSuccessChance(5.0f))
						{
							supportStatus = Util.GetRandomEnhanceStatus();
							tempData._supportStatus[0]._status = supportStatus;
							tempData._supportStatus[0]._level = 2;
						}

						UserInfo.Instance.enhanceRuneData.AddEnhanceRune(tempData);						
					}					
				}
			}
			tempData = null;
			enhanceStatusInfo.Clear();
		}
		
		// Both TurnSpeed flags are set here, so once this pass has run
		// CheckTransTurnSpeedEnhance2System returns at once.
		SaveCompleteTransTurnSpeedEnhance();
		SaveCompleteTransTurnSpeedEnhance2();
	}

	/// <summary>
	/// Guarded by the second TurnSpeed flag, it looks only at units that have TurnSpeed upgrades
	/// and turns their other statuses into inventory runes with the same grading and splitting.
	/// </summary>
	public void CheckTransTurnSpeedEnhance2System()
	{
		if(LoadCompleteTransTurnSpeedEnhance2())
			return;
		
		Dictionary<StatusIndex, EnhanceSkill> enhanceStatusInfo = new Dictionary<StatusIndex, EnhanceSkill>();
		
		foreach(KeyValuePair<int, UnitSaveData> pair in m_unitList)
		{
			UnitScript unitScript = ScriptManager.Instance.GetUnitScript(pair.Key);
			UnitSaveData unitData = pair.Value;
			
			for(int index = 0; index < unitData.enhanceSkillList._enhanceList.Length; ++index)
			{
				EnhanceSkill skill = unitData.enhanceSkillList._enhanceList[index];
				if(skill == null)
					continue;
				
				if(!enhanceStatusInfo.ContainsKey(skill._index))
				{
					EnhanceSkill tempSkill = new EnhanceSkill();
					enhanceStatusInfo.Add(skill._index, tempSkill);
				}
				
				enhanceStatusInfo[skill._index]._enhanceNum += skill._enhanceNum;
				enhanceStatusInfo[skill._index]._value += skill._value;
			}

			// A unit with no TurnSpeed upgrade is skipped, and the pass goes on with the next one.
			if(!enhanceStatusInfo.ContainsKey(StatusIndex.TurnSpeed))
			{
				enhanceStatusInfo.Clear();
				continue;
			}
			
			EnhanceRuneSaveData tempData = new EnhanceRuneSaveData();
			tempData._mainStatus[0] = new EnhanceRuneStatusData();
			tempData._supportStatus[0] = new EnhanceRuneStatusData();
			
			foreach(KeyValuePair<StatusIndex, EnhanceSkill> pair1 in enhanceStatusInfo)
			{
				tempData._mainStatus[0]._level = 0;
				tempData._mainStatus[0]._status = EnhanceStatusIndex.None;
				tempData._supportStatus[0]._level = 0;
				tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
				
				EnhanceStatusIndex index = Util.ChangeEnhanceStatusIndexToStatusIndex(pair1.Key);
				
				EnhanceSkillScript script = ScriptManager.Instance.GetEnhanceSkillScript(index);
				
				float limitMax = 0;
				float limitMin = 0;	
				
				// Here TurnSpeed is the status that makes no rune.
				if(index == EnhanceStatusIndex.TurnSpeed)
				{
				}
				else
				{
					limitMax = script._max * 2 * pair1.Value._enhanceNum;
					limitMin = script._min * 2 * pair1.Value._enhanceNum;
					
					if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.49f))
					{
						tempData._itemGrade = ItemGrade.Normal;
					}
					else if(pair1.Value._value <= limitMin + ((limitMax - limitMin) * 0.84f))
					{
						tempData._itemGrade = ItemGrade.High;
					}
					else
					{
						tempData._itemGrade = ItemGrade.Highest;
					}
					
					int enableFourCorner = 16;
					if(unitScript._maxGrade == 4)
						enableFourCorner += 5;
					
					if(unitData.enhanceSkillList._currNum < enableFourCorner)
					{
						if(pair1.Value._enhanceNum < 5)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
					}
					else
					{
						if(pair1.Value._enhanceNum < 3)
						{
							tempData._itemGrade = ItemGrade.Normal;
						}
					}
					
					tempData._itemIndex = Util.GetEnhanceRuneItemIndexByGrade(tempData._itemGrade);
					
					tempData._mainStatus[0]._status = index;
					while(true)
					{
						if(pair1.Value._enhanceNum == 0)
							break;
						
						if(pair1.Value._enhanceNum > 5)
						{
							tempData._mainStatus[0]._level = 10;
							pair1.Value._enhanceNum -= 5;
						}
						else
						{
							tempData._mainStatus[0]._level = pair1.Value._enhanceNum * 2;
							pair1.Value._enhanceNum = 0;
						}
						
						tempData._supportStatus[0]._level = 0;
						tempData._supportStatus[0]._status = EnhanceStatusIndex.None;
						EnhanceStatusIndex supportStatus = EnhanceStatusIndex.None;
						
						if(Util.IsSuccessChance(5.0f))
						{
							supportStatus = Util.GetRandomEnhanceStatus();
							tempData._supportStatus[0]._status = supportStatus;
							tempData._supportStatus[0]._level = 2;
						}
						
						// Runes go to the inventory only; the unit's equip data is not touched.
						UserInfo.Instance.enhanceRuneData.AddEnhanceRune(tempData);						
					}					
				}
			}
			tempData = null;
			enhanceStatusInfo.Clear();
		}
		
		// Stores only its own flag.
		SaveCompleteTransTurnSpeedEnhance2();
	}
}
