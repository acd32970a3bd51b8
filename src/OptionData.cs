/*
 * Holds the sound and music switches, the battle speed and the enemy-battle skip setting in one
 * OptionSaveData object, stored through Util.SaveBinaryFormat under the key "OptionSaveData".
 * FirstSettingAfterPlay must run first, because it loads or creates that object and the properties
 * read from it. Every property assignment writes the whole object back to storage.
 */
using UnityEngine;
using System.Xml;

public class OptionData
{
    private OptionSaveData m_saveData;

    public OptionData() { }


    /// <summary>
    /// On first run nothing is stored, so music and sound both default to on and are saved at once.
    /// In either case the stored switches are then applied to SoundManager.
    /// </summary>
    public void FirstSettingAfterPlay()
    {
        m_saveData = LoadOptionData();
        if (m_saveData == null)
        {
            m_saveData = new OptionSaveData();
            m_saveData._onMusic = true;
            m_saveData._onSound = true;
            SaveOptionData(m_saveData);
        }

        SoundManager.Instance.SoundOnOff(m_saveData._onSound);
        SoundManager.Instance.MusicOnOff(m_saveData._onMusic);
    }

    /// <summary>
    /// Save / Load 옵션 
    /// </summary>
    public void GoogleSaveData(ref XmlDocument doc, ref XmlNode rootNode)
    {
    }

    public void GoogleLoadData(XmlNode rootNode)
    {
    }

    public void SaveOptionData(OptionSaveData saveData)
    {
        Util.SaveBinaryFormat("OptionSaveData", saveData);
    }

    /// <summary>
    /// Returns null when nothing is stored; FirstSettingAfterPlay handles that case by creating
    /// defaults.
    /// </summary>
    public OptionSaveData LoadOptionData()
    {
        object data = Util.LoadBinaryFormat("OptionSaveData");
        if (data == null) return null;

        return (OptionSaveData)data;
    }

    /// <summary>
    /// Each setter saves immediately, so a changed option persists without a separate save call.
    /// </summary>
    public bool onSound
    {
        get { return m_saveData._onSound; }
        set
        {
            m_saveData._onSound = value;
            SaveOptionData(m_saveData);
        }
    }

    public bool onMusic { 
        get { return m_saveData._onMusic; }
        set
        {
            m_saveData._onMusic = value;
            SaveOptionData(m_saveData);
        }
    }

    public BattleSpeed battleSpeed
    {
        get { return m_saveData._battleSpeed; }
        set
        {
            m_saveData._battleSpeed = value;
            SaveOptionData(m_saveData);
        }
    }


    public bool skipEnemyBattle
    {
        get { return m_saveData._skipEnemyBattle; }
        set
        {
            m_saveData._skipEnemyBattle = value;
            SaveOptionData(m_saveData);
        }
    }
}
