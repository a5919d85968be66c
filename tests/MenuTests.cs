/*
 * Boots the game to its menus and checks pause and resume, the skin shop, the settings sliders and
 * their saving across a restart, the throttled More Games and Stats buttons, and the grey cover
 * over reward buttons while offline. Screen() gives the visible buttons and labels as text; Volume
 * reads a named AudioSource field of the sound manager through Scene.Get.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    float Volume(string source) { return Scene.Get<AudioSource>(scene.managerSound, source).volume; }

    [Fact]
    public void PauseStopsTheRunResumeGoesOnAndMenuLeadsToTheStartWindow()
    {
        StartRun();
        scene.Stick(0, 1);
        Wait(0.5f);
        Tap(TypeItem.Pause);
        Assert.Equal(StateGame.Pause, State);
        float distance = scene.level.sum_distance;
        float z = scene.player.transform.position.z;
        Wait(1);
        // While paused, neither the level's distance nor the player's z moves over a full second.
        Assert.Equal(distance, scene.level.sum_distance);
        Assert.Equal(z, scene.player.transform.position.z);
        Tap(TypeItem.Play_Right);
        Assert.Equal(StateGame.GameNew, State);
        scene.Stick(0, 1);
        Wait(0.5f);
        Assert.True(scene.level.sum_distance > distance);
        Assert.True(scene.player.transform.position.z > z);
        Tap(TypeItem.Pause);
        Tap(TypeItem.Menu);
        Assert.Equal(StateGame.StartMenu, State);
        Assert.Contains("buttons: Start, LeftArrow, RightArrow, Menu, Cash", Screen());
    }

    [Fact]
    public void SkinsAreBrowsedBoughtForFiveHundredAndUsedWithTheirNames()
    {
        Boot();
        Save.isTutorialSkip = true;
        // 600 coins buy the $500 skin and leave 100, short of the next skin's $400.
        Save.countCash = 600;
        Tap(TypeItem.Play_Left);
        Assert.Contains("Label_NameCurrentSkin: Gangster", Screen());
        Tap(TypeItem.RightArrow);
        Assert.Contains("Label_NameCurrentSkin: CJ", Screen());
        Tap(TypeItem.BuyButtonSkin);
        Assert.Contains("WndAsk_cg/WndAsk_text: Buy the skin CJ", Screen());
        Assert.Contains("WndAsk_cg/WndAsk_value: $500", Screen());
        Tap(TypeItem.Yes);
        Assert.Equal(100, Save.countCash);
        Assert.True(Save.skinPlayer1);
        // A bought skin not yet in use shows UseButtonSkin and no Start.
        Assert.Contains("buttons: LeftArrow, RightArrow, Menu, Cash, UseButtonSkin", Screen());
        Tap(TypeItem.UseButtonSkin);
        Assert.Equal(1, Save.currentPlayer);
        Assert.Contains("buttons: Start, LeftArrow", Screen());
        Assert.True(scene.player.animatorSQ.transform.Find("cj").gameObject.activeSelf);
        Assert.False(scene.player.animatorSQ.transform.Find("negr").gameObject.activeSelf);

        Tap(TypeItem.RightArrow);
        Assert.Contains("Label_NameCurrentSkin: Stickman", Screen());
        Tap(TypeItem.BuyButtonSkin);
        Assert.Contains("WndAsk_cg/WndAsk_value: $400", Screen());
        Tap(TypeItem.No);
        Tap(TypeItem.LeftArrow);
        Tap(TypeItem.LeftArrow);
        Assert.Contains("Label_NameCurrentSkin: Gangster", Screen());
        // Gangster is no longer the current skin, so UseButtonSkin shows for it.
        Assert.Contains("UseButtonSkin", Screen());
    }

    [Fact]
    public void SettingsSetVolumesWithTheirPercentTextsAndQualityOnReleaseAllSaved()
    {
        Boot();
        Tap(TypeItem.Options);
        Assert.Contains("sliderMusic/value: 100%", Screen());
        Assert.True(scene.Slide("quality", 1));
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.True(scene.Slide("music", 0.5f));
        // 0.256 shows as 25%: the text drops the fraction rather than rounding to 26, while the
        // volume keeps 0.256.
        Assert.True(scene.Slide("sound", 0.256f));
        Assert.True(scene.Slide("quality", 1.6f));
        var screen = Screen();
        Assert.Contains("sliderMusic/value: 50%", screen);
        Assert.Contains("sliderSoundEffects/value: 25%", screen);
        Assert.Contains("sliderQuality/value: High", screen);
        Assert.Equal(0.5f, Volume("music"));
        Assert.Equal(0.256f, Volume("takeCash"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Tap(TypeItem.Back);
        Assert.Contains("buttons: Play_Left", Screen());

        // Level 0 is set before the restart, so reading 2 afterwards shows the saved quality was
        // applied.
        QualitySettings.SetQualityLevel(0);
        Restart();
        Assert.Equal(0.5f, Volume("music"));
        Assert.Equal(0.256f, Volume("takeCash"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void MoreGamesOpensOnceInFiveSecondsWithAConnectionAndStatsOnlyWhenSignedIn()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Boot();
            Tap(TypeItem.MoreGames);
            Tap(TypeItem.MoreGames);
            // The second tap within 5 s opens nothing and shows the wait popup instead.
            WaitFor(() => Screen().Contains("Please wait"), 1);
            Wait(5);
            Tap(TypeItem.MoreGames);
            // Not signed in, Stats opens no leaderboard; once signed in it opens one.
            Tap(TypeItem.Stats);
            Social.localUser.authenticated = true;
            Tap(TypeItem.Stats);
            Application.internetReachability = NetworkReachability.NotReachable;
            // After going offline neither tap opens anything, so the totals stay at two More Games
            // and one leaderboard.
            Wait(3);
            Tap(TypeItem.MoreGames);
            Tap(TypeItem.Stats);
            WaitFor(() => Screen().Contains("Turn on the internet"), 1);
        }
        finally
        {
            // Restored even when a step fails, since the opens are counted from the captured text.
            Console.SetOut(console);
        }
        var text = output.ToString();
        // Splitting on a line and subtracting one counts its occurrences.
        Assert.Equal(2, text.Split(new[] { "[promo] would open: More Games" }, StringSplitOptions.None).Length - 1);
        Assert.Equal(1, text.Split(new[] { "[social] leaderboard shown" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void ConnectionCheckEverySecondTurnsTheRewardButtonsOffAndOn()
    {
        Boot();
        Wait(0.6f);
        var cover = Gui<GameObject>("greyRewardButtonCashWindow");
        Assert.False(cover.activeSelf);
        Application.internetReachability = NetworkReachability.NotReachable;
        // 1.1 s is longer than the one-second check interval, so a check runs before each assert.
        Wait(1.1f);
        Assert.True(cover.activeSelf);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Wait(1.1f);
        Assert.False(cover.activeSelf);
    }
}
