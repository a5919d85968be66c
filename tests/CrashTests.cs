/*
 * Crashes started runs and checks what follows: the events AppMetrica records, the crash window's
 * buttons, picture and text, replay and menu, how often interstitials are requested, and the life
 * revert paid by a charge or a reward video. Crash() only runs up to 10 s of frames until the
 * Crash state, so a run must already be heading into a wall or an obstacle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrashTests : GameTest
{
    /// <summary>
    /// Counts interstitial requests among all reported events; tests compare against a count taken
    /// at their start.
    /// </summary>
    int Interstitials { get { return AppMetrica.Instance.reported.Count(e => e == "Ads: Call APPODEAL INTERSTITIAL"); } }

    void Crash() { WaitFor(() => State == StateGame.Crash, 10); }

    [Fact]
    public void AWallOrAnObstacleEndsTheRunInTheCrashWindowWithTheShotAndAText()
    {
        StartRun();
        scene.Stick(0, 1);
        Crash();
        Assert.Contains("Dead, wall", AppMetrica.Instance.reported);
        Assert.Contains("buttons: Menu, Replay, DeadBonusLife", Screen());
        Assert.Equal(new Vector2(510, 582), Gui<Image>("WndDead_pic").sprite.rect.size);
        // Values still beginning with WndDead are left out of the eight allowed texts.
        var texts = Enumerable.Range(0, 8).Select(i => TLabelLocalize.Instance.GetTextByKey("WndDeadTextFly" + i));
        Assert.Contains(Gui<Text>("WndDead_textFly").text, texts.Where(t => !t.StartsWith("WndDead")));

        scene.StickRelease();
        Tap(TypeItem.Replay);
        Assert.Equal(StateGame.GameNewInstance, State);
        Crash();
        Assert.Contains(AppMetrica.Instance.reported, e => e.StartsWith("Dead, obstacle: casual_"));
        // The obstacle that was hit is gone before the next run's first frame.
        Tap(TypeItem.Replay);
        Wait(2);
        Assert.Equal(StateGame.GameNewInstance, State);
        // Two seconds on, the new run is alive with 25 to 35 of distance covered.
        Assert.InRange(scene.level.sum_distance, 25, 35);
        Crash();
        Tap(TypeItem.Menu);
        Wait(1);
        Assert.Equal(StateGame.StartMenuInstance, State);
    }

    [Fact]
    public void EveryThirdCrashShowsAnInterstitialNoneAfterAdRemoval()
    {
        StartRun();
        int shown = Interstitials;
        for (int i = 0; i < 3; i++)
        {
            Crash();
            // Crashes one and two add nothing and crash three adds one.
            Assert.Equal(shown + (i == 2 ? 1 : 0), Interstitials);
            Tap(TypeItem.Replay);
        }
        Save.isADSBUY = true;
        for (int i = 0; i < 3; i++)
        {
            Crash();
            Tap(TypeItem.Replay);
        }
        // The sixth crash would be the next third one, but with ads bought the total stays one
        // above the start.
        Assert.Equal(shown + 1, Interstitials);
    }

    [Fact]
    public void DeadBonusLifeUsesAChargeRunsTheLevelBackAndPlayGoesOn()
    {
        StartRun();
        Crash();
        float crashedAt = scene.level.sum_distance;
        float back = scene.level.CalculateDistanceBonusRevert();
        Tap(TypeItem.DeadBonusLife);
        Assert.Equal(2, Save.countBonusLifeRevert);
        Assert.Equal(StateGame.DieRevertLife, State);
        var states = new List<StateBonusLifeRevert>();
        float lowest = crashedAt;
        WaitFor(() =>
        {
            var s = scene.gameManager.stateDoBonusLifeRevert;
            // Records a state only when it changes; on the empty list LastOrDefault gives the
            // enum's default, so a first state equal to it is not recorded.
            if (states.LastOrDefault() != s) states.Add(s);
            lowest = System.Math.Min(lowest, scene.level.sum_distance);
            return State == StateGame.GameContinue;
        }, 10);
        Assert.Equal("IN_UP FLY_UP OUT_UP IN_DOWN None", string.Join(" ", states));
        // Braking ends where the level has run back half the gap above the obstacle that was hit.
        Assert.InRange(crashedAt - lowest, back - 1.5f, back + 1.5f);
        Assert.Equal(StatePlayer.Control, scene.player.statePlayer);
        Assert.Equal(15f, scene.level.speed);
        Assert.Contains("buttons: Pause, GameBonusForceMove", Screen());
        float resumedAt = scene.level.sum_distance;
        Wait(0.5f);
        Assert.True(scene.level.sum_distance > resumedAt);
    }

    [Fact]
    public void WithNoChargeARewardVideoGivesTheRevertOtherwiseTheButtonBlinks()
    {
        StartRun();
        Save.countBonusLifeRevert = 0;
        Crash();
        Tap(TypeItem.DeadBonusLife);
        WaitFor(() => State == StateGame.DieRevertLife, 1);
        Assert.Contains("Use bonus bonusLifeRevert Reward", AppMetrica.Instance.reported);
        Assert.False(scene.appodeal.isLifeRevertBonusWait);
        // The video, not a charge, paid for the revert, so the count stays 0.
        Assert.Equal(0, Save.countBonusLifeRevert);

        // The reward waits out its cooldown now, so the button only blinks with its popup.
        Crash();
        Tap(TypeItem.DeadBonusLife);
        // The refused tap leaves the state at Crash; only the red indicator and the popup respond.
        Assert.Equal(StateGame.Crash, State);
        Wait(0.1f);
        Assert.True(Gui<CanvasGroup>("imageREDBackIndicationRevertLife").alpha > 0);
        Assert.Contains("No bonus left", Screen());
    }

    [Fact]
    public void AVideoClosedUnfinishedDropsTheWaitingRevert()
    {
        StartRun();
        Crash();
        scene.appodeal.isLifeRevertBonusWait = true;
        scene.appodeal.onRewardedVideoClosed(false);
        Assert.False(scene.appodeal.isLifeRevertBonusWait);
        Wait(1);
        Assert.Equal(StateGame.Crash, State);
    }
}
