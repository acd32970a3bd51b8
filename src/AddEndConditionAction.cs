/*
 * Reads victory and lose conditions from a quest action node, builds each one through the Util
 * factory, and hands them to the battle scene when the action starts. ParseAction fills two lists,
 * and StartAction registers them with BattleScene, victory conditions first. The action then
 * finishes at once under auto battle or an auto test. Otherwise it opens the end-condition panel,
 * and UpdateFrame finishes the action when that panel reports its hide effect is done. ParseAction
 * must therefore run before StartAction, and StartAction before UpdateFrame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System;

///////////////////////////////////////////////////////////////////////////////////////
// 
// class :AddEndConditionAction
// 
// 설명 : 전장에서 승패조건을 결정짓는 내용을 추가하는 액션
// 
///////////////////////////////////////////////////////////////////////////////////////
public class AddEndConditionAction : QuestAction
{
    //////////////////////////////////////////////////////////////
    /// Field
    ///
    List<GameEndCondition> m_victoryList = new List<GameEndCondition>();      //승리조건
    /// <summary>
    /// Both lists are filled by ParseAction through AddCondition and only ever grow. StartAction
    /// registers every entry with BattleScene each time it runs.
    /// </summary>
    List<GameEndCondition> m_loseList = new List<GameEndCondition>();         //패배조건
    
    //////////////////////////////////////////////////////////////
    /// Constructor
    ///
    public AddEndConditionAction() { }


    //////////////////////////////////////////////////////////////
    /// Public Method
    ///

    // 퀘스트 파싱
    public override void ParseAction(XmlNode node, QuestParent questBase, string phaseName)
    {
        // Each child node yields exactly one condition. The locals are fresh per node, so
        // parameters from one node never carry into the next.
        foreach (XmlNode mainNode in node.ChildNodes)
        {
            bool victory = false;
            GameEndConditionType condtionType = GameEndConditionType.None;
            // The three slots map to Param1 to Param3, and a slot whose attribute is absent stays
            // null. Init receives the array as it is, so a node with only Param2 gives [null,
            // value, null].
            object[] paramList = new object[3];
            switch (mainNode.Name)
            {
                case "Victory":
                    victory = true;
                    foreach (XmlAttribute attr in mainNode.Attributes)
                    {
                        switch (attr.Name)
                        {
                            case "ConditionType":
                                // Enum.Parse needs the exact member name and throws on any name
                                // that is not a GameEndConditionType member, which stops the whole
                                // parse.
                                condtionType = (GameEndConditionType)System.Enum.Parse(typeof(GameEndConditionType), attr.Value);
                                break;
                            case "Param1":
                                paramList[0] = attr.Value;
                                break;
                            case "Param2":
                                paramList[1] = attr.Value;
                                break;
                            case "Param3":
                                paramList[2] = attr.Value;
                                break;
                            default:
                                Debug.Log(string.Format("Invalid Parse AddEndCondition Error! {0}", attr.Name));
                                break;
                        }
                    }
                    break;
                case "Lose":
                    foreach (XmlAttribute attr in mainNode.Attributes)
                    {
                        switch (attr.Name)
                        {
                            case "ConditionType":
                                condtionType = (GameEndConditionType)System.Enum.Parse(typeof(GameEndConditionType), attr.Value);
                                break;
                            case "Param1":
                                paramList[0] = attr.Value;
                                break;
                            case "Param2":
                                paramList[1] = attr.Value;
                                break;
                            case "Param3":
                                paramList[2] = attr.Value;
                                break;
                            default:
                                Debug.Log(string.Format("Invalid Parse AddEndCondition Error! {0}", attr.Name));
                                break;
                        }
                    }
                    break;
                default:
                    Debug.Log(string.Format("Invalid Parse Divergence Error! {0}", mainNode.Name));
                    break;
            }

            // The condition is built after the switch, so a node without a ConditionType attribute
            // reaches the factory with None. victory is true only for a Victory node, so every
            // other node is added to the lose list.
            GameEndCondition condition = Util.CreateGameEndConditionClass(condtionType);
            condition.Init(paramList);
            AddCondition(victory, condition);
        }
    }

    // 갱신
    public override void UpdateFrame()
    {
        // This is polled every frame, and completion waits for the panel's closing effect, not for
        // the panel to open.
        if (BattleScene.Instance.m_endConditionPanel.IsCompleteHideEffect())
        {
            CompleteAction();
        }
    }

    // 액션 시작 할 때 처리해야 할 것들
    public override void StartAction()
    {
        for (int i = 0; i < m_victoryList.Count; ++i)
        {
            BattleScene.Instance.AddVictoryCondition(m_victoryList[i]);
        }

        for (int i = 0; i < m_loseList.Count; ++i)
        {
            BattleScene.Instance.AddLoseCondition(m_loseList[i]);
        }

        // The conditions were registered above this branch, so they are in force even when the
        // panel is skipped for auto battle or an auto test.
        if (BattleScene.Instance && BattleScene.Instance.IsAutoBattle())
        {
            CompleteAction();
        }
        else if (AutoTestManager.Instance)
        {
            CompleteAction();
        }
        else
        {
            BattleScene.Instance.m_endConditionPanel.OpenPanel(true);
        }
    }

    // 조건 추가
    public void AddCondition(bool victory, GameEndCondition condition)
    {
        // true appends to the victory list and false to the lose list. Duplicate conditions are
        // kept.
        if (victory)
        {
            m_victoryList.Add(condition);
        }
        else
        {
            m_loseList.Add(condition);
        }
    }
}
