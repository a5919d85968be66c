/*
 * Drives the game end to end through its test base: seed saved values, boot, tap buttons by item
 * type, advance game time and read the screen back as text. The tests cover the main window at
 * start, distance scoring and joystick steering in a run, both ways out of the tutorial, coin
 * pickup, and the frame-rate readout. Asserts on State and Save come after a wait, which gives the
 * game time to react.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void StartShowsTheMainWindowWithTheSavedCashAndRecordTheMovingTunnelAndMusic()
    {
        // Pairs are key then value as strings, written before boot so the main window reads them
        // at start.
        SeedSave("countCash", "120", "scoreRecord", "345");
        Boot();
        // The first tunnel segment's height is taken before waiting, so the assert at the end can
        // show the tunnel animates.
        var segment = scene.level.transform.Find("Tunel").GetChild(0);
        float y = segment.localPosition.y;
        Wait(0.5f);
        var screen = Screen();
        Assert.Equal(StateGame.MainMenuInstance, State);
        Assert.Contains("buttons: Play_Left, Options, MoreGames, Stats, Ads", screen);
        Assert.Contains("Label_Cash: 120", screen);
        Assert.Contains("Label_ScoreRecord: 345", screen);
        Assert.Contains("music: playing", screen);
        Assert.NotEqual(y, segment.localPosition.y);
    }

    [Fact]
    public void RunCountsTheDistanceRaisesTheRecordAndTheJoystickSteersWithTheCameraFollowing()
    {
        // Skipping the tutorial makes Play_Left open the pre-run screen, and a record of 10 is low
        // enough for a 1.5 second run to beat it.
        SeedSave("isTutorialSkip", "1", "scoreRecord", "10");
        Boot();
        Tap(TypeItem.Play_Left);
        Assert.Contains("buttons: Start, LeftArrow, RightArrow, Menu, Cash", Screen());
        Tap(TypeItem.Start);
        Assert.Equal(StateGame.GameNew, State);
        Wait(1.5f);
        // At 1.5 seconds the distance score must land between 20 and 25, and since 10 is passed
        // the record follows it exactly.
        Assert.InRange(Save.scoreCurrent, 20, 25);
        Assert.Equal(Save.scoreCurrent, Save.scoreRecord);
        Assert.Contains("New record!", Screen());
        Assert.Contains("Label_ScoreCurrent: " + Save.scoreCurrent, Screen());

        // With the stick held at 0.5, 1 for a second, the player must move forward past z 0.5 and
        // turn to a yaw between 5 and 90 degrees.
        scene.Stick(0.5f, 1);
        Wait(1);
        var player = scene.player.transform;
        Assert.True(player.position.z > 0.5f, "moved forward: " + player.position);
        Assert.InRange(player.eulerAngles.y, 5, 90);
        Assert.Equal(player.localPosition, scene.cameraOperator.transform.localPosition);
        // DeltaAngle handles the wrap at 360, so a camera at 355 and a player at 5 count as 10
        // degrees apart.
        Assert.InRange(Mathf.DeltaAngle(scene.cameraOperator.transform.eulerAngles.y, player.eulerAngles.y), -20, 20);
    }

    [Fact]
    public void TutorialEndsAfterFifteenCirclesAndTheGameStarts()
    {
        Boot();
        Tap(TypeItem.Play_Left);
        Assert.Equal(StateGame.TutorialStep1, State);
        Wait(1);
        Assert.Contains("buttons: TutorialSkip", Screen());
        Assert.Contains("Fly through 15 circles", Screen());
        // No input is given, so the 15 circles must be passed within the 60 second limit before
        // the state changes.
        WaitFor(() => State != StateGame.TutorialStep1, 60);
        Assert.Equal(StateGame.GameNewInstance, State);
        Assert.True(Save.isTutorialSkip);
    }

    [Fact]
    public void TutorialSkipStartsTheGame()
    {
        Boot();
        Tap(TypeItem.Play_Left);
        Tap(TypeItem.TutorialSkip);
        Assert.Equal(StateGame.GameNewInstance, State);
        Assert.True(Save.isTutorialSkip);
        Wait(1);
        Assert.Contains("Tutorial complete!", Screen());
    }

    [Fact]
    public void CoinsComeOnlyInARunAndAddToCashThroughTheFlyingCounter()
    {
        Boot();
        // Cash must stay 0 through 20 seconds in the menu and 20 on the pre-run screen, so coins
        // count only after Start.
        Save.isTutorialSkip = true;
        Wait(20);
        Tap(TypeItem.Play_Left);
        Wait(20);
        Assert.Equal(0, Save.countCash);
        Tap(TypeItem.Start);
        StandIn.Frame();
        // The nearest coin pattern is put on the player's path.
        var coin = Object.FindObjectsOfType<SphereCollider>().Where(c => c.tag == "cash").OrderByDescending(c => c.transform.position.y).First();
        var pattern = coin.transform.parent.parent;
        // Shifting the pattern by minus the chosen coin's x and z moves that coin to x 0, z 0,
        // with the pattern lowered to y -3.
        pattern.position = new Vector3(pattern.position.x - coin.transform.position.x, -3, pattern.position.z - coin.transform.position.z);
        WaitFor(() => Screen().Contains("nodeTakeMoney/TextPopupMineCraft(Clone): +"), 2);
        // The popup shows before any cash is added, so cash arrives only when the flying counter
        // lands.
        Assert.Equal(0, Save.countCash);
        WaitFor(() => Save.countCash > 0, 2);
        Assert.Equal(pattern.childCount, Save.countCash);
        StandIn.Frame();
        Assert.Contains("Label_Cash: " + pattern.childCount, Screen());
        // Once counted, no popup may stay under nodeTakeMoney.
        Assert.DoesNotContain(Object.FindObjectsOfType<TextPopup>(), p => p.transform.parent.name == "nodeTakeMoney");
    }

    [Fact]
    public void FpsCounterShowsTheFrameRate()
    {
        Boot();
        Wait(0.5f);
        // The readout is split across two labels, the first expected to show 6 and the second 0.
        Assert.Contains("FPS/number1: 6", Screen());
        Assert.Contains("FPS/number2: 0", Screen());
    }
}
