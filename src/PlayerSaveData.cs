using UnityEngine;
using System;
[System.Serializable]
public class PlayerSaveData
{
    /// <summary>
    /// Defaults apply only to a newly created save; deserialized data keeps its stored values.
    /// </summary>
    public string _name = "Player";
    public int _maxActionPoint = 23;
    public int _maxPlayerLevel = 3;

    //게임 시간 관련. - 로그인시 적용
    public TimeData _lastActionPointTime;

    //전체 통계
    public int _numBattle;
    public int _numVictory;
    public int _numLose;

    //강화석 - 등급 상향.
    public int _numEnhance;

    public int _numLevelUpUnit;

    //완료율 - 조합
    public int _numCombination;  //조합 횟수
    public int _numLearnSkill;   //팀 스킬 배우기
    public int _numRemoveSkill;
    public int _numStrengthenSkill; //팀 스킬 강화

    //퀘스트 클리어
    public int _numCompleteQuest;

    //마이스트 던전
    public int _numCleanupMyst;

    //무한의 수련장
    public int _numEndlessTraining;

    //보물의 방
    public int _numUseEventDungeon;

    //알바 관련
    public int _numCompleteArbeit;
    public int _numGiveupArbeit;

    //진화
    public int _numEvolution;
    //상점
    public int _numBuyShop;
}
