/*
 * Drives the login scene through the Player helper from GameTest: start a scene, wait by seconds
 * or frames, click by hierarchy path, and read the scene tree as text with Show. The signed-in
 * account comes from the GPGS_ACCOUNT environment variable, set before Start and cleared on
 * teardown. The later tests build buttons, toggles and labels under the Login root and aim them at
 * a Target that logs, in order, the click events it hears and the calls it gets. They then check
 * UIControllManager's click blocking and its lookup of buttons and labels by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The login scene from the logo to the town, the loading screen, and the buttons and labels every
/// screen uses.
/// </summary>
public class LoginTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit disposes through IDisposable, so this explicit implementation runs in place of the
    /// base Dispose. It signs out first so that the next test starts with no account, then runs the
    /// base teardown.
    /// </summary>
    void IDisposable.Dispose()
    {
        SignIn(null);
        Dispose();
    }

    // The Google Play Games account signed in on the device.
    static void SignIn(string account)
    {
        // Passing null deletes the variable, which stands for no signed-in account.
        Environment.SetEnvironmentVariable("GPGS_ACCOUNT", account);
    }

    /// <summary>
    /// With the default the Login root is shown; a deeper path shows one panel, and null shows the
    /// whole scene.
    /// </summary>
    string Screen(string path = "Login")
    {
        return m_player.Show(path);
    }

    // The logo's delay, its tween, then the menu of the platform.
    void PlayLogo()
    {
        // Most tests call this right after Start, so the platform menu or link panel is up by its
        // end.
        m_player.Wait(2.2f);
    }

    void ToTown(string button)
    {
        // The click starts the loading screen; two seconds cover the load, and the assert makes a
        // failed load fail here.
        m_player.Click(button);
        m_player.Wait(2f);
        Assert.NotNull(TownScene.Instance);
    }

    [Fact]
    public void TheLogoFadesInThenWithoutAnAccountTheLinkPanelShows()
    {
        m_player.Start("LoginScene");
        m_player.Wait(1.5f);
        // The prefix "alpha=0." matches any fraction, so the logo is still fading in at 1.5
        // seconds.
        Assert.Contains("CI alpha=0.", Screen());
        Assert.DoesNotContain("LinkAccount", Screen());
        PlayLogo();
        // No account is signed in, so the link panel shows instead of the Android menu.
        Assert.Contains("LinkAccount\n    Explain \"구글 계정에 연결되어 있지 않습니다.\"", Screen());
        Assert.Contains("Logo alpha=0.", Screen());
        m_player.Wait(3.5f);
        Assert.DoesNotContain("Logo", Screen());
    }

    [Fact]
    public void AndroidMenuResetsOrStartsLinkedWithNothingToLoad()
    {
        // The account must be set before Start, since the menu's account label reads it when the
        // scene builds.
        SignIn("tester");
        m_player.Start("LoginScene");
        PlayLogo();
        string menu = Screen("Login/AndMenu");
        Assert.Contains("Account \"구글 계정 : tester\"", menu);
        // The work folder is a fresh copy with no save, so Load stays disabled.
        Assert.Contains("Load [Button] (disabled)", menu);
        // The newline after the button proves that no "(disabled)" follows Start.
        Assert.Contains("Start [Button]\n", menu);
        Assert.DoesNotContain("Wait", menu);
        m_player.Click("Login/AndMenu/Reset");
        Assert.Contains("ResetData", Screen());
        m_player.Click("Login/ResetData/Cancel");
        Assert.DoesNotContain("ResetData", Screen());
        ToTown("Login/AndMenu/Start");
        Assert.Equal("tester", UserInfo.Instance.GetLinkAccount());
    }

    [Fact]
    public void IosMenuResetsAndStartsWithoutALink()
    {
        m_player.Start("LoginScene");
        // A name is set so that the assert at the end can show the reset restored the default
        // "Player".
        UserInfo.Instance.playerData.playerName = "Hero";
        // With no account the iOS menu would stay hidden, so it is opened by hand.
        LoginScene.Instance.m_iosMenuPanel.SetActive(true);
        m_player.Click("Login/IosMenu/Reset");
        m_player.Click("Login/ResetData/OK");
        Assert.DoesNotContain("ResetData", Screen());
        Assert.False(PlayerPrefs.HasKey("PlayerSaveData"));
        ToTown("Login/IosMenu/Start");
        Assert.Null(UserInfo.Instance.GetLinkAccount());
        Assert.Equal("Player", UserInfo.Instance.playerData.playerName);
    }

    [Fact]
    public void LinkPanelRetriesOrPlaysAndChangeAccountWipesAllButTheLanguage()
    {
        m_player.Start("LoginScene");
        PlayLogo();
        // Still no account, so Relogin leaves the link panel up.
        m_player.Click("Login/LinkAccount/Relogin");
        Assert.Contains("LinkAccount", Screen());
        ToTown("Login/LinkAccount/Nologin");
        Assert.Null(UserInfo.Instance.GetLinkAccount());

        // Linking "tester" and then signing in as "other" makes the next start find a mismatch and
        // ask to change accounts.
        UserInfo.Instance.SetLinkAccount("tester");
        ScriptManager.Instance.SaveLanguageData(LanguageIndex.English);
        SignIn("other");
        Restart("LoginScene");
        PlayLogo();
        Assert.Contains("Explain \"Changing to the account other wipes", Screen("Login/ChangeAccount"));
        m_player.Click("Login/ChangeAccount/Cancel");
        Assert.DoesNotContain("ChangeAccount", Screen());
        Assert.Contains("LinkAccount", Screen());
        // Relogin with the mismatch still in place brings the change prompt back, which ToTown
        // then accepts.
        m_player.Click("Login/LinkAccount/Relogin");
        ToTown("Login/ChangeAccount/Change");
        Assert.Equal("other", UserInfo.Instance.GetLinkAccount());
        Assert.Equal(LanguageIndex.English, ScriptManager.Instance.languageIndex);
        Assert.Equal("Player", UserInfo.Instance.playerData.playerName);
    }

    [Fact]
    public void LoadingBlocksClicksFadesShowsProgressAndGoesAway()
    {
        m_player.Start("LoginScene");
        PlayLogo();
        m_player.Click("Login/LinkAccount/Nologin");
        // Clicks are blocked from the moment loading starts.
        Assert.True(UIControllManager.Instance._blockClick);
        Assert.Contains("Background [Black] alpha=0.05", Screen("LoadingUiRoot"));
        List<string> percents = new List<string>();
        // Polls once per frame and keeps each new non-empty label text, so the list holds the
        // order the progress label went through.
        while (!percents.Contains("100%"))
        {
            m_player.Frames(1);
            string percent = m_player.Find("LoadingUiRoot/Loading(Clone)/Percent").GetComponent<UILabel>().text;
            if (percent != "" && !percents.Contains(percent))
                percents.Add(percent);
        }
        Assert.NotNull(TownScene.Instance);
        Assert.Equal("0,30,60,90,100%", string.Join(",", percents));
        // Clicks stay blocked when the town appears and are freed within the next 20 frames.
        Assert.True(UIControllManager.Instance._blockClick);
        m_player.Frames(20);
        Assert.False(UIControllManager.Instance._blockClick);
        Assert.DoesNotContain("Loading", m_player.Show(null));
    }

    // Records the click events, then the clicks that reach it, in order.
    class Target : FFMonoBehaviour
    {
        /// <summary>
        /// The ClickButton event adds "index#number"; Pressed adds the button's name, so one click
        /// through gives two entries.
        /// </summary>
        public List<string> m_calls = new List<string>();

        public override void OccurEventActionMessage(ActionEventMessage msg, params object[] paramList)
        {
            if (msg == ActionEventMessage.ClickButton)
                m_calls.Add(paramList[0] + "#" + paramList[1]);
        }

        public void Pressed(GameObject button)
        {
            m_calls.Add(button.name);
        }
    }

    /// <summary>
    /// A quest step of this kind refuses every button click while its quest runs.
    /// </summary>
    class NoClickAction : QuestAction
    {
        public override bool IsEnableButtonClick()
        {
            return false;
        }
    }

    /// <summary>
    /// Set by StartUi, which has to run before AddButton reads it.
    /// </summary>
    Target m_target;

    // A button of the prefab under the login UI, named after its index, that calls m_target.
    CustomButton AddButton(string index, string name = null)
    {
        GameObject go = ResourceManager.Instance.ClonePrefab("CustomButton");
        go.name = name ?? index;
        // Parenting under Login lets Click reach the button at "Login/" plus its name.
        go.transform.parent = m_player.Find("Login").transform;
        CustomButton button = go.GetComponent<CustomButton>();
        button.m_buttonIndex = index;
        button.m_target = m_target.gameObject;
        button.m_functionName = "Pressed";
        return button;
    }

    // A label registered under the index as it wakes.
    static CustomLabel AddLabel(string index)
    {
        GameObject go = new GameObject("Label");
        // Kept inactive until its fields are set, so its Awake runs on activation with the index
        // already in place.
        go.SetActive(false);
        CustomLabel label = go.AddComponent<CustomLabel>();
        label.m_text = go.AddComponent<UILabel>();
        label.m_labelIndex = index;
        go.SetActive(true);
        return label;
    }

    void StartUi()
    {
        m_player.Start("LoginScene");
        m_target = new GameObject("Target").AddComponent<Target>();
    }

    [Fact]
    public void ButtonsReachTheirTargetAndLabelsShowTheChosenLanguage()
    {
        StartUi();
        CustomButton a = AddButton("A");
        // One frame lets the new button initialize before the click.
        m_player.Frames(1);
        m_player.Click("Login/A");
        // The event, with index "A" and number 0, arrives before the call to Pressed.
        Assert.Equal(new[] { "A#0", "A" }, m_target.m_calls);
        a.SetEnable(false);
        m_player.Click("Login/A");
        // Neither a click nor a direct OnClick message reaches the target once the button is
        // disabled, so the count stays 2.
        a.SendMessage("OnClick");
        Assert.Equal(2, m_target.m_calls.Count);

        GameObject go = new GameObject("Toggle");
        go.transform.parent = m_player.Find("Login").transform;
        OnOffCustomButton toggle = go.AddComponent<OnOffCustomButton>();
        toggle.m_select = new GameObject("Mark").AddComponent<UISprite>();
        // Each click flips onOff and shows or hides the mark with it.
        m_player.Click("Login/Toggle");
        Assert.True(toggle.onOff && toggle.m_select.gameObject.activeSelf);
        m_player.Click("Login/Toggle");
        Assert.False(toggle.onOff || toggle.m_select.gameObject.activeSelf);
        toggle.ShowSelect(true);
        Assert.True(toggle.select && toggle.m_select.gameObject.activeSelf);

        CustomLabel label = a.m_text;
        UserInfo.Instance.playerData.playerName = "Hero";
        // Under the default language the "Start" key gives the Korean text.
        label.SetTextIndex("Start");
        Assert.Equal("시작", label.GetText());
        ScriptManager.Instance.SaveLanguageData(LanguageIndex.English);
        label.SetTextIndex("Start");
        Assert.Equal("Start", label.GetText());
        // "%p" is replaced by the player name, so "%p!" becomes "Hero!".
        label.SetText("%p!");
        Assert.Equal("Hero!", label.GetText());
    }

    [Fact]
    public void BlockClickExemptsOneIndexAndAQuestStepCanHoldEveryClick()
    {
        StartUi();
        AddButton("A");
        AddButton("B");
        AddButton("", "Plain");
        m_player.Frames(1);
        UIControllManager.Instance.BlockClick(true, "B");
        foreach (string button in new[] { "A", "B", "Plain" })
            m_player.Click("Login/" + button);
        UIControllManager.Instance.BlockClick(true);
        foreach (string button in new[] { "A", "B", "Plain" })
            m_player.Click("Login/" + button);
        // Across both blocked rounds only B, the exempt index, and the button with an empty index
        // got through; the latter reports index "" and number -1.
        Assert.Equal(new[] { "B#0", "B", "#-1", "Plain" }, m_target.m_calls);

        UIControllManager.Instance.BlockClick(false);
        QuestManager quests = new GameObject("Quests").AddComponent<QuestManager>();
        // Disabled, so its Update does not run; the quest is only looked up through
        // excuteQuestList.
        quests.enabled = false;
        QuestBase quest = new QuestBase();
        quest.AddQuestAction("Phase1", new NoClickAction());
        quests.excuteQuestList.Add(1, quest);
        m_player.Click("Login/A");
        quest.StartQuest();
        m_player.Click("Login/B");
        // A was clicked before the quest started; B, clicked after, was held, so A is still the
        // last call.
        Assert.Equal("A", m_target.m_calls[m_target.m_calls.Count - 1]);
    }

    [Fact]
    public void LabelsFallBackToKoreanAndKeepTheirTextForAMissingKey()
    {
        StartUi();
        CustomLabel label = AddButton("A").m_text;
        label.m_textString = "Start";
        ScriptManager.Instance.SaveLanguageData(LanguageIndex.Chinese_ch);
        label.SetTextIndex("Cancel");
        // Chinese has no text for "Cancel", so the label falls back to the Korean text.
        Assert.Equal("취소", label.GetText());
        ScriptManager.Instance.SaveLanguageData(LanguageIndex.English);
        label.Refresh();
        Assert.Equal("Start", label.GetText());
        // A missing key leaves the label's last text in place, and no exception reaches the
        // captured log.
        label.SetTextIndex("NoSuchKey");
        label.m_textString = "NoSuchKey";
        label.SetTextScriptArgument("x");
        Assert.Equal("Start", label.GetText());
        Assert.DoesNotContain("exception", Log);
    }

    [Fact]
    public void TheRegistryFindsButtonsAcrossFreedSlotsOrNoneAndKeepsTheFirstOfTwoLabels()
    {
        StartUi();
        CustomButton[] buttons = { AddButton("G", "G0"), AddButton("G", "G1"), AddButton("G", "G2") };
        m_player.Frames(1);
        // Destroying G1 frees its slot and G0 is hidden, so the lookup has to find G2 past both.
        UnityEngine.Object.Destroy(buttons[1].gameObject);
        buttons[0].SetActive(false);
        m_player.Frames(1);
        Assert.Same(buttons[2], UIControllManager.Instance.GetCustomButton("G", -1));
        buttons[2].SetActive(false);
        // With every G button inactive, the lookup returns null.
        Assert.Null(UIControllManager.Instance.GetCustomButton("G", -1));

        CustomLabel first = AddLabel("Dup");
        CustomLabel second = AddLabel("Dup");
        // The second label under "Dup" does not replace the first, which is still found once the
        // second is destroyed.
        UnityEngine.Object.Destroy(second.gameObject);
        m_player.Frames(1);
        Assert.Same(first, UIControllManager.Instance.GetCustomLabel("Dup"));
        Assert.DoesNotContain("exception", Log);
    }
}
