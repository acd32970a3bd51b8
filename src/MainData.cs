/*
 * Declares serializable records for stage progress and two dungeon kinds. A cleared stage holds
 * five difficulty records, each with a max score, a clear count and a clear-reward flag, while the
 * dungeon records hold stage indices, counters and TimeData values.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
/// <summary>
/// 클리어 데이터입니다.
/// </summary>
[System.Serializable]
public class CompleteStageSaveData
{
    public bool _enableRandom;
    public int _stageIndex;

    /// <summary>
    /// All five entries start null, so each difficulty record has to be created before its fields
    /// are written.
    /// </summary>
    public StageDifficultSaveData[] _difficultData = new StageDifficultSaveData[5];

}
[System.Serializable]
public class StageDifficultSaveData
{
    public int _maxScore;
    public bool _recieveClearReward;
    public int _clearNum;
}
/// <summary>
/// 마이스트 던전 데이터입니다.
/// </summary>
[System.Serializable]
public class MystDungeonSaveData
{
    public int[] _mystStageList;
    public int _currNumMyst;
    public int _maxNumMyst;
    public TimeData _lastMystSuppressionTime;

    public int _endlessTrainingIndex;
    public bool _enableEndlessTrainingReset;
}

/// <summary>
///  이벤트 던전 데이터입니다.
/// </summary>
[System.Serializable]
public class EventDungeonSaveData
{
    public int _stageIndex;
    public TimeData _startTime;
    public TimeData _durationTime;
}
