/*
 * Quest step that ends the battle with a true argument as soon as it starts and then completes
 * immediately.
 */
using UnityEngine;

public class EndBattleAction : QuestAction
{
    public EndBattleAction()
    {
    }

	public override void StartAction()
	{
		BattleScene.Instance.EndBattle(true);
		CompleteAction();
	}

    public override string GetDetailExplain()
    {
		return string.Format("전투가 종료 됩니다.");
    }
}
