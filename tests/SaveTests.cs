/*
 * Checks that player progress survives a restart, that an old save file is taken into the new one
 * and removed, and that a save holding the wrong type is set aside while the game starts from
 * defaults.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void WhatThePlayerHasIsThereAgainAfterQuittingAndStarting()
    {
        Boot();
        Save.countCash = 77;
        Save.scoreRecord = 123;
        Save.countBonusLifeRevert = 5;
        Save.valueVolumeMusic = 0.25f;
        Save.skinPlayer2 = true;
        // Restart must reload every changed field, including the float volume and the skin flag,
        // and show the cash again.
        Restart();
        Assert.Equal(77, Save.countCash);
        Assert.Equal(123, Save.scoreRecord);
        Assert.Equal(5, Save.countBonusLifeRevert);
        Assert.Equal(0.25f, Save.valueVolumeMusic);
        Assert.True(Save.skinPlayer2);
        Assert.Contains("Label_Cash: 77", Screen());
    }

    [Fact]
    public void AnOldSaveIsMovedIntoTheNewSaveAndDeleted()
    {
        // The old-format file is written straight to disk before boot, so the game finds it on
        // first start.
        SaveManager.Instance.BinarySerialize("save.dat", new SaveConteiner { countCash = 40, scoreRecord = 300, countBonusForceMove = 7 });
        Boot();
        Assert.Equal(40, Save.countCash);
        Assert.Equal(300, Save.scoreRecord);
        Assert.Equal(7, Save.countBonusForceMove);
        // A moved old save also marks the tutorial as skipped.
        Assert.True(Save.isTutorialSkip);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save.dat")));
        Restart();
        Assert.Equal(40, Save.countCash);
    }

    [Fact]
    public void ASaveHoldingAnUnexpectedTypeIsRefused()
    {
        SaveManager.Instance.BinarySerialize("saveNew.dat", new List<int> { 5 });
        var refused = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "saveNew.dat"));
        Boot();
        Assert.Equal(0, Save.countCash);
        // Defaults after refusal: zero cash and three life bonuses.
        Assert.Equal(3, Save.countBonusLifeRevert);
        Assert.Equal(StateGame.MainMenuInstance, State);
        Restart();
        // After a restart the refused bytes are found unchanged under the same name with .bad
        // added.
        Assert.Equal(refused, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "saveNew.dat.bad")));
    }
}
