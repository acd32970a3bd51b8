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
    #endregion
    // 이름을 인덱스로.

    // 스탯 이름.
    public static string StatusIndexToString(StatusIndex index)
    {
        return ScriptManager.Instance.GetText(index.ToString());
    }
}
