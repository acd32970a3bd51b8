/*
 * Drives the town scene through a player harness and checks quests against the rendered panel
 * text, the saved quest lists and the inventory counts. Every test builds its start with Town,
 * which starts at the login scene, writes the given quests into the save's removed list, turns the
 * daily reset off, and loads the town for two frames. TownAgain restarts on the same save. The
 * helpers wrap clicks under the "Town/" root, the wait-then-tap that gets past a typed line, and
 * opening a quest's list entry. The 90x quests exist only in tests that call AddTestQuests before
 * Town.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Quests as the town runs them: rebuilt from the save, moved to running by their conditions, played
// through their phases with the dialogue and the town's panels, finished with their rewards.
public class QuestTests : GameTest
{
    /// <summary>
    /// Quest indexes, used as keys of excuteQuestList and in the save's removed and ready lists.
    /// </summary>
    const int Tutorial1 = 1, Tutorial2 = 2, Tutorial3 = 3, Story1 = 101, Daily1 = 201, Daily2 = 202;
    const int TestFail = 901, TestWait = 902, TestLevel = 903, TestButton = 904, TestNoFile = 905;

    /// <summary>
    /// Both are properties read on every use rather than instances cached in a field.
    /// </summary>
    static UserInfo User { get { return UserInfo.Instance; } }
    static QuestManager Quests { get { return QuestManager.Instance; } }

    static int Item(string name)
    {
        // Converts the item name to its index, then asks the inventory how many of it are held.
        return User.invenData.GetItemNum(Util.ChangeFromItemNameToItemIndex(name));
    }

    // The first frame in the town of a player who has finished the given quests (today's too).
    void Town(params int[] removed)
    {
        m_player.Start("LoginScene");
        // Written after the login scene starts and before the town loads, so the town rebuilds its
        // quests from this list. With no arguments nothing is finished, which is how the first
        // test gets Tutorial1.
        User.questData.SaveRemoveQuestList(new List<int>(removed));
        User.questData.enableResetDailyQuest = false;
        SceneManager.LoadScene("TownScene");
        // After these two frames a direct quest is in excuteQuestList but not yet started; it
        // starts on the next frame.
        m_player.Frames(2);
    }

    // The same player starts the game again.
    void TownAgain()
    {
        // The save carries over, so a restart rebuilds the running quests from what the earlier
        // session stored.
        Restart("LoginScene");
        SceneManager.LoadScene("TownScene");
        m_player.Frames(2);
    }

    // The quests of tests/Quest join the shipped ones.
    static void AddTestQuests()
    {
        // s_repo locates the test quests; the data path is relative to the working directory.
        string from = Path.Combine(s_repo, "tests/Quest"), data = "Assets/Resources/GameData/";
        // Only files matching Test*.xml are copied. The two-argument File.Copy does not overwrite,
        // so it throws when the file is already there.
        foreach (string file in Directory.GetFiles(from, "Test*.xml"))
            File.Copy(file, data + "Quest/" + Path.GetFileName(file));
        // Splices the two lists under one root. The shipped list loses its closing tag and the
        // test list loses its opening tag, so "<ROOT>a</ROOT>" and "<ROOT>b</ROOT>" become
        // "<ROOT>a" followed by "b</ROOT>".
        string list = File.ReadAllText(data + "QuestScriptList.xml").Replace("</ROOT>", "");
        File.WriteAllText(data + "QuestScriptList.xml", list + File.ReadAllText(from + "/QuestScriptList.xml").Replace("<ROOT>", ""));
    }

    string Screen(string path = "Town")
    {
        // The asserts match this text form: node names, bracketed tags such as [texture X], quoted
        // labels, alpha values, and two more spaces of indent per level.
        return m_player.Show(path);
    }

    void Click(string path)
    {
        m_player.Click("Town/" + path);
    }

    // The line is typed out; a tap goes on.
    void Talk()
    {
        // A tap while a line is still typing only completes that line, as the first tutorial test
        // shows. The wait lets this tap advance to the next line.
        m_player.Wait(3f);
        Click("TalkDialog");
    }

    // The quest list's entry of the quest.
    void Play(string questIndexName)
    {
        Click("Quest");
        // The entry is named by the quest's index name, e.g. "Tutorial2".
        Click("QuestPanel/Grid/" + questIndexName);
    }

    void OK(string box = "MessageBoxOK(Clone)")
    {
        Click(box + "/OK");
    }

    void Escape()
    {
        // The command's output is discarded.
        m_player.Command("key Escape", TextWriter.Null);
    }

    // Tutorial2 runs for a player who has finished Tutorial1 and has the gold it asks for.
    void Tutorial2Running()
    {
        // Tutorial1 and Daily1 are finished, so Tutorial2's gold condition is the only one left to
        // meet.
        Town(Tutorial1, Daily1);
        User.invenData.ChangeGold(1000);
        User.questData.AddReadyQuest(Tutorial2);
        Quests.CheckQuest();
        // One frame is enough for CheckQuest's ready quest to reach excuteQuestList.
        m_player.Frames(1);
    }

    [Fact]
    public void TheSaveGivesTheQuestsReadyOnesRunOneAFrameAndADirectOneStartsItself()
    {
        // On an empty save Tutorial1 runs and the quest button shows New. One frame later it
        // starts itself, opens its talk and clears the mark.
        Town();
        Assert.True(Quests.excuteQuestList.ContainsKey(Tutorial1));
        Assert.Contains("NewQuest [New]", Screen());
        m_player.Frames(1);
        Assert.True(Quests.GetExcuteQuest(Tutorial1).IsStart());
        Assert.Contains("TalkDialog", Screen());
        Assert.DoesNotContain("NewQuest", Screen());

        // Tutorial1 done, Tutorial2 queued and the gold it asks for: Daily1 and Tutorial2 both hold.
        User.questData.RemoveQuest(Tutorial1);
        User.questData.AddReadyQuest(Tutorial2);
        User.invenData.ChangeGold(1000);
        TownAgain();
        // Right after the restart only Daily1 runs. The ready Tutorial2 joins on the next frame:
        // ready quests move in one a frame.
        Assert.Equal(new[] { Daily1 }, Quests.excuteQuestList.Keys);
        m_player.Frames(1);
        Assert.Equal(new[] { Daily1, Tutorial2 }, Quests.excuteQuestList.Keys);
        Assert.Contains("NewQuest [New]", Screen());
        // Story1 becomes ready but does not run.
        Assert.True(User.questData.IsReadyQuest(Story1));

        TownAgain();
        // On this restart both come straight from the save; the keys are sorted so the check does
        // not depend on insertion order.
        Assert.Equal(new[] { Daily1, Tutorial2 }, Quests.excuteQuestList.Keys.OrderByDescending(key => key));
        // confirm is true for Daily1 only, and the New mark still shows.
        Assert.True(Quests.GetExcuteQuest(Daily1).confirm && !Quests.GetExcuteQuest(Tutorial2).confirm);
        Assert.Contains("NewQuest [New]", Screen());
        Assert.DoesNotContain("[exception]", Log);
    }

    [Fact]
    public void TheFirstQuestTalksLocksGuidesGrantsAndEndsWithItsReward()
    {
        Town();
        // Half a second in, the first line has typed only its start.
        m_player.Wait(0.5f);
        string talk = Screen("Town/TalkDialog");
        Assert.Contains("BackImage [texture Town]\n  Character [texture Naby_1]\n  Name \"나비\"\n  Chat \"안녕", talk);
        Assert.DoesNotContain("나비예요", talk);
        // This tap completes the typing and does not advance.
        Click("TalkDialog");
        Assert.Contains("Chat \"안녕하세요, Player님! 저는 나비예요.\"", Screen());
        // The back key is locked during this quest, so Escape leaves the talk where it was.
        Escape();
        Click("TalkDialog");
        m_player.Wait(0.8f);
        Assert.Contains("Character [texture Player_1]\n    Name \"Player\"", Screen());

        // A fade ends the talk: the portrait slides out while the screen goes black.
        Click("TalkDialog");
        Click("TalkDialog");
        m_player.Wait(0.1f);
        // One tenth of a second into the fade, the portrait is partly out and the black overlay
        // partly in.
        Assert.Contains("Character [texture Player_1] alpha=0.47", Screen());
        Assert.Contains("Effect [Black] alpha=0.27", Screen());
        // 1.2 seconds covers the fade out and back, and the next portrait shows.
        m_player.Wait(1.2f);
        Assert.Contains("Character [texture Naby_2]", Screen());
        Assert.Contains("Explain [texture QuestButton]", Screen());
        Talk();

        // The skip button is hidden now; the name input.
        Assert.DoesNotContain("Skip", Screen());
        Assert.Contains("InputPanel\n    Title \"이름을 입력하세요.\"\n    Input input=\"Player\"", Screen());
        // Replaces the default "Player" in the input with "Hero".
        m_player.Command("type Town/InputPanel/Input Hero", TextWriter.Null);
        Click("InputPanel/OK");
        m_player.Wait(2f);
        // The entered name is put into the line.
        Assert.Contains("Chat \"Hero님, 앞으로 잘 부탁드려요!\"", Screen());
        Click("TalkDialog");
        Assert.Contains("Explain \"Gold 1000 Soul 100 획득 하셨습니다.\"", Screen());
        // The grant is paid at its message, before the reward.
        Assert.Equal(1000, Item("Gold"));
        OK();

        // Waiting and the highlight take no clicks; the back key was locked all along.
        Click("Inven");
        Assert.DoesNotContain("InvenPanel", Screen());
        m_player.Wait(0.5f);
        Assert.Contains("Label \"퀘스트\"\n      LabelEffect [Highlight]", Screen());
        Assert.Contains("ClickButtonEffect(Clone) [Highlight]", Screen());
        // The back key stays locked until the highlight ends, and then it unlocks.
        Assert.True(FFMonoBehaviourManager.Instance.lockBackFunction);
        m_player.Wait(1f);
        Assert.DoesNotContain("Highlight", Screen());
        Assert.False(FFMonoBehaviourManager.Instance.lockBackFunction);

        Assert.Contains("RewardPanel\n    QuestName \"첫 걸음\"\n    Reward \"골드 500\\n크리스탈 10\"", Screen());
        // With the reward panel open, no quest counts as started.
        Assert.False(Quests.IsStartQuest());
        OK("RewardPanel");
        m_player.Frames(3);
        // The reward is paid on OK: the 1000 granted plus 500 makes 1500.
        Assert.Equal(1500, Item("Gold"));
        Assert.Equal(10, Item("Crystal"));
        Assert.Equal(1, User.playerData.numCompleteQuest);
        Assert.True(User.questData.IsRemoveQuest(Tutorial1));
        // Tutorial2 is listed before Daily1, and Daily1 has started itself.
        Assert.Equal(new[] { Tutorial2, Daily1 }, Quests.excuteQuestList.Keys);
        Assert.True(Quests.GetExcuteQuest(Daily1).IsStart());
        Assert.Equal("Hero", User.playerData.playerName);
    }

    [Fact]
    public void ADeviceWithADecimalCommaFadesAndWaitsForTheTimesAsWritten()
    {
        // German formats decimals with a comma, so "0.5" parsed with the current culture would not
        // give half a second. The waits below match the times as written.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Town();
        m_player.Wait(0.5f);
        Click("TalkDialog");
        Click("TalkDialog");
        m_player.Wait(0.8f);
        Click("TalkDialog");
        Click("TalkDialog");
        // Half a second out to black and half a second back in.
        m_player.Wait(1.2f);
        Assert.Contains("Character [texture Naby_2]", Screen());
        Talk();
        Click("InputPanel/OK");
        m_player.Wait(2f);
        Click("TalkDialog");
        OK();
        // Half a second with no clicks, then the highlight.
        m_player.Wait(0.6f);
        Assert.Contains("ClickButtonEffect(Clone) [Highlight]", Screen());
    }

    [Fact]
    public void TheSecondQuestJoinsBranchesFailsAndGuidesOneButtonAtATime()
    {
        Tutorial2Running();
        // The soul is for the inventory step that Tutorial2 guides later.
        User.invenData.ChangeSoul(100);
        Assert.Contains("NewQuest [New]", Screen());
        Play("Tutorial2");
        Assert.DoesNotContain("NewQuest", Screen());
        Talk();
        m_player.Wait(1.2f);
        // After the talk, the Knight joins the team.
        Assert.Contains("JoinPanel\n    Explain \"기사이(가) 동료가 되었습니다.\"", Screen());
        int knight = Util.ChangeFromUnitNameToUnitIndex("Knight");
        Assert.NotNull(User.teamData.GetTeamMateByUnitIndex(knight));
        OK("JoinPanel");
        Assert.Contains("Explain \"기사의 호감도가 10상승 하였습니다.\"", Screen());
        // Closing the join panel adds 10 points.
        Assert.Equal(10, User.teamData.LoadUnitData(knight).connectionPoint);
        OK();
        Assert.Contains("SelectButtonPanel\n    Title \"연습 전투\"\n    Question \"나비와 함께 연습 전투를 할까요?\"\n"
            + "    Select1 [Button]\n      Label \"좋아요\"\n    Select2 [Button]\n      Label \"나중에\"\n", Screen());
        // Only two choices are offered.
        Assert.DoesNotContain("Select3", Screen());

        // "Later" fails the quest: it is rewound and waits to be started again.
        Click("SelectButtonPanel/Select2");
        Talk();
        Assert.Contains("Explain \"동료와 함께 퀘스트를 실패했습니다.\"", Screen());
        // Failing resets the quest, so the list entry starts it from its first phase again.
        Assert.False(Quests.GetExcuteQuest(Tutorial2).IsStart());
        OK();
        Play("Tutorial2");
        m_player.Wait(0.8f);
        Assert.Contains("Character [texture Naby_2]", Screen());
        Talk();
        m_player.Wait(1.2f);
        OK("JoinPanel");
        // The second run joins again and adds 10 more: 10 plus 10 makes 20.
        Assert.Equal(20, User.teamData.LoadUnitData(knight).connectionPoint);
        OK();
        Click("SelectButtonPanel/Select1");
        Talk();
        m_player.Frames(1);

        // One button at a time: the team button, the practice teammate in the list, the exit.
        Assert.Contains("Team [Button]\n    Label \"동료\"\n    ClickButtonEffect(Clone) [Finger]", Screen());
        // While the finger marks Team, other buttons take no click.
        Click("Inven");
        Assert.DoesNotContain("InvenPanel", Screen());
        Click("Team");
        Assert.Contains("Knight [Button]\n          Label \"기사\"\n        Naby [Button]\n          Label \"나비\"\n          ClickButtonEffect", Screen());
        // A tap on the unmarked Knight does not advance the step; Naby stays in the list.
        Click("TeamPanel/TeamList/Grid/Knight");
        Assert.Contains("Naby", Screen());
        // The marked Naby entry is removed from the list and from the team data.
        Click("TeamPanel/TeamList/Grid/Naby");
        m_player.Frames(1);
        Assert.DoesNotContain("Naby", Screen("Town/TeamPanel/TeamList"));
        Assert.Null(User.teamData.m_nabyData);
        Click("TeamPanel/Exit");
        Click("Inven");
        // The next guided button is the Soul entry in the inventory.
        Assert.Contains("Soul [Button]\n        Label \"소울 100\"\n        ClickButtonEffect(Clone) [Finger]", Screen());
        Click("InvenPanel/Grid/Soul");
        m_player.Frames(1);
        Click("InvenPanel/Close");
        // The review request comes before the reward.
        Assert.Contains("ReviewPanel\n    Explain \"게임이 즐거우셨다면 리뷰를 남겨 주세요.\"", Screen());
        OK("ReviewPanel");
        Assert.Contains("RewardPanel\n    QuestName \"동료와 함께\"\n    Reward \"소울 100\"", Screen());
        OK("RewardPanel");
        m_player.Frames(2);
        // The 100 given at the start plus the 100 reward makes 200; Tutorial3 follows.
        Assert.Equal(200, Item("Soul"));
        Assert.True(Quests.excuteQuestList.ContainsKey(Tutorial3));
        Assert.DoesNotContain("[exception]", Log);
    }

    [Fact]
    public void TheBackKeyLeavesAQuestsTalkChoiceAndGuidedStepsAndTheQuestGoesOn()
    {
        Tutorial2Running();
        Play("Tutorial2");
        // Escape in the talk, at the choice and in the team panel each leaves that step.
        Escape();
        Talk();
        m_player.Wait(1.2f);
        OK("JoinPanel");
        OK();
        Escape();
        Click("SelectButtonPanel/Select1");
        Talk();
        m_player.Frames(1);
        Click("Team");
        Escape();
        Click("TeamPanel/TeamList/Grid/Naby");
        m_player.Frames(1);
        Click("TeamPanel/Exit");
        // The quest has gone on to its next guided button, the inventory.
        Assert.Contains("Inven [Button]\n    Label \"가방\"\n    ClickButtonEffect(Clone) [Finger]", Screen());
        Assert.DoesNotContain("[exception]", Log);
    }

    [Fact]
    public void QuestsFinishingTogetherShowTheirRewardsOneAfterAnotherEachPaidOnItsOK()
    {
        AddTestQuests();
        // Daily1 runs, and after one frame and a talk it finishes while TestWait is also
        // finishing.
        Town(Tutorial1);
        m_player.Frames(1);
        Talk();
        Play("TestWait");
        m_player.Wait(0.2f);
        Assert.Contains("QuestName \"오늘의 전투\"", Screen());
        OK("RewardPanel");
        // Only Daily1's 300 is paid when its panel closes; TestWait's panel then shows.
        Assert.Equal(300, Item("Gold"));
        Assert.Contains("Reward \"골드 10\"", Screen());
        OK("RewardPanel");
        m_player.Frames(1);
        // TestWait's 10 is paid on the second OK: 300 plus 10 makes 310.
        Assert.Equal(310, Item("Gold"));
        Assert.True(User.questData.IsRemoveQuest(Daily1) && User.questData.IsRemoveQuest(TestWait));
    }

    [Fact]
    public void AStageQuestFailsUntilTheStageIsClearedThenThePerfectClearShows()
    {
        // The Knight and a ready Tutorial3 are added by hand, since the earlier tutorials are
        // marked done.
        Town(Tutorial1, Tutorial2, Daily1);
        User.teamData.AddTeamMate(Util.ChangeFromUnitNameToUnitIndex("Knight"));
        User.questData.AddReadyQuest(Tutorial3);
        Quests.CheckQuest();
        m_player.Frames(1);
        Play("Tutorial3");
        Talk();
        Talk();
        m_player.Frames(2);
        // While stage 101 is not cleared, the quest fails after its talk.
        Assert.Contains("Explain \"첫 전투 퀘스트를 실패했습니다.\"", Screen());
        OK();

        User.stageData.CompleteStage(101, StageDifficult.Normal, 100, 3, true);
        // Clearing the stage alone does not bring Story1.
        Assert.False(Quests.excuteQuestList.ContainsKey(Story1));
        Play("Tutorial3");
        Talk();
        Talk();
        m_player.Frames(2);
        Assert.Contains("RewardPanel\n    QuestName \"첫 전투\"\n    Reward \"일반 강화 룬 1\"", Screen());
        // Story1 is running once Tutorial3's reward shows, before its OK.
        Assert.True(Quests.excuteQuestList.ContainsKey(Story1));
        OK("RewardPanel");
        Play("Story1");
        Talk();
        Talk();
        Talk();
        m_player.Frames(2);
        // Story1 ends its talk on the stage's info panel.
        Assert.Contains("StageInfoPanel\n    Name \"숲 입구\"\n    ActionPoint \"행동력 3\"", Screen());
        Assert.Contains("QuestName \"숲의 그림자\"", Screen());
    }

    [Fact]
    public void AFinishedQuestReplaysWithoutRewardAndTheDailyComesBackNextDay()
    {
        // Daily1 runs; one talk finishes it and shows its reward.
        Town(Tutorial1);
        m_player.Frames(1);
        Talk();
        Assert.Contains("RewardPanel\n    QuestName \"오늘의 전투\"\n    Reward \"골드 300\"", Screen());
        OK("RewardPanel");
        Assert.Equal(300, Item("Gold"));

        // The replay skips its talk, the name input and the grant, and gives no reward.
        Play("Tutorial1");
        // Tutorial1 is finished, so its list entry replays it.
        Assert.True(Quests.replayQuest);
        Click("TalkDialog/Skip");
        m_player.Wait(2f);
        // Skip goes to the last line. The name input was skipped, so the default name remains.
        Assert.Contains("Chat \"Player님, 앞으로 잘 부탁드려요!\"", Screen());
        Click("TalkDialog");
        Assert.DoesNotContain("MessageBoxOK", Screen());
        m_player.Wait(2f);
        Assert.False(Quests.replayQuest);
        Assert.DoesNotContain("RewardPanel", Screen());
        // The replay pays nothing and leaves the completed count at 1.
        Assert.Equal(300, Item("Gold"));
        Assert.Equal(1, User.playerData.numCompleteQuest);

        // Moving the first install time back a day makes a new day start. Daily1 runs again and
        // leaves the removed list, even though Town turned enableResetDailyQuest off.
        TimerManager.Instance.m_firstInstallTime = TimerManager.Instance.m_firstInstallTime.AddDays(-1);
        m_player.Wait(1.2f);
        Assert.True(Quests.GetExcuteQuest(Daily1).IsStart());
        Assert.False(User.questData.IsRemoveQuest(Daily1));
    }

    [Fact]
    public void AFailedReplayEndsAndTheOtherQuestsGoOn()
    {
        AddTestQuests();
        // Both are finished, so starting either is a replay.
        Town(TestFail, TestNoFile);
        Quests.StartQuest(TestFail);
        Assert.Contains("퀘스트를 실패했습니다.", Screen());
        // Within two frames the failed replay has ended and Tutorial1 starts.
        m_player.Frames(2);
        Assert.False(Quests.replayQuest);
        Assert.True(Quests.GetExcuteQuest(Tutorial1).IsStart());

        // Neither a replay without its file nor a quest that is not running starts.
        Quests.StartQuest(TestNoFile);
        Quests.StartQuest(TestLevel);
        Assert.False(Quests.replayQuest);
    }

    [Fact]
    public void AFinishedQuestWaitingForItsRewardNoLongerCountsAsStarted()
    {
        AddTestQuests();
        Town(Tutorial1, Daily1);
        m_player.Frames(2);
        // Started directly; TestWait finishes within 0.2 seconds.
        Quests.StartQuest(TestWait);
        m_player.Wait(0.2f);
        Assert.Contains("RewardPanel", Screen());
        // While its reward panel is open, no quest counts as started.
        Assert.False(Quests.IsStartQuest());
        OK("RewardPanel");
        m_player.Frames(1);
        Assert.Equal(10, Item("Gold"));
        Assert.True(User.questData.IsRemoveQuest(TestWait));
    }

    [Fact]
    public void ReadyQuestsCheckEveryFrameAndTheNextQuestSkipsKnownOnes()
    {
        // TestLevel's conditions carry a comment, as a designer writes one.
        AddTestQuests();
        Town(Tutorial1, Daily1);
        m_player.Frames(3);
        Assert.False(Quests.excuteQuestList.ContainsKey(TestLevel));
        // Gives the experience for level 3, which meets TestLevel's condition on the next frame.
        User.teamData.AddPlayerExp(ScriptManager.Instance.GetLevelExpTable(3)._playerExp);
        m_player.Frames(1);
        Assert.True(Quests.excuteQuestList.ContainsKey(TestLevel));

        // It queues a finished quest and itself while running: neither comes back.
        Quests.StartQuest(TestLevel);
        m_player.Frames(5);
        Assert.True(User.questData.IsRemoveQuest(TestLevel));
        // Neither the finished Tutorial1 nor TestLevel itself is left ready or back in
        // excuteQuestList.
        Assert.False(User.questData.IsReadyQuest(Tutorial1) || User.questData.IsReadyQuest(TestLevel));
        Assert.False(Quests.excuteQuestList.ContainsKey(Tutorial1));
        Assert.DoesNotContain("[exception]", Log);
    }

    [Fact]
    public void GuidedEntriesAreLookedForAgainWhenAQuestStartsAgain()
    {
        AddTestQuests();
        Town(Tutorial1, Daily1);
        User.teamData.AddTeamMate(Util.ChangeFromUnitNameToUnitIndex("Knight"));
        User.teamData.AddPracticeTeamMate(1);
        User.invenData.GainItem(Util.ChangeFromItemNameToItemIndex("EnhanceRune1"), 1);
        // Both panels are open before the quest starts, so its guides must find entries already
        // shown.
        Click("Team");
        Click("Inven");
        Quests.StartQuest(TestButton);
        Click("TeamPanel/TeamList/Grid/Naby");
        // After the Naby step, the guide moves to the rune in the inventory.
        Assert.Contains("EnhanceRune1 [Button]\n        Label \"일반 강화 룬 1\"\n        ClickButtonEffect", Screen());
        Click("InvenPanel/Grid/EnhanceRune1");
        m_player.Frames(1);
        OK();

        // Without the practice teammate and the rune there is nothing to guide: the steps go by.
        User.teamData.RemovePracticeTeamMate();
        User.invenData.UseItem(Util.ChangeFromItemNameToItemIndex("EnhanceRune1"), 1);
        Click("InvenPanel/Close");
        Click("Inven");
        Quests.StartQuest(TestButton);
        // When no entry is found, the quest fails and no finger shows.
        Assert.Contains("퀘스트를 실패했습니다.", Screen());
        Assert.DoesNotContain("ClickButtonEffect", Screen());
    }

    [Fact]
    public void ConditionsLatchOnTheirMessageOrFollowTheData()
    {
        Town(Tutorial1, Daily1);
        // The VIP ticket's start day and 2 gold are set before the frames run.
        User.playerData.SaveVipTicketStartDay(0);
        User.invenData.ChangeGold(2);
        m_player.Frames(2);
        // The VIP ticket is looked at again only when an item is used.
        Assert.False(Quests.excuteQuestList.ContainsKey(Daily2));
        int book = Util.ChangeFromItemNameToItemIndex("SkillBookHeal");
        User.invenData.GainItem(book, 1);
        // Gaining the book and taking a gold away do not start Daily2.
        User.invenData.ChangeGold(-1);
        m_player.Frames(2);
        Assert.False(Quests.excuteQuestList.ContainsKey(Daily2));
        User.invenData.UseItem(book, 1);
        User.invenData.ChangeGold(1);
        m_player.Frames(1);
        // Daily2 joins on the frame after the book is used and the gold is restored.
        Assert.True(Quests.excuteQuestList.ContainsKey(Daily2));
    }
}
