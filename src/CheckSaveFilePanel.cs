/*
 * Checks stored save data for consistency and builds a running report in one label. OpenPanel
 * shows the panel, clears the report and runs Check, which logs the bought crystal count and then
 * checks player, team, stage and inventory data in that order. Each list check loads an id list
 * and ends its section with a message if the list is null. Otherwise it loads each id's record and
 * names the script entry of any id whose record is missing. Every message goes through AddMessage.
 */
using System.Collections.Generic;


public class CheckSaveFilePanel : GuiPanel {
	
	public CustomLabel m_checkLabel;

	/// <summary>
	/// The accumulated report; OpenPanel empties it and AddMessage only appends to it.
	/// </summary>
	public string m_checkString = string.Empty;


	public void OpenPanel()
	{
		ShowPanel();

		// Cleared before Check so a reopened panel does not keep the previous report.
		m_checkString = string.Empty;
		m_checkLabel.SetText(m_checkString);

        Check();
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
	}

    public void Check()
    {
		AddMessage(string.Format("BuyCrystal : {0}\n", UserInfo.Instance.playerData.GetBuyCrystal()));

        CheckPlayerData();
        CheckTeamData();
        CheckStageData();
        CheckInvenData();
    }

    private void CheckPlayerData()
    {
		AddMessage(string.Format("CheckPlayerData\n"));
        PlayerSaveData playerData = UserInfo.Instance.playerData.LoadPlayerData();
        // A null player record ends only this section; Check still goes on to the team, stage and
        // inventory checks.
        if (playerData == null)
        {
			AddMessage("PlayerData is null!");
			AddMessage(string.Format("해당 사항은 복구가 불가능 합니다."));
            return ;
        }
		AddMessage(string.Format("PlayerData Check Complete\n"));
    }

    private void CheckTeamData()
    {
		// 유닛
		AddMessage(string.Format("CheckTeamData\n"));
        List<int> unitList = UserInfo.Instance.teamData.LoadUnitList();

        if (unitList == null)
        {
			AddMessage("unitList is null!");
			AddMessage(string.Format("해당 사항은 복구가 불가능 합니다."));
            return;
        }

        // Every id in the unit list should have its own unit record; a missing one is reported by
        // its unit script name and the loop continues.
        for (int i = 0; i < unitList.Count; ++i)
        {
            UnitSaveData unitData = UserInfo.Instance.teamData.LoadUnitData(unitList[i]);
            if (unitData == null)
            {
                UnitScript unitScript = ScriptManager.Instance.GetUnitScript(unitList[i]);
				AddMessage(string.Format("Unit {0} is null! UnitList와 Unit 정보가 일치 하지 않습니다.\n", unitScript._unitName));
            }
        }

		// 플레이어 유닛
        List<int> playerList = UserInfo.Instance.teamData.LoadPlayerUnitList();
        // A null player list returns before the completion line, so TeamDataCheckComplete appears
        // only when both lists loaded.
        if (playerList == null)
        {
			AddMessage("PlayerList is null!");
			AddMessage(string.Format("해당 사항은 복구가 불가능 합니다."));
            return;
        }

        // Player-unit ids are checked against the same unit records as the unit list.
        for (int i = 0; i < playerList.Count; ++i)
        {
            UnitSaveData unitData = UserInfo.Instance.teamData.LoadUnitData(playerList[i]);
            if (unitData == null)
            {
                UnitScript unitScript = ScriptManager.Instance.GetUnitScript(playerList[i]);
				AddMessage(string.Format("Unit {0} is null! UnitList와 Unit 정보가 일치 하지 않습니다.\n", unitScript._unitName));
            }
        }


		AddMessage(string.Format("TeamDataCheckComplete\n"));
    }

    private void CheckStageData()
    {
		AddMessage(string.Format("CheckStageData\n"));
        List<int> stageList = UserInfo.Instance.stageData.LoadCompleteStageList();
        if (stageList == null)
        {
			AddMessage("StageList is null!");
			AddMessage(string.Format("해당 사항은 복구가 불가능 합니다."));
            return;
        }

        // Each completed stage id needs its own record; a missing one is reported by its stage
        // script name.
        for (int i = 0; i < stageList.Count; ++i)
        {
            CompleteStageSaveData stageData = UserInfo.Instance.stageData.LoadCompleteStageData(stageList[i]);
            if (stageData == null)
            {
                StageScript stageScript = ScriptManager.Instance.GetStageScript(stageList[i]);
				AddMessage(string.Format("Stage {0} is null! StageList와 Stage 정보가 일치 하지 않습니다.\n", stageScript._stageName));
            }
        }


		AddMessage(string.Format("StageDataCheckComplete\n"));
    }

    private void CheckInvenData()
    {
		AddMessage(string.Format("CheckInvenData\n"));
        List<int> invenList = UserInfo.Instance.invenData.LoadInvenList();
        if (invenList == null)
        {
			AddMessage("invenList is null!");
			AddMessage(string.Format("해당 사항은 복구가 불가능 합니다."));
            return;
        }

        // Each inventory id needs its own record; a missing one is reported by its item script
        // name.
        for (int i = 0; i < invenList.Count; ++i)
        {
            InvenSaveData invenData = UserInfo.Instance.invenData.LoadInvenData(invenList[i]);
            if (invenData == null)
            {
                ItemScript itemScript = ScriptManager.Instance.GetItemScript(invenList[i]);
				AddMessage(string.Format("Unit {0} is null! UnitList와 Unit 정보가 일치 하지 않습니다.\n", itemScript._itemName));
            }
        }

		AddMessage(string.Format("ItemDataCheckComplete\n"));
    }

	private void AddMessage(string message)
	{
		// The label is reset to the whole report each time, not just the new message, so after "a"
		// then "b" it reads "ab".
		m_checkString += message;
		m_checkLabel.SetText(m_checkString);
	}
	

}
