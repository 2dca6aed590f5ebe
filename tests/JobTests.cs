/*
 * Drives the whole app as a user would, one xUnit test per job. AppTest gives each test a fresh
 * preferences file and a started app. Tap and Type act on objects found by name and then run one
 * EngineHost.Frame, and App.Wait moves game time on. Assertions read shown objects, Text contents,
 * MainFlow state and the console: "sound: " lines come from AudioSource.PlayOneShot unless muted,
 * and "open: " lines come from Application.OpenURL. Calling Start() midway reruns the app on the
 * same saved file, so the checks after it test what survives a restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the app, driven through the start's own functions.</summary>
public class JobTests : AppTest
{
    [Fact]
    public void StartShowsMainMenuAndResumesTimerOnThePlayerWhoseTurnItWas()
    {
        // The constructor redirects the console before App.Start runs, so the MenuLoaded clip of
        // the first start is already in Printed.
        Assert.Contains("sound: MenuLoaded", Printed());
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("Timer"));

        // First index 1 taps StartToggle2, so Blue begins. One end of turn moves play to index 2,
        // Green, who must still be current and lit after the restart, with Blue's indicator off.
        StartGame(1, "Red", "Blue", "Green");
        Tap("EndTurnButton");
        Start();

        Assert.True(Shown("Timer"));
        Assert.False(Shown("MainMenu"));
        Assert.Equal(new[] { "Red", "Blue", "Green" }, Flow.CurrentGame.Players.Select(p => p.PlayerName));
        Assert.Equal(2, Flow.CurrentGame.CurrentPlayerTurn);
        Assert.True(Flow.InGamePlayersRef.PlayerEntries[2].ActiveIndicator.gameObject.activeSelf);
        Assert.False(Flow.InGamePlayersRef.PlayerEntries[1].ActiveIndicator.gameObject.activeSelf);
    }

    [Fact]
    public void MainMenuShowsVersionAndOpensStoreLinks()
    {
        Tap("AboutButton");
        Assert.Equal("Version: " + Application.version, Text("VersionText"));
        Tap("AboutCloseButton");
        Assert.False(Shown("AboutPopup"));
        // Drops earlier output so only the three link taps are checked.
        Printed();

        // The popup is reopened before each link and must be closed after the last one.
        foreach (string link in new[] { "FreemiumButton", "PremiumButton", "JuniorButton" })
        {
            Tap("MoreGamesButton");
            Tap(link);
        }

        Assert.Equal(new[]
        {
            "open: market://details?id=com.example.tiletimerfree",
            "open: https://play.google.com/store/apps/details?id=com.example.tiletimer",
            "open: https://play.google.com/store/apps/details?id=com.example.tiletimerjunior"
        }, Printed().Split('\n').Where(l => l.StartsWith("open:")).Select(l => l.Trim()));
        Assert.False(Shown("MoreGamesPopup"));
    }

    [Fact]
    public void GameSetupCyclesOptionsAndRefusesBadNamesAndEmptyCustomTime()
    {
        // Setup starts at 90 seconds. Four taps cycle Custom, 30, 60 and back to 90. Three taps of
        // the player count give 3, 4 and back to 2, where the third name row is hidden again.
        Tap("PlayButton");
        Assert.Equal("90 sec", Text("TimeButtText"));
        Assert.Equal(new[] { "Custom", "30 sec", "60 sec", "90 sec" }, Enumerable.Range(0, 4).Select(i =>
        {
            Tap("TimeButton");
            return Text("TimeButtText");
        }));
        Assert.False(Shown("PlayerSetup3"));
        Assert.Equal(new[] { "3", "4", "2" }, Enumerable.Range(0, 3).Select(i =>
        {
            Tap("PlayerNumberButton");
            return Text("PlayerNumberButtText");
        }));
        Assert.False(Shown("PlayerSetup3"));
        Printed();

        // With both names empty, Continue shows the Enter Name error and the Error clip. Two
        // players both named Red get the same error, so duplicate names are refused too.
        Tap("ContinueButton");
        Assert.Equal("Enter Name", Text("ErrorTitle"));
        Assert.Contains("sound: Error", Printed());
        Tap("ErrorOkButton");
        Assert.False(Shown("ErrorPopup"));
        Type("PlayerNameField1", "Red");
        Type("PlayerNameField2", "Red");
        Tap("ContinueButton");
        Assert.Equal("Enter Name", Text("ErrorTitle"));
        Tap("ErrorOkButton");

        Type("PlayerNameField2", "Blue");
        // One tap from 90 seconds selects Custom, and Continue with the time field still empty
        // gives Oops!.
        Tap("TimeButton");
        Tap("ContinueButton");
        Assert.Equal("Oops!", Text("ErrorTitle"));
        Tap("ErrorOkButton");
        // A bare 45 is shown as "45 sec", and text already ending in " sec" is kept as typed. The
        // game then runs on 50 seconds, shown as 50.0.
        Type("TimeField", "45");
        Assert.Equal("45 sec", App.Find("TimeField").GetComponent<InputField>().text);
        Type("TimeField", "50 sec");
        Assert.Equal("50 sec", App.Find("TimeField").GetComponent<InputField>().text);
        Tap("ContinueButton");
        Assert.False(Shown("ErrorPopup"));
        Tap("StartButton");

        Assert.Equal(50, Flow.CurrentGame.Time);
        Assert.Equal("50.0", Text("TimerField"));
    }

    [Fact]
    public void StartingPlayerBeginsTheTimerAndRandomPicksOneOfThePlayers()
    {
        // Continue lists the three names, offers no fourth start toggle and has the first toggle
        // on.
        Setup("Red", "Blue", "Green");
        Tap("ContinueButton");
        Assert.Equal(new[] { "Red", "Blue", "Green" }, Enumerable.Range(1, 3).Select(i => Text("NameFld", i)));
        Assert.False(Shown("StartToggle4"));
        Assert.True(Flow.GameSetupRef.Toggles[0].isOn);

        // Choosing the third toggle turns the first off, and the game begins at index 2.
        Tap("StartToggle3");
        Assert.False(Flow.GameSetupRef.Toggles[0].isOn);
        Tap("StartButton");
        Assert.True(Shown("Timer"));
        Assert.Equal(2, Flow.CurrentGame.CurrentPlayerTurn);

        // Back to setup and Start again without choosing; the check only bounds the turn to the
        // three players.
        Tap("TimerBackButton");
        Tap("TimerPopupConfirmButton");
        Tap("ContinueButton");
        Tap("StartButton");
        Assert.Equal(3, Flow.CurrentGame.Players.Count);
        Assert.InRange(Flow.CurrentGame.CurrentPlayerTurn, 0, 2);
    }

    [Fact]
    public void TimerRunsPausesEndsTurnsMutesAndConfirmsItsPopups()
    {
        StartGame(0, "Red", "Blue");
        // The clock holds at 90.0 until StartTurnButton. It reads 89.0 after one second, and the
        // two paused seconds are not counted, so one more second gives 88.0.
        App.Wait(1);
        Assert.Equal("90.0", Text("TimerField"));
        Tap("StartTurnButton");
        App.Wait(1);
        Assert.Equal("89.0", Text("TimerField"));
        Tap("PauseButton");
        App.Wait(2);
        Tap("UnpauseButton");
        App.Wait(1);
        Assert.Equal("88.0", Text("TimerField"));
        Printed();

        // The last 88 seconds run the clock out: the TimerEnded clip plays and the turn passes to
        // index 1. EndTurnButton then wraps to index 0 with the VPressed clip.
        App.Wait(88);
        Assert.Contains("sound: TimerEnded", Printed());
        Assert.Equal(1, Flow.CurrentGame.CurrentPlayerTurn);
        Tap("EndTurnButton");
        Assert.Contains("sound: VPressed", Printed());
        Assert.Equal(0, Flow.CurrentGame.CurrentPlayerTurn);

        // Muting hides SoundOnButton and silences the end of turn. Unmuting shows it again, and
        // that tap already plays Click.
        Tap("SoundOnButton");
        Assert.False(Shown("SoundOnButton"));
        Tap("EndTurnButton");
        Assert.DoesNotContain("sound:", Printed());
        Tap("SoundOffButton");
        Assert.True(Shown("SoundOnButton"));
        Assert.Contains("sound: Click", Printed());

        // Cancelling the End Round popup closes it and leaves the timer paused, as UnpauseButton
        // shows. A confirmed back popup returns to game setup.
        Tap("StartTurnButton");
        Tap("EndRoundButton");
        Assert.Equal("End Round", Text("TimerPopupTitleText"));
        Tap("TimerPopupCancelButton");
        Assert.False(Shown("TimerPopup"));
        Assert.True(Shown("UnpauseButton"));
        Tap("TimerBackButton");
        Assert.Equal("Back To Menu", Text("TimerPopupTitleText"));
        Tap("TimerPopupConfirmButton");
        Assert.True(Shown("GameSetup"));
    }

    [Fact]
    public void EndOfRoundScoringAddsTilesAndUndoes()
    {
        // With no players passed, ScoreRound only ends the round. The first player's entry has no
        // previous player to go back to.
        StartGame(0, "Red", "Blue");
        ScoreRound();
        Assert.False(Shown("PreviousButton"));

        // The calculation shows tiles 5, 14, 15 and 16 adding 5, 30, 100 and 200. So 5+30 gives
        // -35 and all four give -335. Backspace drops the last 200, leaving -135.
        Tap("Tile5");
        Tap("Tile14");
        Assert.Equal("-35", Text("ResultText"));
        Tap("Tile15");
        Tap("Tile16");
        Assert.Equal("-335", Text("ResultText"));
        Assert.Equal("5+30+100+200", Text("ResultCalculationText"));
        Tap("BackspaceButton");
        Assert.Equal("-135", Text("ResultText"));
        Tap("ClearButton");
        Assert.Equal("0", Text("ResultText"));
        Assert.Equal(string.Empty, Text("ResultCalculationText"));

        // The first player submits -3 and the second taps tile 7. Previous goes back with a Click
        // to -3 and hides itself there. Resubmitting returns to the kept -7, and the second submit
        // opens Conclude.
        Tap("Tile3");
        Tap("SubmitButton");
        Tap("Tile7");
        Printed();
        Tap("PreviousButton");
        Assert.Contains("sound: Click", Printed());
        Assert.Equal("-3", Text("ResultText"));
        Assert.False(Shown("PreviousButton"));
        Tap("SubmitButton");
        Assert.Equal("-7", Text("ResultText"));
        Tap("SubmitButton");
        Assert.True(Shown("Conclude"));
    }

    [Fact]
    public void ResultsShareTheRoundAndEndTheGameWithTheLeader()
    {
        // Ann and Bob end round one on tile 5 and Cid on tile 12. The fourth to seventh ScoreFld
        // read 4, 4, -7 and one empty slot. Ann and Bob both glow, and the third legend separator
        // is clear while the second is white.
        StartGame(0, "Ann", "Bob", "Cid");
        ScoreRound(new[] { 5 }, new[] { 5 }, new[] { 12 });

        Assert.Equal("Round 1", Text("RoundNumberText"));
        Assert.Equal(new[] { "4", "4", "-7", "" }, Enumerable.Range(1, 4).Select(i => Text("ScoreFld", 3 + i)));
        Assert.True(Shown("WinnerIndicator", 2));
        Assert.False(Shown("WinnerIndicator", 3));
        Assert.Equal(new[] { "Ann", "Bob", "Cid", "" }, Enumerable.Range(1, 4).Select(i => Text("Legend" + i)));
        Assert.Equal(Color.clear, Flow.ConcludeCanvasRef.LegendPlayerSeparators[2].color);
        Assert.Equal(Color.white, Flow.ConcludeCanvasRef.LegendPlayerSeparators[1].color);
        Assert.Equal(new[] { true, true, false }, Flow.InGamePlayersRef.PlayerEntries.Take(3).Select(e => e.WinnerGlow.activeSelf));

        // In round two only Cid taps no tiles, and only Cid glows. After the restart round one
        // still reads 4, 4, -7, and totals of -16, -16 and 33 mean Ann and Bob each lost 20 and
        // Cid gained 40.
        Tap("NextRoundButton");
        Assert.True(Shown("Timer"));
        Assert.Equal(2, Flow.CurrentGame.Rounds);
        ScoreRound(new[] { 13, 7 }, new[] { 13, 7 }, new int[0]);
        Assert.Equal("Round 2", Text("RoundNumberText", 2));
        Assert.Equal(new[] { false, false, true }, Flow.InGamePlayersRef.PlayerEntries.Take(3).Select(e => e.WinnerGlow.activeSelf));
        Start();
        Assert.Equal(new[] { "4", "4", "-7" }, Enumerable.Range(1, 3).Select(i => Text("ScoreFld", 3 + i)));
        Assert.Equal(new[] { "-16", "-16", "33" }, Enumerable.Range(1, 3).Select(i => Text("ScoreFld", i)));

        // Cancel closes the prompt. Confirming names Cid, on the highest total, as the sole
        // winner, with one win and 33 points, and clears the saved game.
        Tap("EndGameButton");
        Tap("EndGameCancelButton");
        Assert.False(Shown("GameEndPromptPopup"));
        Tap("EndGameButton");
        Tap("EndGameConfirmButton");
        Assert.Equal("The Winner is:", Text("TheWinnerIsText"));
        Assert.Equal("Cid", Text("NameFld", 4));
        Assert.False(Shown("Winner2"));
        Assert.Contains(">1<", Text("WinAndScoreText").Split('\n')[0]);
        Assert.Contains(">33<", Text("WinAndScoreText").Split('\n')[1]);
        Assert.Null(Flow.LocalStorageRef.SavedGameData);
        Tap("LeaveGameButton");
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void PlayersMenuAddsSelectsSearchesRemovesAndClears()
    {
        // Six names are offered, but the pool stops at five and the sixth leaves the popup open.
        // Each added player gets a picture, is selected and joins the game.
        Tap("PlayersButton");
        foreach (string name in new[] { "Green", "Blue", "Pink", "Gray", "Teal", "Ox" })
        {
            Tap("AddPlayersButton");
            Type("NewPlayerNameField", name);
            Tap("AddPlayerOkButton");
        }
        Assert.True(Shown("AddPlayerPopup"));
        Assert.Equal(5, Flow.PlayerPool.Count);
        Tap("AddPlayerCancelButton");
        Assert.Equal(new[] { "Green", "Blue", "Pink", "Gray", "Teal" }, Enumerable.Range(1, 5).Select(i => Text("NameFld", i)));
        Assert.NotNull(App.Find("PlayerImage").GetComponent<Image>().sprite);
        Assert.True(App.Find("SelectToggle").GetComponent<Toggle>().isOn);
        Assert.Equal(5, Flow.CurrentGame.Players.Count);

        // Deselecting the fifth player leaves four in the game; a second tap keeps it off and the
        // count at four.
        Tap("SelectToggle", 5);
        Assert.Equal(4, Flow.CurrentGame.Players.Count);
        Tap("SelectToggle", 5);
        Assert.Equal(4, Flow.CurrentGame.Players.Count);
        Assert.False(App.Find("SelectToggle", 5).GetComponent<Toggle>().isOn);

        // The lower-case query gr lists Green and Gray, so matching is not case-exact. Removing
        // the first row deletes Green, and clearing all empties both the list and the game's
        // players.
        Type("SearchField", "gr");
        Assert.Equal("Green", Text("NameFld", 1));
        Assert.Equal("Gray", Text("NameFld", 2));
        Assert.False(Shown("NameFld", 3));
        Type("SearchField", "");
        Tap("RemoveButton");
        Assert.Equal("Blue", Text("NameFld"));
        Assert.DoesNotContain(Flow.PlayerPool, p => p.PlayerName == "Green");

        Tap("ClearPlayersButton");
        Tap("ClearPlayersOkButton");
        Assert.False(Shown("PoolEntry(Clone)"));
        Assert.Empty(Flow.CurrentGame.Players);
    }

    [Fact]
    public void RulesPagePlacesImagesAtTheirMarkers()
    {
        BaseGameRulesView rules = Flow.GameRulesCanvasRef;
        rules.GameRulesText.text = "How to play\nTap {Timer} to start; a Joker counts 30.";
        Tap("RulesButton");

        Assert.False(rules.Images[0].gameObject.activeSelf);
        Assert.True(rules.Images[1].gameObject.activeSelf);
        Assert.Equal(new Vector2(0, -14), rules.Images[1].rectTransform.anchoredPosition);
        Assert.Equal(new Vector2(0, 1), rules.Images[1].rectTransform.pivot);

        rules.ScrollRectRef.verticalNormalizedPosition = 0;
        // The top is a vertical normalized position of 1.
        Tap("TopButton");
        Assert.Equal(1, rules.ScrollRectRef.verticalNormalizedPosition);
        Tap("RulesBackButton");
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void PressedButtonAndToggleShowTheirState()
    {
        StartGame(0, "Red", "Blue");
        Tap("StartTurnButton");
        EventTrigger trigger = App.Find("PauseButton").GetComponent<EventTrigger>();
        var icon = (RectTransform)App.Find("Icon").transform;
        Printed();
        trigger.triggers.First(e => e.eventID == EventTriggerType.PointerDown).callback.Invoke(new BaseEventData());
        Assert.Equal(-10, icon.anchoredPosition.y);
        Assert.Contains("sound: Click", Printed());
        trigger.triggers.First(e => e.eventID == EventTriggerType.PointerUp).callback.Invoke(new BaseEventData());
        Assert.Equal(0, icon.anchoredPosition.y);

        Tap("TimerBackButton");
        Tap("TimerPopupConfirmButton");
        Tap("ContinueButton");
        // Box 1 starts on its first child. After the second toggle is chosen, Box 1 shows its
        // second child at y 0, while Box 3 shows its first child and sits 10 lower, like the
        // pressed icon.
        Transform Box(int k) => App.Find("Box", k).transform;
        Assert.True(Box(1).GetChild(0).gameObject.activeSelf);
        Tap("StartToggle2");
        Assert.Equal(new[] { false, true }, new[] { 0, 1 }.Select(i => Box(1).GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => Box(3).GetChild(i).gameObject.activeSelf));
        Assert.Equal(-10, ((RectTransform)Box(3)).anchoredPosition.y);
        Assert.Equal(0, ((RectTransform)Box(1)).anchoredPosition.y);
    }
}
