/*
 * Round-trips a saved game and the last menu state through LocalStorage on a fresh prefs file,
 * then shows that running Init again under another storage version leaves neither value readable;
 * GameSettings gets its version and Init before LocalStorage is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalStorageTests
{
    [Fact]
    public void SavedGameAndMenuStateReadBackUntilTheVersionChanges()
    {
        // A new GUID-named temp file keeps prefs from earlier runs out of this test.
        EngineHost.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        EngineHost.Reset();
        var main = new GameObject("Main");
        GameSettings settings = main.AddComponent<GameSettings>();
        settings.LocalStorageVersion = "v1.";
        settings.Init();
        LocalStorage storage = main.AddComponent<LocalStorage>();
        storage.Init();

        var game = new MainFlow.Game { Time = 45, CurrentPlayerTurn = 1 };
        // Negative round scores check that signed values survive the round trip.
        game.Players.Add(new MainFlow.Player { ID = 1, PlayerName = "Red", ImageURL = "avatar2", RoundScores = new List<int> { 12, -4 } });
        game.Players.Add(new MainFlow.Player { ID = 2, PlayerName = "Blue", ImageURL = "avatar5", RoundScores = new List<int> { -12, 4 } });
        storage.SavedGameData = game;
        storage.LastMenuState = MainFlow.MenuState.Conclude;

        MainFlow.Game read = storage.SavedGameData;
        Assert.Equal(new[] { "Red", "Blue" }, read.Players.ConvertAll(p => p.PlayerName));
        Assert.Equal(new[] { "avatar2", "avatar5" }, read.Players.ConvertAll(p => p.ImageURL));
        Assert.Equal(new[] { 12, -4 }, read.Players[0].RoundScores);
        Assert.Equal(new[] { -12, 4 }, read.Players[1].RoundScores);
        Assert.Equal(2, read.Players[1].ID);
        Assert.Equal(45, read.Time);
        Assert.Equal(1, read.CurrentPlayerTurn);
        Assert.Equal(MainFlow.MenuState.Conclude, storage.LastMenuState);

        // Restoring v1. before reading means the null game and the default Main state come from
        // the Init run under v2.
        settings.LocalStorageVersion = "v2.";
        storage.Init();
        settings.LocalStorageVersion = "v1.";
        Assert.Null(storage.SavedGameData);
        Assert.Equal(MainFlow.MenuState.Main, storage.LastMenuState);
    }
}
