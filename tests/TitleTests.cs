/*
 * Drives the boot, title and name scenes through typed commands and reads the result from printed
 * host lines, stored PlayerPrefs, shown objects and label texts. Title() loads the title and lets
 * its fade-in finish, so clicks land on a settled screen. The review-prompt test sets the stored
 * visit count before each run of loads, so the prompt appears on the chosen visits. The ad-flag
 * test serves "1" on one path and other text on the other. It checks that only "1" shows the
 * other-games labels, on the title and in battle.
 */
using System;
using System.Collections.Generic;
using Game.Scene;
using SolsaVex;
using UnityEngine;
using Xunit;

/// <summary>Boot, the title screen and its buttons, the review prompt, the dialog texts, the ad flag, NameScene.</summary>
public class TitleTests : GameTest
{
    /// <summary>
    /// The click command is given the scene object and handler name.
    /// </summary>
    const string Start = "click TitleScene ClickStart";

    // TitleScene started by itself; its fade-in (0.5 s at 30 fps) is let run out.
    static void Title()
    {
        Load("TitleScene");
        Run("frames 20");
    }

    /// <summary>
    /// Reads the object's own active flag, so a parent being hidden doesn't count.
    /// </summary>
    static bool Shown(string name) => Find(name).activeSelf;

    static string Scene => EngineHost.SceneName;

    [Fact]
    public void BootSignsUpRegistersTheAdsActivatesGameFeatAndFadesToTitle()
    {
        Load("BootScene");
        Run("frames 2");
        // Boot sets 60 fps and the first-boot flag. With no stored name it signs up with the base
        // name "Pilot", then registers and starts the full-screen and inline ads.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(1, PlayerPrefs.GetInt("first_boot"));
        foreach (string line in new[] {
            "Lobi: SignupWithBaseName Pilot", "Lobi SignupCallback:{\"status_code\":\"0\"}",
            "registerFullScreen PUBLISHER_ID MEDIA_ID FULLSCREEN_SPOT_ID", "start FULLSCREEN_SPOT_ID",
            "registerInline PUBLISHER_ID MEDIA_ID INLINE_SPOT_ID_1", "start INLINE_SPOT_ID_1",
            "registerInline PUBLISHER_ID MEDIA_ID INLINE_SPOT_ID_2", "start INLINE_SPOT_ID_2",
            "show INLINE_SPOT_ID_2 BIG_BANNER", "GameFeatUnityPlugin.activateGF(" })
            Assert.Contains(line, Printed);
        Run("frames 27");
        // Boot waits: 29 frames pass before the title is loaded.
        Assert.Equal("BootScene", Scene);
        Run("frames 2");
        Assert.Equal("TitleScene", Scene);

        PlayerPrefs.SetString("UserName", "Ace");
        Load("BootScene");
        // With a stored name, that name is used for the sign-up.
        Assert.Contains("Lobi: SignupWithBaseName Ace", Printed);
    }

    [Fact]
    public void TitleShowsStoredMuteFlagsPlaysTitleBgmFadesInAndAsksForTheBannerOnce()
    {
        // The banner flag is static, so it is cleared to start from a fresh state.
        TitleScene.iconParams = null;
        PlayerPrefs.SetInt("data_mute_bgm", 1);
        Title();
        Assert.Equal("BGM  -  [OFF]", Text("LabelBGM"));
        Assert.Equal("SE  -  [ON]", Text("LabelSE"));
        // A stored BGM mute starts the title music at volume 0 and shows [OFF] on the label.
        Assert.Contains("AudioSource: play bgm_title at volume 0", Printed);
        Assert.True(Shown("Buttons"));
        Assert.False(Shown("Menu"));
        Assert.True(Shown("OtherGameLabel"));
        Assert.Contains("FadeInded", Printed);
        Assert.Equal(20f, Find("LookAtTarget").transform.eulerAngles.y, 2);

        Load("TitleScene");
        // Loading the title a second time must not ask for the banner again, so exactly one show
        // line is printed.
        Assert.Single(Printed.Split('\n'), l => l.StartsWith("i-mobile: show YOUR_IMOBILE_SPOT_ID"));
    }

    [Fact]
    public void ReviewPromptAsksOnListedVisitsAgainAfterNoAndStopsCountingAfterYes()
    {
        var asked = new List<int>();
        foreach (var (from, to) in new[] { (1, 21), (99, 300), (4, 6) })   // stored counts skip ahead
        {
            // The stored count is set to one less than the first visit, so each load counts as the
            // visit number of the loop.
            PlayerPrefs.SetInt("ReviewDialogResumeCount", from - 1);
            for (int visit = from; visit <= to; visit++)
            {
                Load("TitleScene");
                if (!Shown("Dialog")) continue;
                asked.Add(visit);
                Assert.Equal("Rate now", Text("DialogYes"));
                Assert.DoesNotContain("OpenURL", Printed);
                // The first four prompts get No, so the count goes on and later visits ask again;
                // the fifth gets Yes.
                Run(asked.Count < 5 ? "click DialogManager ClickNo" : "click DialogManager ClickYes");
                Assert.False(Shown("Dialog"));
            }
        }
        // The visits 1 to 21 ask at 5, 10 and 20, and 99 to 300 ask only at 100. After the count
        // drops back to 4, visit 5 asks again.
        Assert.Equal(new[] { 5, 10, 20, 100, 5 }, asked);
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewDialogHide"));
        // After Yes the count stays at 5 even though visit 6 is loaded.
        Assert.Equal(5, PlayerPrefs.GetInt("ReviewDialogResumeCount"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.app", Printed);
    }

    [Fact]
    public void StartOpensTheNameDialogWithoutANameElseFadesToBattle()
    {
        Title();
        Run(Start);
        Assert.Contains("AudioSource: one shot se_select", Printed);
        Assert.True(Shown("NameDialog"));
        Assert.False(Shown("Buttons"));

        PlayerPrefs.SetString("UserName", "Ace");
        Title();
        // With a stored name, Start fades out: after 14 frames the title is still loaded, and 2
        // more bring MainScene.
        Run(Start, "frames 14");
        Assert.Equal("TitleScene", Scene);
        Run("frames 2");
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void NameEntryIgnoresEmptyStoresTheNameSendsItToLobiAndGoesToBattle()
    {
        Title();
        Run("click TitleScene ClickOption", "click TitleScene ClickUserName");
        Assert.True(Shown("NameDialog"));
        Assert.False(Shown("Menu"));
        Run("click TitleScene ClickNameDialogCancel");
        Assert.False(Shown("NameDialog"));
        Assert.True(Shown("Buttons"));

        // Ok with an empty input keeps the dialog open and stores no name.
        Run(Start, "click TitleScene ClickNameDialogOk");
        Assert.True(Shown("NameDialog"));
        Assert.Equal("", PlayerPrefs.GetString("UserName"));
        Run("type Input Ace", "click TitleScene ClickNameDialogOk");
        Assert.False(Shown("NameDialog"));
        Assert.Equal("Ace", PlayerPrefs.GetString("UserName"));
        Assert.Contains("Lobi: UpdateUserName Ace", Printed);
        Run("frames 20");
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void NameRefusedByLobiClearsTheNameAndShowsTheConvertedError()
    {
        Title();
        Run(Start, "type Input Ace", "click TitleScene ClickNameDialogOk");
        GameObject.Find("TitleScene").SendMessage("LobiRegistNameCallback",
            "{\"status_code\":\"1\",\"error\":\"Name taken\\nCaf\\u00e9\"}");
        Assert.Equal("", PlayerPrefs.GetString("UserName"));
        Assert.True(Shown("MessageDialog"));
        Assert.Equal("Name taken\nCafé", Text("MessageComment"));
        Run("click TitleScene ClickMessageDialogOk");
        Assert.False(Shown("MessageDialog"));
        Assert.True(Shown("Buttons"));
    }

    [Fact]
    public void OptionsToggleTheStoredMuteFlagsVolumesAndLabels()
    {
        // The stored SE mute makes the select sound play at volume 0.
        PlayerPrefs.SetInt("data_mute_se", 1);   // stored, so the title starts with the SE muted
        Title();
        Run("click TitleScene ClickOption");
        Assert.Contains("AudioSource: one shot se_select at volume 0", Printed);
        Assert.True(Shown("Menu"));
        Assert.False(Shown("Buttons"));
        Run("click TitleScene ClickBGM", "click TitleScene ClickSE");
        Assert.Equal(1, PlayerPrefs.GetInt("data_mute_bgm"));
        Assert.Equal(0, PlayerPrefs.GetInt("data_mute_se"));
        Assert.Equal("BGM  -  [OFF]", Text("LabelBGM"));
        Assert.Equal("SE  -  [ON]", Text("LabelSE"));
        // Muting BGM sets the title music to volume 0, and unmuting sets it back to 1.
        Assert.Contains("AudioSource: bgm_title at volume 0", Printed);
        Run("click TitleScene ClickBGM");
        Assert.Equal(0, PlayerPrefs.GetInt("data_mute_bgm"));
        Assert.Equal("BGM  -  [ON]", Text("LabelBGM"));
        Assert.Contains("AudioSource: bgm_title at volume 1", Printed);

        Run("click TitleScene ClickMenuBack");
        Assert.False(Shown("Menu"));
        Assert.True(Shown("Buttons"));
        Run("click TitleScene ClickOption");
        Assert.Contains("AudioSource: one shot se_select at volume 1", Printed);
    }

    [Fact]
    public void RankingAndTheOtherViewsOpen()
    {
        Title();
        Run("click TitleScene ClickRanking");
        Assert.Contains("AudioSource: one shot se_select", Printed);
        Assert.Contains("Lobi: PresentRanking", Printed);
        Run("click TitleScene ClickOtherView", "click TitleScene ClickOtherGames");
        Assert.Contains("Kamcord.ShowWatchView", Printed);
        Assert.Contains("GameFeatAppController.show(com.unity3d.player.UnityPlayer.currentActivity)", Printed);
    }

    [Fact]
    public void DialogTextsFollowTheDeviceLanguageOnTitleReviewAndBattle()
    {
        foreach (var (lang, user, review, name, exit, question) in new[] {
            ("en_US.UTF-8", "User name", "Rate this game", "Enter your pilot name.", "Exit", "Return to the title?"),
            ("ja_JP.UTF-8", "ユーザー名", "レビューのお願い", "パイロット名を入力してください。", "ゲームをやめる", "タイトルにもどりますか？") })
        {
            Environment.SetEnvironmentVariable("LANG", lang);
            // The count is 4, so the title load is visit 5 and the review dialog, with its title
            // text, appears.
            PlayerPrefs.SetInt("ReviewDialogResumeCount", 4);
            Title();
            Assert.Equal(user, Text("UserNameLabel"));
            Assert.Equal(review, Text("DialogTitle"));
            Run(Start, "frames 1");
            Assert.StartsWith(name + "\n", Text("NameComment"));
            // The battle's pause menu and exit question use the same language setting.
            Load("MainScene");
            Run("frames 1", "click MainScene ClickPause", "frames 1");
            Assert.Equal(exit, Text("MenuExitLabel"));
            Run("click MainScene ClickMenuExit", "frames 1");
            Assert.Equal(question, Text("ExitMenuLabel"));
        }
    }

    /// <summary>
    /// For each answer, the labels are hidden first, so a label is shown afterwards only if the
    /// answer shows it: "/off" gets back "GET " and leaves them hidden, "/on" gets "1" and shows
    /// them.
    /// </summary>
    void AskAdFlag(string url, Scheme.onComplete complete, params string[] labels)
    {
        foreach (var (path, shown) in new[] { ("off", false), ("on", true) })
        {
            foreach (string label in labels) Find(label).SetActive(false);
            Answered(Scheme.Instance.GET(url + path, complete));
            // A reply must come before the time-out.
            Assert.DoesNotContain("TimeOut", Printed);
            foreach (string label in labels) Assert.Equal(shown, Shown(label));
        }
    }

    [Fact]
    public void AdFlagAnswerOneShowsTheOtherGamesLabelsAnyOtherLeavesThem()
    {
        using var http = Serve(out string url);
        Title();
        AskAdFlag(url, Get<TitleScene>("TitleScene").Complete, "OtherGameLabel");
        Load("MainScene");
        AskAdFlag(url, Get<MainScene>("MainScene").Complete, "MenuOtherGameLabel", "GameOverOtherGame");
    }

    [Fact]
    public void NameSceneLoadsAndItsHandlersDoNothing()
    {
        Load("NameScene");
        Run("frames 5", "click NameScene ClickOk", "frames 5");
        // NameScene's handlers print nothing, so the only output is the scene load.
        Assert.Equal("scene: NameScene", Printed.Trim());
    }
}
