/*
 * Puts every TextAsset under Resources GameData/Skill/SkillEvent into the dictionary by asset
 * name; a repeated name makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

// Skill에서 이벤트 파일 읽어오는 스크립트.
public class SkillEventScript
{
    public SkillEventScript()
    {
        
    }

    public static void LoadScript(string folderName, Dictionary<string, TextAsset> list)
    {
        foreach (TextAsset asset in Resources.LoadAll("GameData/Skill/SkillEvent"))
        {
            list.Add(asset.name, asset);
        }
    }
}
