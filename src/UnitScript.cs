/*
 * Loads unit definitions from an XML text resource into UnitScript objects and indexes each unit
 * three ways: by number, by index name and by category. LoadUnitScript walks the children of ROOT
 * and passes each to LoadXmlData. LoadXmlData resets a fresh unit to defaults and reads its
 * attributes, then sends DetailInfo nodes to LoadDetailData and GradeData_N nodes to
 * LoadGradeData. Per-grade data lives in UnitGradeScript entries that GetSkillIndex and
 * GetSkillIndexList read by a 1-based grade. Reset creates those entries, so it must run before
 * CopyData or any grade access.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class UnitScript
{
    public int _unitIndex;
    public string _unitIndexName;
    public string _unitName;
    public bool _combination;
    public bool _soulStone;
    public int _startGrade;
    public int _maxGrade;
    public int _potentialGrade;
    public UnitType _unitType;
    public int _startLevel;
    public UnitWeapon _left;
    public UnitWeapon _right;
    public Gender _gender;
    public UnitCategory1 _category1;
    public AiType _aiType;

    /// <summary>
    /// One flag per image slot, indexed by UnitImageIndex; Reset turns on only Image1, and the
    /// Image1 to Image6 detail attributes can override each flag.
    /// </summary>
    public bool[] _haveImage = new bool[6];
    /// <summary>
    /// One entry per grade, where grade g is stored at g - 1, so grades 1 to 6 are valid. The array
    /// starts with null entries; Reset fills it.
    /// </summary>
    public UnitGradeScript[] _gradeScript = new UnitGradeScript[6];

    public UnitScript()
    {

    }

    /// <summary>
    /// Sets the defaults that apply whenever the XML omits an attribute, for example start grade 1,
    /// max and potential grade 4, start level 1 and every enum set to None.
    /// </summary>
    public void Reset()
    {
        _unitIndex = 0;
        _unitIndexName = string.Empty;
        _unitName = string.Empty;

        _combination = false;
        _soulStone = false;
        _startGrade = 1;
        _maxGrade = 4;
        _potentialGrade = 4;
        _unitType = UnitType.None;
        _startLevel = 1;
        _left = UnitWeapon.None;
        _right = UnitWeapon.None;
        _gender = Gender.None;
        _category1 = UnitCategory1.None;
        _aiType = AiType.None;

        for (int i = 0; i < _haveImage.Length; i++)
        {
            if (i == (int)UnitImageIndex.Image1)
            {
                _haveImage[i] = true;
            }
            else
            {
                _haveImage[i] = false;
            }
        }

        // Each grade gets a new, zeroed UnitGradeScript, so this array is not shared with another
        // unit and CopyData can later copy into these entries.
        for (int i = 0; i < _gradeScript.Length; i++)
        {
            UnitGradeScript data = new UnitGradeScript();
            data.Reset();
            _gradeScript[i] = data;
        }
    }

    /// <summary>
    /// grade is 1-based; a grade outside 1 to 6 throws IndexOutOfRangeException instead of
    /// returning 0. Example: grade 2 reads _gradeScript[1]._skillIndex[(int)index].
    /// </summary>
    public int GetSkillIndex(SkillSlotIndex index, int grade, bool enemy)
    {
        // 적인 경우에는 인덱스 필터링을 하지 않는다
        // 플레이어인경우에는 슬롯이 10개만 동작이 되는데, 이 경우 스킬이 10개 초과인경우 0을 반환
        if (!enemy && (int)index > 10)
        {
            // A player slot whose numeric value is above 10 always yields 0 here, whatever the
            // data holds; enemies skip this check and can read any of the 15 slots.
            return 0;
        }

        UnitGradeScript data = _gradeScript[grade - 1];
        // This is null only on a unit whose Reset never ran, because the constructor leaves the
        // grade entries unset.
        if (data == null)
        {
            return 0;
        }

        return data._skillIndex[(int)index];
    }

    public int[] GetSkillIndexList(int grade)
    {
        UnitGradeScript data = _gradeScript[grade - 1];
        if (data == null)
        {
            return null;
        }

        // The unit's own array is returned, not a copy, so a caller that writes into it changes
        // the loaded data.
        return data._skillIndex;
    }

    /// <summary>
    /// Copies value by value into this unit's existing arrays and grade entries, so the two units
    /// share no array afterwards; this unit must have been Reset first, or the grade loop meets
    /// null entries.
    /// </summary>
    public void CopyData(UnitScript data)
    {
        _unitIndex = data._unitIndex;
        _unitIndexName = data._unitIndexName;
        _unitName = data._unitName;

        _combination = data._combination;
        _soulStone = data._soulStone;
        _startGrade = data._startGrade;
        _maxGrade = data._maxGrade;
        _potentialGrade = data._potentialGrade;
        _unitType = data._unitType;
        _startLevel = data._startLevel;
        _left = data._left;
        _right = data._right;
        _gender = data._gender;
        _category1 = data._category1;
        _aiType = data._aiType;

        for (int i = 0; i < _haveImage.Length; i++)
        {
            _haveImage[i] = data._haveImage[i];
        }

        for (int i = 0; i < _gradeScript.Length; i++)
        {
            _gradeScript[i].CopyData(data._gradeScript[i]);
        }
    }

    /// <summary>
    /// The three collections are filled, not cleared, so loading into collections that already hold
    /// a unit with the same index or index name makes Dictionary.Add throw.
    /// </summary>
    public static void LoadUnitScript(string fileName, Dictionary<int, UnitScript> list, SortedDictionary<string, UnitScript> listByIndexName, Dictionary<UnitCategory1, List<UnitScript>> listByCategory)
    {
        TextAsset textAsset = Resources.Load(fileName) as TextAsset;

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, the parser does not fetch external DTDs or entities that the resource
        // might refer to.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(textAsset.text);

        XmlNode rootNode = xmlDocument.SelectSingleNode("ROOT");

        for (int i = 0; i < rootNode.ChildNodes.Count; i++)
        {
            XmlNode childNode = rootNode.ChildNodes[i];
            UnitScript data = LoadXmlData(childNode);
            list.Add(data._unitIndex, data);
            listByIndexName.Add(data._unitIndexName, data);
            // A category list is created the first time a unit of that category appears. Units are
            // then appended in file order.
            if (!listByCategory.ContainsKey(data._category1))
            {
                List<UnitScript> groupList = new List<UnitScript>();
                listByCategory.Add(data._category1, groupList);
            }
            listByCategory[data._category1].Add(data);
        }
    }

    private static UnitScript LoadXmlData(XmlNode node)
    {
        UnitScript data = new UnitScript();
        // Resetting first allocates the grade entries and sets the defaults, so attributes can be
        // applied in any order and missing ones keep their default values.
        data.Reset();

        for (int indexA = 0; indexA < node.Attributes.Count; indexA++)
        {
            XmlAttribute attribute = node.Attributes[indexA];

            switch (attribute.Name)
            {
                case "Index":
                    {
                        data._unitIndex = int.Parse(attribute.Value);
                        break;
                    }
                case "IndexName":
                    {
                        data._unitIndexName = attribute.Value;
                        break;
                    }
                case "StartGrade":
                    {
                        data._startGrade = int.Parse(attribute.Value);
                        break;
                    }
                case "MaxGrade":
                    {
                        data._maxGrade = int.Parse(attribute.Value);
                        break;
                    }
                case "PotentialGrade":
                    {
                        data._potentialGrade = int.Parse(attribute.Value);
                        break;
                    }
                case "Type":
                    {
                        data._unitType = (UnitType)System.Enum.Parse(typeof(UnitType), attribute.Value);
                        break;
                    }
                default:
                    {
                        // Unknown attribute names are only logged. A known attribute with a bad
                        // value still throws from int.Parse or Enum.Parse and ends the whole load.
                        Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
                        break;
                    }
            }
        }
        for (int indexA = 0; indexA < node.ChildNodes.Count; indexA++)
        {
            XmlNode childNode = node.ChildNodes[indexA];

            if (childNode.Name == "DetailInfo")
            {
                LoadDetailData(childNode, ref data);
            }
            else
            {
                int findIndex = childNode.Name.IndexOf("GradeData_");

                if (findIndex != -1)
                {
                    // Takes exactly one character after the 10-character prefix "GradeData_". For
                    // example "GradeData_3" gives grade 3; only grades 1 to 6 fit the grade array.
                    string grade = childNode.Name.Substring(findIndex + 10, 1);
                    LoadGradeData(childNode, ref data, int.Parse(grade));
                }
                else
                {
                    Debug.Log(string.Format("Invalid NodeName={0}", childNode.Name));
                }
            }
        }

        // The display name is looked up after all attributes are read, so it uses the final
        // IndexName value. ScriptManager.Instance must be ready before units load.
        data._unitName = ScriptManager.Instance.GetText(data._unitIndexName, false);

        return data;

    }
    /// <summary>
    /// Fills the detail fields of a unit that LoadXmlData has already reset. Attributes that are
    /// absent keep their Reset values, such as Image1 on and the other image flags off.
    /// </summary>
    public static void LoadDetailData(XmlNode node, ref UnitScript data)
    {
        for (int indexA = 0; indexA < node.Attributes.Count; indexA++)
        {
            XmlAttribute attribute = node.Attributes[indexA];

            switch (attribute.Name)
            {
                case "Combination":
                    {
                        data._combination = bool.Parse(attribute.Value);
                        break;
                    }
                case "SoulStone":
                    {
                        data._soulStone = bool.Parse(attribute.Value);
                        break;
                    }
                case "StartLevel":
                    {
                        data._startLevel = int.Parse(attribute.Value);
                        break;
                    }
                case "Left":
                    {
                        data._left = (UnitWeapon)System.Enum.Parse(typeof(UnitWeapon), attribute.Value);
                        break;
                    }
                case "Right":
                    {
                        data._right = (UnitWeapon)System.Enum.Parse(typeof(UnitWeapon), attribute.Value);
                        break;
                    }
                case "Gender":
                    {
                        data._gender = (Gender)System.Enum.Parse(typeof(Gender), attribute.Value);
                        break;
                    }
                case "Category1":
                    {
                        data._category1 = (UnitCategory1)System.Enum.Parse(typeof(UnitCategory1), attribute.Value);
                        break;
                    }
                case "AIType":
                    {
                        data._aiType = (AiType)System.Enum.Parse(typeof(AiType), attribute.Value);
                        break;
                    }
                case "Image1":
                    {
                        data._haveImage[(int)UnitImageIndex.Image1] = bool.Parse(attribute.Value);
                        break;
                    }
                case "Image2":
                    {
                        data._haveImage[(int)UnitImageIndex.Image2] = bool.Parse(attribute.Value);
                        break;
                    }
                case "Image3":
                    {
                        data._haveImage[(int)UnitImageIndex.Image3] = bool.Parse(attribute.Value);
                        break;
                    }
                case "Image4":
                    {
                        data._haveImage[(int)UnitImageIndex.Image4] = bool.Parse(attribute.Value);
                        break;
                    }
                case "Image5":
                    {
                        data._haveImage[(int)UnitImageIndex.Image5] = bool.Parse(attribute.Value);
                        break;
                    }
                case "Image6":
                    {
                        data._haveImage[(int)UnitImageIndex.Image6] = bool.Parse(attribute.Value);
                        break;
                    }
                default:
                    {
                        Debug.Log(string.Format("Invalid Attribute name={0}", attribute.Name));
                        break;
                    }
            }
        }
    }
    /// <summary>
    /// grade comes from the node name and picks _gradeScript[grade - 1]. Enhance and SkillSlot set
    /// the counters; any other attribute is treated as a skill slot.
    /// </summary>
    public static void LoadGradeData(XmlNode node, ref UnitScript data, int grade)
    {
        for (int indexA = 0; indexA < node.Attributes.Count; indexA++)
        {
            XmlAttribute attribute = node.Attributes[indexA];

            switch (attribute.Name)
            {
                case "Enhance":
                    {
                        data._gradeScript[grade - 1]._enhanceNum = int.Parse(attribute.Value);
                        break;
                    }
                case "SkillSlot":
                    {
                        data._gradeScript[grade - 1]._numSkillSlot = int.Parse(attribute.Value);
                        break;
                    }
                default:
                    {
                        // Unlike the other loaders, an unknown attribute name here is not logged:
                        // Enum.Parse throws unless the name is a SkillSlotIndex member or a number
                        // string, and the slot's value must be below 15 to fit _skillIndex.
                        SkillSlotIndex index = (SkillSlotIndex)System.Enum.Parse(typeof(SkillSlotIndex), attribute.Name);
                        data._gradeScript[grade - 1]._skillIndex[(int)index] = int.Parse(attribute.Value);
                        break;
                    }
            }
        }
    }
}

/// <summary>
/// Holds the data for one grade of a unit. UnitScript keeps six of these, and GetSkillIndex reads
/// their skill arrays.
/// </summary>
public class UnitGradeScript
{
    public int _enhanceNum;
    public int _numSkillSlot;
    /// <summary>
    /// Fixed at 15 slots, indexed by the integer value of SkillSlotIndex; a value of 0 appears both
    /// for an empty slot and for a player slot above 10 in GetSkillIndex.
    /// </summary>
    public int[] _skillIndex = new int[15];

    public UnitGradeScript()
    {

    }

    public void Reset()
    {
        _enhanceNum = 0;
        _numSkillSlot = 0;

        for (int i = 0; i < _skillIndex.Length; i++)
        {
            _skillIndex[i] = 0;
        }
    }

    /// <summary>
    /// Copies element by element into this object's own array, so the source and this object keep
    /// separate arrays. A null source throws.
    /// </summary>
    public void CopyData(UnitGradeScript data)
    {
        _enhanceNum = data._enhanceNum;
        _numSkillSlot = data._numSkillSlot;

        for (int i = 0; i < _skillIndex.Length; i++)
        {
            _skillIndex[i] = data._skillIndex[i];
        }
    }
}
