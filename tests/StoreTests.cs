/*
 * Covers the coin store and ad removal: packs pay out only once a purchase is approved, ad removal
 * comes back from the receipt after a restart, and the reward video pays 20 coins then locks for
 * 180 seconds and needs a connection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Boots, skips the tutorial so Play_Left opens the pre-run screen, and opens the store from
    /// its Cash button.
    /// </summary>
    void OpenStore()
    {
        Boot();
        Save.isTutorialSkip = true;
        Tap(TypeItem.Play_Left);
        Tap(TypeItem.Cash);
        // The first check for a loaded video comes after half a second.
        Wait(0.6f);
    }

    [Fact]
    public void CoinPacksAndAdRemovalAreGivenOnlyForAPaidPurchase()
    {
        OpenStore();
        // Without approval the tap gives nothing, so this first Buy50 leaves cash at 0.
        Tap(TypeItem.Buy50);
        Assert.Equal(0, Save.countCash);
        UnityPurchasing.ApprovePurchases = true;
        Tap(TypeItem.Buy50);
        Assert.Equal(250, Save.countCash);
        Tap(TypeItem.Buy150);
        Tap(TypeItem.Buy500);
        // Buy50 gives 250, so Buy150 and Buy500 together must add 1500 to reach 1750.
        Assert.Equal(1750, Save.countCash);
        Assert.Contains("Label_Cash: 1750", Screen());

        Tap(TypeItem.BackWhite);
        Tap(TypeItem.Menu);
        Assert.Contains("cgMainADSIcon", Screen());
        Tap(TypeItem.Ads);
        Assert.True(Save.isADSBUY);
        Assert.DoesNotContain("cgMainADSIcon", Screen());
    }

    [Fact]
    public void AdRemovalIsFoundAgainFromTheReceiptWhenTheStoreInitializesAnew()
    {
        Boot();
        UnityPurchasing.ApprovePurchases = true;
        Tap(TypeItem.Ads);
        Assert.True(Save.isADSBUY);

        // Clearing the flag before the restart shows that the value is restored from the receipt,
        // not just from the save.
        Save.isADSBUY = false;
        Restart();
        Assert.True(Save.isADSBUY);
        Assert.DoesNotContain("cgMainADSIcon", Screen());
    }

    [Fact]
    public void ARewardVideoGivesTwentyCoinsThenWaitsOneHundredEightySecondsOnlyWithAConnection()
    {
        OpenStore();
        Tap(TypeItem.BuyReward);
        Assert.Equal(20, Save.countCash);
        Wait(1);
        // One second into the 180 second lock the timer shows 2:59 and the reward button is
        // greyed.
        Assert.Contains("cg_WndStore/timerRecoveryREward: 2:59", Screen());
        Assert.True(Gui<GameObject>("greyRewardButtonCashWindow").activeSelf);
        Tap(TypeItem.BuyReward);
        WaitFor(() => Screen().Contains("Please wait"), 1);

        // 179 more seconds end the lock, so the timer label goes away.
        Wait(179);
        Assert.DoesNotContain("timerRecoveryREward", Screen());
        Application.internetReachability = NetworkReachability.NotReachable;
        Wait(1.1f);
        Tap(TypeItem.BuyReward);
        WaitFor(() => Screen().Contains("Turn on the internet"), 3);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Wait(1.1f);
        Tap(TypeItem.BuyReward);
        // Of the four taps only the first and last may pay, so the reward event is reported
        // exactly twice.
        Assert.Equal(2, AppMetrica.Instance.reported.Count(e => e == "Get Reward Cash 20"));
    }
}
