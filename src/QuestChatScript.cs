/*
 * Reads a semicolon- and newline-delimited text table from a Resources asset into QuestChatScript
 * rows, keyed by each row's first cell. LoadScript splits the whole asset into cells and cleans
 * them. It then uses the column count stored in the first cell to cut the flat cell array into
 * rows. Row 3 becomes a default row, and every later row is parsed by Parse, which takes a value
 * from that default row wherever its own cell is empty. Rows go into the caller's dictionary, so
 * loading several files into one dictionary merges them, and a later key replaces an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestChatScript {

    public string _index;                   // 인덱스.

    public string _unitIndex;              //캐릭터

    // 기본.
    public int _grade;                      // 출현 조건 등급.

    public string _soundName;              // 사운드.

    // 한국어.
    public string _korea;                  // 대사.

    // 영어.
    public string _english;                // 대사.

    // 중국어(간체자).
    public string _chinese_ch;             // 대사.

    // 중국어(번체자).
    public string _chinese_th;             // 대사.

    // 일본어.
    public string _japanese;               // 일본어.

    //------------------------------------------------------------
    public QuestChatScript()
    {
    }

    /// <summary>
    /// Reads nine consecutive cells starting at index, in the fixed column order of the blocks
    /// below, so values must hold at least index + 9 cells. When defaultValue is null, as it is for
    /// the default row, an empty cell stays an empty string.
    /// </summary>
    public void Parse(string[] values, int index, QuestChatScript defaultValue)
    {
        // add is the column offset inside the row and is advanced after each field, so the block
        // order must match the table's column order.
        int add = 0;

        // 0 _index.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._index = defaultValue._index;
        }
        else
        {
            this._index = values[index + add];
        }
        ++add;

        // 1 _unitIndex.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._unitIndex = defaultValue._unitIndex;
        }
        else
        {
            this._unitIndex = values[index + add];
        }
        ++add;



        // 2 _grade.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._grade = defaultValue._grade;
        }
        else
        {
            // A non-numeric grade is only logged and _grade keeps its earlier value; for a fresh
            // instance "abc" leaves 0.
            try
            {
                this._grade = int.Parse(values[index + add]);
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }
        ++add;

        // 3 _soundName.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._soundName = defaultValue._soundName;
        }
        else
        {
            this._soundName = values[index + add];
        }
        ++add;

        // 4 _korea.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._korea = defaultValue._korea;
        }
        else
        {
            this._korea = values[index + add];
        }
        {
            // Turns the two-character sequence backslash-n written in the table into a real line
            // break; it runs after either branch, so inherited default text passes through it too.
            this._korea = this._korea.Replace("\\n", "\n");
        }
        ++add;

        // 5 _english.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._english = defaultValue._english;
        }
        else
        {
            this._english = values[index + add];
        }
        {
            this._english = this._english.Replace("\\n", "\n");
        }
        ++add;

        // 6 _chinese_ch.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._chinese_ch = defaultValue._chinese_ch;
        }
        else
        {
            this._chinese_ch = values[index + add];
        }
        {
            this._chinese_ch = this._chinese_ch.Replace("\\n", "\n");
        }
        ++add;

        // 7 _chinese_th.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._chinese_th = defaultValue._chinese_th;
        }
        else
        {
            this._chinese_th = values[index + add];
        }
        {
            this._chinese_th = this._chinese_th.Replace("\\n", "\n");
        }
        ++add;

        // 8 _japanese.
        if (defaultValue != null && values[index + add].Equals(string.Empty))
        {
            this._japanese = defaultValue._japanese;
        }
        else
        {
            this._japanese = values[index + add];
        }
        {
            this._japanese = this._japanese.Replace("\\n", "\n");
        }
        ++add;

    }

    public static void LoadScript(string fileName, Dictionary<string, QuestChatScript> list)
    {
        TextAsset file = Resources.Load(fileName) as TextAsset;
        if (null == file)
        {
            Debug.Log("Error");
            return;
        }

        string data = file.text;
        // Splitting on both ';' and '\n' discards line boundaries, so rows are recovered only by
        // counting numColumn cells; every line must supply exactly numColumn cells, or all later
        // rows shift.
        string[] values = data.Split(new char[] { ';', '\n' });
        for (int i = 0; i < values.Length; ++i)
        {
            // Strips carriage returns that CRLF line endings leave on the last cell of each line.
            values[i] = values[i].Replace("\r", string.Empty);
            // Non-breaking spaces become ordinary spaces.
            values[i] = values[i].Replace("\xA0", " ");
        }

        // The first cell holds the column count; int.Parse throws if it is not a number.
        int numColumn = int.Parse(values[0]);
        // Also guards the division by numColumn below.
        if (numColumn == 0)
        {
            Debug.Log("numColumn is 0");
            return;
        }

        // Trailing cells that don't fill a whole row are dropped. For example 4 columns and 22
        // cells gives 22/4 = 5 rows.
        int numRow = values.Length / numColumn;

        QuestChatScript info = null;
        QuestChatScript defaultValue = new QuestChatScript();
        for (int rowNum = 0; rowNum < numRow; ++rowNum)
        {
            // Rows 0 to 2 are never parsed; row 0 includes the column-count cell itself.
            if (rowNum < 3)
            {
                continue;
            }

            if (rowNum == 3)
            {
                // The default row is parsed with null, so it has no fallback of its own.
                defaultValue.Parse(values, rowNum * numColumn, null);
            }
            else
            {
                info = new QuestChatScript();
                info.Parse(values, rowNum * numColumn, defaultValue);

                // A "None" key is only logged; the row is still stored under "None".
                if (info._index == "None")
                {
                    Debug.Log(string.Format("Text key is None = {0}", info._index));
                }

                // A duplicate is logged and then overwritten by the indexer, so with several files
                // loaded into one dictionary the file loaded last wins.
                if (list.ContainsKey(info._index))
                {
                    Debug.Log(string.Format("Duplicate TextKey = {0}", info._index));
                }
                list[info._index] = info;
            }
        }
    }
    
}
