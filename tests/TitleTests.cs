using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Game.Scene;
using SolsaVex;
using UnityEngine;
using Xunit;

/// <summary>Boot, the title screen and its buttons, the review prompt, the dialog texts, the ad flag, NameScene.</summary>
public class TitleTests : GameTest
{
    const string Start = "click TitleScene ClickStart";

    // BootScene makes the SoundManager the title needs; the title's fade-in (0.5 s at 30 fps) is let run out.
    static void Title()
    {
        Load("BootScene");
        Load("TitleScene");
        Run("frames 20");
    }

    static bool Shown(string name) => Find(name).activeSelf;

    static string Scene => EngineHost.SceneName;

    [Fact]
    public void BootSignsUpRegistersTheAdsActivatesGameFeatAndFadesToTitle()
    {
        Load("BootScene");
        Run("frames 2");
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
        Assert.Equal("BootScene", Scene);
        Run("frames 2");
        Assert.Equal("TitleScene", Scene);

        PlayerPrefs.SetString("UserName", "Ace");
        Load("BootScene");
        Assert.Contains("Lobi: SignupWithBaseName Ace", Printed);
    }

    [Fact]
    public void TitleShowsStoredMuteFlagsPlaysTitleBgmFadesInAndAsksForTheBannerOnce()
    {
        TitleScene.iconParams = null;
        PlayerPrefs.SetInt("data_mute_bgm", 1);
        Title();
        Assert.Equal("BGM  -  [OFF]", Text("LabelBGM"));
        Assert.Equal("SE  -  [ON]", Text("LabelSE"));
        Assert.Contains("AudioSource: play bgm_title", Printed);
        Assert.True(Shown("Buttons"));
        Assert.False(Shown("Menu"));
        Assert.True(Shown("OtherGameLabel"));
        Assert.Contains("FadeInded", Printed);
        Assert.Equal(20f, Find("LookAtTarget").transform.eulerAngles.y, 2);

        Load("TitleScene");
        Assert.Single(Printed.Split('\n'), l => l.StartsWith("i-mobile: show YOUR_IMOBILE_SPOT_ID"));
    }

    [Fact]
    public void ReviewPromptAsksOnListedVisitsAgainAfterNoAndStopsCountingAfterYes()
    {
        var asked = new List<int>();
        for (int visit = 1; visit <= 12; visit++)
        {
            Load("TitleScene");
            if (!Shown("Dialog")) continue;
            asked.Add(visit);
            Assert.Equal("Rate this game", Text("DialogTitle"));
            Assert.Equal("Rate now", Text("DialogYes"));
            Assert.DoesNotContain("OpenURL", Printed);
            Run(visit == 5 ? "click DialogManager ClickNo" : "click DialogManager ClickYes");
            Assert.False(Shown("Dialog"));
        }
        Assert.Equal(new[] { 5, 10 }, asked);
        Assert.Equal(1, PlayerPrefs.GetInt("ReviewDialogHide"));
        Assert.Equal(10, PlayerPrefs.GetInt("ReviewDialogResumeCount"));
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.app", Printed);
    }

    [Fact]
    public void ReviewPromptNeverAsksPastTheHundredthVisit()
    {
        PlayerPrefs.SetInt("ReviewDialogResumeCount", 98);
        var asked = new List<int>();
        for (int visit = 99; visit <= 300; visit++)
        {
            Load("TitleScene");
            if (Shown("Dialog")) asked.Add(visit);
        }
        Assert.Equal(new[] { 100 }, asked);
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
        Title();
        Run("click TitleScene ClickOption");
        Assert.Contains("AudioSource: one shot se_select at volume 1", Printed);
        Assert.True(Shown("Menu"));
        Assert.False(Shown("Buttons"));
        Run("click TitleScene ClickBGM", "click TitleScene ClickSE");
        Assert.Equal(1, PlayerPrefs.GetInt("data_mute_bgm"));
        Assert.Equal(1, PlayerPrefs.GetInt("data_mute_se"));
        Assert.Equal("BGM  -  [OFF]", Text("LabelBGM"));
        Assert.Equal("SE  -  [OFF]", Text("LabelSE"));
        Assert.Contains("AudioSource: bgm_title at volume 0", Printed);
        Run("click TitleScene ClickBGM");
        Assert.Equal(0, PlayerPrefs.GetInt("data_mute_bgm"));
        Assert.Equal("BGM  -  [ON]", Text("LabelBGM"));
        Assert.Contains("AudioSource: bgm_title at volume 1", Printed);

        Run("click TitleScene ClickMenuBack");
        Assert.False(Shown("Menu"));
        Assert.True(Shown("Buttons"));
        Run("click TitleScene ClickOption");
        Assert.Contains("AudioSource: one shot se_select at volume 0", Printed);
    }

    [Fact]
    public void RankingShowsTheSentScoresAndTheOtherViewsOpen()
    {
        Title();
        LobiRankingAPIBridge.SendRanking("MainScene", "SendRankingCallback", "com_obvotix_FlightRun", 42);
        Run("click TitleScene ClickRanking");
        Assert.Contains("AudioSource: one shot se_select", Printed);
        Assert.Contains("Lobi: PresentRanking com_obvotix_FlightRun: 42", Printed);
        Run("click TitleScene ClickOtherView", "click TitleScene ClickOtherGames");
        Assert.Contains("Kamcord.ShowWatchView", Printed);
        Assert.Contains("GameFeatAppController.show(com.unity3d.player.UnityPlayer.currentActivity)", Printed);
    }

    [Fact]
    public void DialogTextsFollowTheDeviceLanguageOnTitleReviewAndBattle()
    {
        foreach (var (lang, user, review, exit) in new[] {
            ("en_US.UTF-8", "User name", "Rate this game", "Exit"),
            ("ja_JP.UTF-8", "ユーザー名", "レビューのお願い", "ゲームをやめる") })
        {
            Environment.SetEnvironmentVariable("LANG", lang);
            PlayerPrefs.SetInt("ReviewDialogResumeCount", 4);
            Title();
            Assert.Equal(user, Text("UserNameLabel"));
            Assert.Equal(review, Text("DialogTitle"));
            Load("MainScene");
            Run("frames 1", "click MainScene ClickPause", "frames 1");
            Assert.Equal(exit, Text("MenuExitLabel"));
        }
    }

    // A server on this machine answering "1" on /on and "0" elsewhere.
    static HttpListener Serve(out string url)
    {
        var tcp = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
        tcp.Stop();
        var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        Task.Run(() =>
        {
            while (http.IsListening)
            {
                try
                {
                    var c = http.GetContext();
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath == "/on" ? "1" : "0"));
                    c.Response.Close();
                }
                catch (Exception) { }
            }
        });
        return http;
    }

    void AskAdFlag(string url, Scheme.onComplete complete, params string[] labels)
    {
        foreach (var (path, shown) in new[] { ("off", false), ("on", true) })
        {
            foreach (string label in labels) Find(label).SetActive(false);
            var www = Scheme.Instance.GET(url + path, complete);
            for (int i = 0; i < 300 && !www.isDone; i++) { SpinWait.SpinUntil(() => www.isDone, 30); Run("frames 1"); }
            Run("frames 2");
            Assert.DoesNotContain("TimeOut", Printed);
            Assert.Equal(shown ? "1" : "0", www.text);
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
        Assert.Equal("scene: NameScene", Printed.Trim());
    }
}
