/*
 * Serializable settings record: sound and music toggles, battle speed and an enemy-battle skip
 * flag.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
[System.Serializable]
public class OptionSaveData
{
    public bool _onSound;
    public bool _onMusic;
    public BattleSpeed _battleSpeed;
    public bool _skipEnemyBattle;
}
