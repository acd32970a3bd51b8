/*
 * Several of these enums are relied on by name or by numeric value, not just as labels.
 * EnhanceRuneData writes ItemGrade and EnhanceStatusIndex into backup XML by member name.
 * StatusIndex and EnhanceStatusIndex line up value for value. ActionEventMessage is the message
 * type that FFMonoBehaviourManager hands to every registered behaviour, and each message has its
 * own parameter layout.
 */
using UnityEngine;

// 게임 전체에서 쓰는 열거형과 델리게이트.

public enum LanguageIndex
{
    None,
    Korean,
    English,
    Japanese,
    Chinese_ch,
    Chinese_th,
}

// 유닛.
#region
public enum UnitType
{
    None,
    Defender,
    Attacker,
    Ranger,
    Magician,
    Healer,
    Dog,
    Structure,
}

public enum UnitWeapon
{
    None,
    Sword,
    Shield,
    Bow,
    Staff,
}

public enum Gender
{
    None,
    Male,
    Female,
}

public enum UnitCategory1
{
    None,
    Human,
    Beast,
    Undead,
    Building,
}

// 유닛의 인공지능. 잠자다(Sleep) 순찰하거나(Patrol) 지켜보다(Sight) 적을 보면 경계(Alert), 다 같이 진격(March).
public enum AiType
{
    None,
    Alert,
    March,
    Sight,
    Patrol,
    Sleep,
}

public enum UnitImageIndex
{
    Image1,
    Image2,
    Image3,
    Image4,
    Image5,
    Image6,
}

// 소울스톤 이름의 숫자가 등급이다.
public enum UnitGrade
{
    None,
    Normal,
    Rare,
    Soul,
    UltraNational,
    Unique,
    Legend,
}

public enum UnitState
{
    IDLE,
    CASTING,
    ACTION_END,
    DEAD,
}

public enum TeamIndex
{
    PLAYER,
    NPC,
    ENEMY,
    ENEMYNPC,
}

public enum TeamLineupIndex
{
    Name,
    Level,
    Grade,
}

public enum StageLineupIndex
{
    Name,
    Level,
    Grade,
}

// 스탯. MaxHealthPoint부터 Max 앞까지 BalanceStat의 열 순서이다.
public enum StatusIndex
{
    None,
    MaxHealthPoint,
    MaxManaPoint,
    PhysicalAttack,
    MagicalAttack,
    PhysicalDefence,
    MagicalDefence,
    Critical,
    CriticalDamage,
    AddDamage,
    ReduceDamage,
    Block,
    Evade,
    MovePoint,
    TurnSpeed,
    /// <summary>
    /// Max is 15, one past TurnSpeed (14), so counting from MaxHealthPoint (1) up to Max covers the
    /// fourteen stats.
    /// </summary>
    Max,
}

public enum SkillSlotIndex
{
    Start,
    Recovery,
    Attack,
    Belong1,
    Belong2,
    Belong3,
    Belong4,
    Belong5,
    Belong6,
    Belong7,
    Select1,
    Select2,
    Select3,
    Select4,
    Select5,
    /// <summary>
    /// SlotNum is 15, the number of members before it: Start, Recovery, Attack, seven Belong slots
    /// and five Select slots.
    /// </summary>
    SlotNum,
}
#endregion

// 스킬.
#region
public enum SkillType
{
    None,
    EssentialSkill,
    ConnectionSkill,
    ActiveSkill,
    PassiveSkill,
    Max,
}

public enum TargetType
{
    EnemyTarget,
    OurTeamTarget,
    SelfTarget,
    Max,
}

public enum SkillActionType
{
    NormalAttack,
    RangeAttack,
    MagicAttack,
    Heal,
    Max,
}

public enum BuffType
{
    None,
    AddStatBuff,
    AddPercentStatBuff,
    AccumStatBuff,
    AccumPercentStatBuff,
    AccumStatByMessageBuff,
    AccumPercentStatByMessageBuff,
    AddBuffByMessageBuff,
    AddBuffAroundUnitByMessageBuff,
    AddHpByMessageBuff,
    AddMpByMessageBuff,
    AddTargetStatByMessageBuff,
    InstanceHpTargetStatBuff,
    InstanceMpTargetStatBuff,
    AddStackBuff,
    DamageReflectionBuff,
    EssenceBuff,
    UseEssenceBuff,
    FixDamageBuff,
    GiveDamageBuff,
    PassiveStatBuff,
    ProvocationBuff,
    SleepBuff,
    TimeBombBuff,
    Max,
}

public enum BuffTargetIndex
{
    None,
    Self,
    Target,
    OurTeam,
    EnemyTeam,
    Max,
}

public enum TileSizeIndex
{
    Rhomboidal,
    Square,
    Line,
    Max,
}

public enum UseEssenceIndex
{
    None,
    Fire,
    Water,
    Wind,
    Max,
}

/// <summary>
/// DirectionBasic keeps one of these as a cue's kind; None is what it holds until Init is called.
/// </summary>
public enum DirectionIndex
{
    None,
    Effect,
    Sound,
    Event,
    LTrail,
    RTrail,
}

public enum EffectAttachIndex
{
    None,
    Attacker,
    AttackerAttach,
    Defender,
    DefenderAttach,
    Weapon,
    WeaponAttach,
}
#endregion

// 아이템.
#region
public enum ItemType
{
    None,
    Goods,
    SoulStone,
    SkillBook,
    EnhanceRune,
    Ticket,
}

public enum ItemDropType
{
    None,
    Grade1,
    Grade2,
    Grade3,
}

public enum ItemActionType
{
    None,
    VipTicket,
}

/// <summary>
/// EnhanceRuneData writes a rune's grade into backup XML with ToString and reads it back with
/// Enum.Parse, so renaming a member makes backups written with the old name fail to load.
/// </summary>
public enum ItemGrade
{
    None,
    Normal,
    High,
    Highest,
}

// 룬 능력치. 스탯과 같은 이름을 쓴다.
public enum EnhanceStatusIndex
{
    None,
    /// <summary>
    /// Each member has the same numeric value as its StatusIndex namesake (MaxHealthPoint 1 through
    /// Max 15), and rune statuses are saved to backup XML by name, so both the order and the names
    /// must be kept.
    /// </summary>
    MaxHealthPoint,
    MaxManaPoint,
    PhysicalAttack,
    MagicalAttack,
    PhysicalDefence,
    MagicalDefence,
    Critical,
    CriticalDamage,
    AddDamage,
    ReduceDamage,
    Block,
    Evade,
    MovePoint,
    TurnSpeed,
    Max,
}

public enum ShopCategory
{
    None,
    Gold,
    Soul,
    Crystal,
    Item,
    Package,
    Event,
    Special,
}
#endregion

// 스테이지, 퀘스트, 업적.
#region
public enum StageType
{
    None,
    Story,
    CleanupMyst,
    Masu,
    Training,
}

/// <summary>
/// Normal comes first, so it is the default value 0, which is also what ChanceManager starts with.
/// </summary>
public enum StageDifficult
{
    Normal,
    Normal2,
    Hard,
    Hard2,
    Hell,
}

public enum QuestType
{
    None,
    Main,
    Story,
    Daily,
}

public enum AchiveIndex
{
    None,
    TutorialClear,
    StageClear,
    Max,
}

// 전투 승패 조건: 정해진 유닛이 죽는다, 정해진 턴이 지난다.
public enum GameEndConditionType
{
    None,
    DeadUnit,
    TurnOver,
}

// 입력창이 받는 값.
public enum InputBoxIndex
{
    None,
    PlayerName,
}

public enum DialogSelectIndex
{
    None,
}

public enum BattleSpeed
{
    Normal,
    Fast,
}

public enum MapTerrain
{
    None,
    Brick01,
    Brick02,
    Grass01,
    Sand01,
    Water01,
}
#endregion

// 게임 이벤트 메시지.
public enum ActionEventMessage
{
    None,
    AddTeamMate,
    AllEnemyTeamDead,
    AllPlayerTeamDead,
    ChangeDay,
    ChatSkip,
    ClickButton,
    ClickMessageOKButton,
    ClickTile,
    CompleteArbeit,
    CompleteInputPanel,
    CompleteQuest,
    CompleteStage,
    /// <summary>
    /// DeadUnitEndCondition reads the third parameter of this message as the unit index to compare.
    /// </summary>
    DeadEnd,
    EndBattle,
    /// <summary>
    /// EffectSprite sends this with no parameters once its fade reaches the end.
    /// </summary>
    EndChatEffect,
    EndSelectButton,
    EndTalkDialog,
    FailStage,
    /// <summary>
    /// EnhanceRuneData sends this with the rune's item index and a count of 1 each time it stores a
    /// rune.
    /// </summary>
    GainItem,
    Gen,
    JoinActionEnd,
    RecieveQuestReward,
    ReviewEnd,
    // 선택창에서 고른 버튼. EndSelectButton 바로 뒤에 온다.
    SelectButton1,
    SelectButton2,
    SelectButton3,
    SelectButton4,
    SelectButton5,
    UnitLevelUp,
    UseItem,
    Max,
}

// 팀원 화면의 하위 패널이 쓰는 델리게이트.
public delegate bool DelegateIsPlayer();
/// <summary>
/// EnhancePanel and EvolutionPanel keep the delegate passed to OpenPanel and call it from Exit to
/// hand control back to the team screen.
/// </summary>
public delegate void DelegateEnhanceExit();
public delegate void DelegateEvolutionExit();
public delegate void DelegateRebirthExit();
public delegate void DelegateSkillExit();

// 전투의 배치 아이콘에서 유닛을 고를 때.
public delegate void DelegateUnitSelect(int unitIndex);

// 연구소의 룬 아이콘을 누를 때: 누른 아이콘과 그 룬의 보관함 번호.
public delegate void ClickEnhanceRuneIcon(EnhanceRuneIcon currIcon, int arrayIndex);
// 아이템 아이콘을 누를 때.
public delegate void ClickItemIcon(ItemIcon currIcon);
