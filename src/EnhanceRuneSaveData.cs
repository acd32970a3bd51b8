//*************************************
// User의 강화 석에 대한 정보를 입력하는 리스트
//*************************************
using System;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class InvenSaveData
{
    private int _num;
    private int _itemIndex;

    public int num
    {
        get
        {
            return _num;
        }
        set
        {
            _num = value;
        }
    }
    public int itemIndex
    {
        get
        {
            return _itemIndex;
        }
        set
        {
            _itemIndex = value;
        }
    }
}
//*************************************
// 강화석의 상태 저장 ( 강도, 수치 )
//*************************************
[System.Serializable]
public class EnhanceRuneStatusData
{
    /// <summary>
    /// Pairs the kind of status with its level; EnhanceRuneSaveData treats a status of
    /// EnhanceStatusIndex.None as an empty slot.
    /// </summary>
    public EnhanceStatusIndex _status { get; set; }
    public int _level { get; set; }
}
//*************************************
// 강화석의 정보 저장( 아이템번호, 아이템등급, 아이템을 강화시 올라가는 수치 )
//*************************************
[System.Serializable]
public class EnhanceRuneSaveData
{
    public int _itemIndex { get; set; }
    public ItemGrade _itemGrade { get; set; }
    /// <summary>
    /// Five main slots and five support slots, where null means empty; slot 0 of the main array is
    /// the one the level checks below read.
    /// </summary>
    EnhanceRuneStatusData[] m_mainStatus = new EnhanceRuneStatusData[5];
    EnhanceRuneStatusData[] m_supportStatus = new EnhanceRuneStatusData[5];
    public EnhanceRuneStatusData[] _mainStatus
    {
        get
        {
            return m_mainStatus;
        }
    }
    public EnhanceRuneStatusData[] _supportStatus
    {
        get
        {
            return m_supportStatus;
        }
    }

    //합성의 상태가 0레벨인지.
    public bool IsLevelZero()
    {
        // Returns true when main slot 0 is empty, or when slot 0 is at level 0 and slot 1 is
        // empty; for example, slot 0 at level 0 with slot 1 filled gives false.
        if (_mainStatus[0] == null)
        {
            return true;
        }
        if (_mainStatus[0]._level == 0 && _mainStatus[1] == null)
        {
            return true;
        }
        return false;
    }
    public bool IsLevelTen()
    {
        // Only main slot 0's level counts: a level of 12 gives true, 9 gives false, and an empty
        // slot gives false.
        if (_mainStatus[0] == null)
            return false;
        if (_mainStatus[0]._level < 10)
            return false;
        return true;
    }
    //현재 합성 리스트가 합성되어있는지 아닌지 구분. ( 합성리스트에서 합성여부.. )
    public bool IsComposite()
    {
        // Needs both main slots 0 and 1 filled; the support slots are not looked at.
        if (_mainStatus[0] == null)
            return false;
        if (_mainStatus[1] == null)
            return false;
        return true;
    }

    public void Reset()
    {
        _itemIndex = 0;
        _itemGrade = ItemGrade.None;
        for (int count = 0; count < _mainStatus.Length; count++)
        {
            _mainStatus[count] = null;
        }
        for (int count = 0; count < m_supportStatus.Length; count++)
        {
            m_supportStatus[count] = null;
        }
    }
    //아이템을 복사해서 필요한 곳에 대입.
    public void Copy(EnhanceRuneSaveData copyData)
    {
        // Reset runs first so that every slot the source lacks ends up null rather than keeping an
        // old value. Each copied slot is a new EnhanceRuneStatusData, so later edits to this copy
        // leave the source alone. Source slots that are null or hold status None are skipped and
        // stay null here. The loops index the source arrays by this object's lengths, which are 5
        // for both.
        Reset();
        _itemIndex = copyData._itemIndex;
        _itemGrade = copyData._itemGrade;
        for (int count = 0; count < _mainStatus.Length; count++)
        {
            if (copyData._mainStatus[count] == null)
                continue;
            if (copyData._mainStatus[count]._status == EnhanceStatusIndex.None)
                continue;
            EnhanceRuneStatusData status = new EnhanceRuneStatusData();
            status._level = copyData._mainStatus[count]._level;
            status._status = copyData._mainStatus[count]._status;
            _mainStatus[count] = status;
        }
        for (int count = 0; count < m_supportStatus.Length; count++)
        {
            if (copyData.m_supportStatus[count] == null)
                continue;
            if (copyData.m_supportStatus[count]._status == EnhanceStatusIndex.None)
                continue;
            EnhanceRuneStatusData status = new EnhanceRuneStatusData();
            status._level = copyData.m_supportStatus[count]._level;
            status._status = copyData.m_supportStatus[count]._status;
            m_supportStatus[count] = status;
        }
    }
}
