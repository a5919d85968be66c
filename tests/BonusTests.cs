/*
 * Drives a started run through the three bonuses and checks saved charge counts, Time.timeScale,
 * the game manager's bonus states and the interface text that Screen() renders. Time slow is held
 * and released, force move is tried with and without forward flight, and the pause menu's offers
 * are bought with coins. Every check follows a Wait or WaitFor that runs frames, so the order of
 * input, wait and assert matters.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BonusTests : GameTest
{
    [Fact]
    public void HoldingTimeSlowEasesTimeToHalfWithItsIconReleaseKeepsTheRestAndTwentySecondsEndIt()
    {
        StartRun();
        // The hold takes a charge at once, leaving 2; later holds within the same 20 s take none.
        scene.Execute("hold slow");
        Assert.Equal(2, Save.countBonusTimeSlowNew);
        Wait(0.5f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(StateBonusTimeSlow.PROCESS, scene.gameManager.stateDoBonusTimeSlow);
        // The fill range admits a small share of the 20 s, such as 0.5 / 20 = 0.025.
        Assert.InRange(Gui<Image>("imageFillIconTimeSlow").fillAmount, 0.01f, 0.1f);

        scene.Execute("release slow");
        Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(StateBonusTimeSlow.None, scene.gameManager.stateDoBonusTimeSlow);

        // Pressing again resumes the time left without another charge, until the 20 s are used.
        scene.Execute("hold slow");
        Wait(5);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(2, Save.countBonusTimeSlowNew);
        // WaitFor fails unless the rest of the 20 s runs out within 16 s of frames.
        WaitFor(() => scene.gameManager.stateDoBonusTimeSlow == StateBonusTimeSlow.None, 16);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Gui<Image>("imageFillIconTimeSlow").fillAmount);

        // The unsteered run has crashed meanwhile. With no charge left the button blinks red, and
        // the blink ends hidden.
        Tap(TypeItem.Replay);
        // With no charges the hold takes the no-charge path and blinks red instead of slowing
        // time.
        Save.countBonusTimeSlowNew = 0;
        scene.Execute("hold slow");
        Wait(0.1f);
        Assert.Contains("imageREDBackIndicationSlowTime", Screen());
        Wait(0.5f);
        Assert.DoesNotContain("imageREDBackIndicationSlowTime", Screen());
    }

    [Fact]
    public void ForceMoveSpeedsTheForwardFlightForAMomentAndOtherwiseShowsItsPopup()
    {
        StartRun();
        // Without forward flight the tap is refused: the count stays 20 and only the popup
        // appears.
        Tap(TypeItem.GameBonusForceMove);
        Assert.Equal(20, Save.countBonusForceMove);
        WaitFor(() => Screen().Contains("Fly forward to use it"), 1);

        scene.Stick(0, 1);
        Wait(0.2f);
        Tap(TypeItem.GameBonusForceMove);
        Assert.Equal(19, Save.countBonusForceMove);
        Wait(0.1f);
        Assert.True(scene.player.data.SPEED > 1);
        Assert.Equal(StateBonusForceMove.Start, scene.gameManager.stateDoBonusForceMove);
        // Within 0.4 s of the tap the boost is over.
        Wait(0.3f);
        Assert.Equal(1f, scene.player.data.SPEED);
        Assert.Equal(StateBonusForceMove.None, scene.gameManager.stateDoBonusForceMove);
    }

    [Fact]
    public void BonusesAreBoughtForCoinsThroughTheAskWindowAndTooFewCoinsLeadToTheShop()
    {
        StartRun();
        // Twenty-five coins pay for two $10 purchases and leave 5.
        Save.countCash = 25;
        Tap(TypeItem.Pause);
        Tap(TypeItem.BonusLife);
        Assert.Contains("WndAsk_cg/WndAsk_text: Buy one life revert?", Screen());
        Assert.Contains("WndAsk_cg/WndAsk_value: $10", Screen());
        Tap(TypeItem.No);
        Assert.Equal(25, Save.countCash);
        Tap(TypeItem.BonusLife);
        Tap(TypeItem.Yes);
        Assert.Equal(15, Save.countCash);
        Assert.Equal(4, Save.countBonusLifeRevert);
        Assert.DoesNotContain("WndAsk_cg", Screen());
        Assert.Contains("buttons: Play_Right, Menu, Cash, BonusLife, BonusTime, BonusForceMoveBuy", Screen());
        Tap(TypeItem.BonusForceMoveBuy);
        Tap(TypeItem.Yes);
        Assert.Equal(5, Save.countCash);
        Assert.Equal(30, Save.countBonusForceMove);
        Assert.Contains("Label_BonusForceMove: 30", Screen());

        Tap(TypeItem.BonusTime);
        Assert.Contains("WndAsk_cg/WndAsk_value: $5", Screen());
        Assert.Contains("buttons: BuyReward, ButtonToShop, No", Screen());
        Tap(TypeItem.ButtonToShop);
        Assert.Contains("buttons: BackWhite, Buy50, Buy150, Buy500, BuyReward", Screen());
        Tap(TypeItem.BackWhite);
        Assert.Contains("buttons: Play_Right", Screen());

        // Loading the need-cash window and then the time-slow offer leaves the offer's question on
        // screen.
        scene.gui.LoadWindow(StateWindow.WndNeedCash);
        scene.gui.LoadWindow(StateWindow.BuyTimeBonus);
        Assert.Contains("WndAsk_cg/WndAsk_text: Buy one time slow?", Screen());
    }
}
