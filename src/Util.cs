using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Helpers shared by the whole game: the save store, name to index lookups and text helpers.
/// </summary>
public static class Util
{
    // 저장.
    #region
    /// <summary>
    /// Keeps a binary-serialised copy of the object in PlayerPrefs as base64 text.
    /// </summary>
    public static void SaveBinaryFormat(string key, object data)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        using (MemoryStream stream = new MemoryStream())
        {
            formatter.Serialize(stream, data);
            PlayerPrefs.SetString(key, Convert.ToBase64String(stream.ToArray()));
        }
    }

    /// <summary>
    /// Returns a fresh copy of what was saved under the key, or null when nothing is saved.
    /// </summary>
    public static object LoadBinaryFormat(string key)
    {
        if (!IsBinaryFormat(key))
            return null;

        BinaryFormatter formatter = new BinaryFormatter();
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString(key))))
        {
            return formatter.Deserialize(stream);
        }
    }

    public static void DeleteBinaryFormat(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static bool IsBinaryFormat(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    #endregion
    // 저장.

    /// <summary>
    /// Creates an object of the named class when that class is a T; otherwise obj stays as it was.
    /// </summary>
    public static void CreateInstanceToString<T>(ref T obj, string className)
    {
        Type type = Type.GetType(className);
        if (type != null && typeof(T).IsAssignableFrom(type))
            obj = (T)Activator.CreateInstance(type);
    }

    // 이름을 인덱스로. 없는 이름은 0.
    #region
    public static int ChangeFromUnitNameToUnitIndex(string name)
    {
        UnitScript script = ScriptManager.Instance.GetUnitScriptByUnitIndexName(name);
        return script != null ? script._unitIndex : 0;
    }

    public static int ChangeFromItemNameToItemIndex(string name)
    {
        ItemScript script = ScriptManager.Instance.GetItemScriptByIndexName(name);
        return script != null ? script._itemIndex : 0;
    }

    public static int ChangeFromQuestNameToQuestIndex(string name)
    {
        QuestScript script = ScriptManager.Instance.GetQuestScriptByIndexName(name);
        return script != null ? script._questIndex : 0;
    }

    public static int ChangeFromStageNameToStageIndex(string name)
    {
        StageScript script = ScriptManager.Instance.GetStageScriptByIndexName(name);
        return script != null ? script._stageIndex : 0;
    }
    #endregion
    // 이름을 인덱스로.

    // 숫자.
    #region
    // 올림.
    public static int Upper(float value)
    {
        return (int)Math.Ceiling(value);
    }

    // 내림.
    public static int Lower(float value)
    {
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// An int between min and max, both included.
    /// </summary>
    public static int GetRandomIntValue(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }

    // min 이상 max 이하.
    public static float GetRandomFloatValue(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// True with the given chance in percent, e.g. 5.0f succeeds about once in twenty calls.
    /// </summary>
    public static bool IsSuccessChance(float percent)
    {
        return UnityEngine.Random.Range(0f, 100f) < percent;
    }
    #endregion
    // 숫자.

    // 능력치.
    #region
    /// <summary>
    /// The unit's stats at its level and grade from the balance table. The battle unit (first
    /// argument, null outside a battle) is not read.
    /// </summary>
    public static UnitStatus CalcStatus(Unit unit, TeamIndex teamIndex, int unitIndex, int level, int grade)
    {
        UnitStatus status = new UnitStatus();
        status._unitScript = ScriptManager.Instance.GetUnitScript(unitIndex);
        status.SetStatusData(ScriptManager.Instance.GetLevelData(unitIndex, grade).GetLevelData(level));
        return status;
    }

    // 같은 이름의 강화 능력치. (이름과 달리 StatusIndex 를 EnhanceStatusIndex 로 바꾼다.)
    public static EnhanceStatusIndex ChangeEnhanceStatusIndexToStatusIndex(StatusIndex index)
    {
        return (EnhanceStatusIndex)Enum.Parse(typeof(EnhanceStatusIndex), index.ToString());
    }

    // 강화석 아이템: 일반 EnhanceRune1, 고급 EnhanceRune2, 최고급 EnhanceRune3.
    public static int GetEnhanceRuneItemIndexByGrade(ItemGrade grade)
    {
        return ChangeFromItemNameToItemIndex(string.Format("EnhanceRune{0}", (int)grade));
    }

    // None 과 Max 를 뺀 강화 능력치 하나.
    public static EnhanceStatusIndex GetRandomEnhanceStatus()
    {
        return (EnhanceStatusIndex)UnityEngine.Random.Range((int)EnhanceStatusIndex.MaxHealthPoint, (int)EnhanceStatusIndex.Max);
    }
    #endregion
    // 능력치.

    // 전투.
    #region
    // 플레이어 편: PLAYER 와 NPC.
    public static bool IsPlayerTeam(TeamIndex teamIndex)
    {
        return teamIndex == TeamIndex.PLAYER || teamIndex == TeamIndex.NPC;
    }

    // 적 편: ENEMY 와 ENEMYNPC.
    public static bool IsEnemyTeam(TeamIndex teamIndex)
    {
        return teamIndex == TeamIndex.ENEMY || teamIndex == TeamIndex.ENEMYNPC;
    }

    /// <summary>
    /// The point at t (0..1) on the curve from p0 to p2 that p1 pulls toward: (1-t)²p0 + 2(1-t)t p1 + t²p2.
    /// </summary>
    public static Vector3 Bezier3(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        float u = 1.0f - t;
        return p0 * (u * u) + p1 * (2.0f * u * t) + p2 * (t * t);
    }

    /// <summary>
    /// The angle from a to b on the ground (x, z), counter-clockwise, 0 to 360 degrees (or in radians).
    /// </summary>
    public static double GetDegreeBetweenTwoVectors(Vector3 a, Vector3 b, bool radian)
    {
        double angle = Math.Atan2(b.z, b.x) - Math.Atan2(a.z, a.x);
        if (angle < 0)
            angle += Math.PI * 2;
        return radian ? angle : angle * 180.0 / Math.PI;
    }

    // 이름으로 자식을 찾는다. 손자 아래까지. 없으면 null.
    public static Transform GetTransformByName(Transform root, string name)
    {
        foreach (Transform child in root)
        {
            Transform found = child.name == name ? child : GetTransformByName(child, name);
            if (found)
                return found;
        }
        return null;
    }

    /// <summary>
    /// The end condition of that type, named type + "EndCondition"; None (or a type with no class)
    /// gives the base condition, which never holds.
    /// </summary>
    public static GameEndCondition CreateGameEndConditionClass(GameEndConditionType type)
    {
        GameEndCondition condition = new GameEndCondition();
        CreateInstanceToString<GameEndCondition>(ref condition, type + "EndCondition");
        return condition;
    }

    /// <summary>
    /// The unit's picture at that grade: "{index name}_{n}" for the highest image n up to the
    /// grade that the unit has, e.g. PlayerAttacker with Image1 and Image2 at grade 4 gives
    /// "PlayerAttacker_2".
    /// </summary>
    public static string FindEvolutionImage(UnitScript unitScript, int grade)
    {
        int image = 1;
        for (int i = 1; i < grade && i < unitScript._haveImage.Length; i++)
        {
            if (unitScript._haveImage[i])
                image = i + 1;
        }
        return string.Format("{0}_{1}", unitScript._unitIndexName, image);
    }
    #endregion
    // 전투.

    // 레벨 상한: 등급마다 10, 1등급이 20.
    public static int GetMaxLevel(UnitSaveData saveData)
    {
        return saveData.grade * 10 + 10;
    }

    // 유닛 종류 아이콘의 스프라이트 이름.
    public static string GetTypeSpriteName(UnitType unitType)
    {
        return string.Format("Type_{0}", unitType);
    }

    /// <summary>
    /// True when the text's placeholders do not match the number of arguments, e.g. "{0} / {1}"
    /// with one argument.
    /// </summary>
    public static bool CheckStringArgument(string text, int numArgument)
    {
        int numPlaceholder = 0;
        while (text.Contains("{" + numPlaceholder + "}"))
            ++numPlaceholder;
        return numPlaceholder != numArgument;
    }

    // 스탯(StatusIndex)과 룬 능력치(EnhanceStatusIndex)의 이름. 둘은 같은 글을 쓴다.
    public static string StatusIndexToString(Enum index)
    {
        return ScriptManager.Instance.GetText(index.ToString());
    }

    // UI 그리드.
    #region
    /// <summary>
    /// Puts the object under the grid at the grid's scale; the grid lays it out when repositioned.
    /// </summary>
    public static void AddGridChild(GameObject obj, UIGrid grid)
    {
        obj.transform.parent = grid.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A button in the grid, named name and showing text; a click calls functionName on target
    /// with the button's object.
    /// </summary>
    public static CustomButton AddGridButton(UIGrid grid, string name, string text, GameObject target, string functionName)
    {
        GameObject obj = ResourceManager.Instance.ClonePrefab("CustomButton");
        obj.name = name;
        CustomButton button = obj.GetComponent<CustomButton>();
        button.m_text.SetText(text);
        button.m_target = target;
        button.m_functionName = functionName;
        AddGridChild(obj, grid);
        return button;
    }

    /// <summary>
    /// Destroys the grid's children and detaches them at once, so the grid is empty before the
    /// end of the frame.
    /// </summary>
    public static void RemoveGridChild(UIGrid grid)
    {
        foreach (Transform child in grid.transform)
            GameObject.Destroy(child.gameObject);
        grid.transform.DetachChildren();
    }

    // 드래그 패널을 처음 위치로 되돌린다.
    public static void ResetDragPanelPosition(UIPanel panel)
    {
        panel.transform.localPosition = Vector3.zero;
    }
    #endregion
    // UI 그리드.

    // 씬의 UI 루트: 먼저 켜진 루트. 로딩 화면이 만드는 루트는 그 뒤에 켜진다.
    public static UIRoot GetUiRoot()
    {
        return UIRoot.list[0];
    }
}
