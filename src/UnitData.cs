/*
 * Defines the serializable records for a unit's saved state: identity, level and grade, stamina,
 * HP, 15 skill slots, an enhancement list and a set of counters. It also defines a six-slot rune
 * equipment holder and the small skill and enhancement records these contain. The values are
 * public fields, and most are exposed again through read-only properties. In UnitSaveData, exp is
 * the only property with a setter.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
[System.Serializable]
public class UnitSaveData
{
    public string _name;

    public int _unitIndex;
    /// <summary>
    /// Level, grade, max grade and max HP default to 1, while the other numbers start at 0.
    /// </summary>
    public int _level = 1;
    public int _exp;
    public int _grade = 1;
    public int _maxGrade = 1;

    //스테미나 정보.
    public int _currStamina;
    public int _maxStamina;
    public TimeData _lastStaminaTime;

    //체력 정보
    public int _currHp;
    public int _maxHp = 1;

    //스킬 정보
    public int _selectSkillnum;

    /// <summary>
    /// Fifteen skill slots whose entries stay null until assigned.
    /// </summary>
    public SkillSaveData[] _skillListInfo = new SkillSaveData[15];

    //보유한 강화리스트
    public EnhanceSkillList _enhanceSkillList = new EnhanceSkillList();

    ////////////////////////로그인 이후의 체크 프로퍼티 ㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡ
    //이름
    public string name
    {
        get
        {
            return _name;
        }
    }
    //종류..
    public int unitIndex
    {
        get
        {
            return _unitIndex;
        }
    }
    //레벨.
    public int level
    {
        get
        {
            return _level;
        }
    }
    //경험치
    public int exp
    {
        get
        {
            return _exp;
        }
        // The only setter here; other values change by writing the public fields directly.
        set
        {
            _exp = value;
        }
    }
    //등급
    public int grade
    {
        get
        {
            return _grade;
        }
    }
    //최대 등급
    public int maxGrade
    {
        get
        {
            return _maxGrade;
        }
    }

    //스테미나
    public int currStamina
    {
        get
        {
            return _currStamina;
        }
    }
    public int maxStamina
    {
        get
        {
            return _maxStamina;
        }
    }
    public TimeData lastStaminaTime
    {
        get
        {
            return _lastStaminaTime;
        }
    }

    //체력
    public int currHp
    {
        get
        {
            return _currHp;
        }
    }
    public int maxHp
    {
        get
        {
            return _maxHp;
        }
    }

    //액티브 슬롯 번호
    public int selectSkillNum
    {
        get
        {
            return _selectSkillnum;
        }
    }
    public EnhanceSkillList enhanceSkillList
    {
        get
        {
            return _enhanceSkillList;
        }
    }
    public SkillSaveData[] skillListInfo
    {
        get
        {
            return _skillListInfo;
        }
    }
    /// <summary>
    /// 전체 배틀 횟수
    /// </summary>
    public int _numBattle;
    public int _numVictory;
    /// <summary>
    /// 캐릭터 패배 횟수
    /// </summary>
    public int _numLose;

    //강화석 - 등급 상향.
    public int _numEnhance;

    public int _numCompleteArbeit;

    public int _connectionPoint;

    public TimeData _remainJoinTime;

    public int _numGiveupArbeit;


    //완료율 - 캐릭터 스킬 보기
    public int _numLearnSkill;   //팀 스킬 배우기
    public int _numStrengthenSkill; //팀 스킬 강화

    public int numBattle
    {
        get
        {
            return _numBattle;
        }
    }
    public int numVictory
    {
        get
        {
            return _numVictory;
        }
    }
    public int numLose
    {
        get
        {
            return _numLose;
        }
    }
    public int numEnhance
    {
        get
        {
            return _numEnhance;
        }
    }
    public int numCompleteArbeit
    {
        get
        {
            return _numCompleteArbeit;
        }
    }
    public int connectionPoint
    {
        get
        {
            return _connectionPoint;
        }
    }
    public TimeData remainJoinTime
    {
        get
        {
            return _remainJoinTime;
        }
    }
    public int numGiveupArbeit
    {
        get{
            return _numGiveupArbeit;
        }
    }
    public int numLearnSkill
    {
        get
        {
            return _numLearnSkill;
        }
    }
    public int numStrengthenSkill
    {
        get
        {
            return _numStrengthenSkill;
        }
    }
    //////////////////////////////////////////////////////////////로그인 이후의 체크 프로퍼티 ㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡ
}
/// <summary>
/// Holds six rune slots that start null. The property returns the array itself, so callers fill and
/// clear slots through it.
/// </summary>
[System.Serializable]
public class EquipData
{
    //User의 착용 장비
    private EnhanceRuneSaveData[] m_enhanceRuneData = new EnhanceRuneSaveData[6];

    public EnhanceRuneSaveData[] _equipData
    {
        get
        {
            return m_enhanceRuneData;
        }
    }
}
[System.Serializable]
public class EnhanceSkillList
{
    public int _currNum;
    public int _enhanceNum; //최대 강화 가능 요소수.

    /// <summary>
    /// The array always has 10 entries, whatever _enhanceNum holds.
    /// </summary>
    public EnhanceSkill[] _enhanceList = new EnhanceSkill[10];
}
[System.Serializable]
public class EnhanceSkill
{
    public StatusIndex _index;
    public int _enhanceNum;
    public float _value;
}
/// <summary>
/// Pairs a slot index with the skill placed there and that skill's level.
/// </summary>
[System.Serializable]
public class SkillSaveData
{
    public SkillSlotIndex _slotIndex;
    public int _skillIndex;
    public int _level;
}
