/*
 * Checks leader ranking on games built straight from round scores, and the turn timer's sound cues
 * by playing turns and reading printed sound lines after each wait.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The rules that the jobs rest on, where the job tests leave a branch untried.</summary>
public class RuleTests : AppTest
{
    /// <summary>
    /// Each int array becomes one player's round scores, in player order.
    /// </summary>
    private static MainFlow.Game Game(params int[][] roundScores)
    {
        var game = new MainFlow.Game();
        game.Players.AddRange(roundScores.Select(s => new MainFlow.Player { RoundScores = new List<int>(s) }));
        return game;
    }

    [Fact]
    public void LeadersHaveMostRoundWinsThenTheHighestTotalAndTiesAreKept()
    {
        // Player 0 wins rounds one and two, player 1 only round three, so player 0 leads on two
        // wins despite totalling 2 against 50.
        MainFlow.Game game = Game(new[] { 1, 1, 0 }, new[] { 0, 0, 50 });
        Assert.Equal(new[] { 0 }, game.LeadingPlayersIndexes);
        Assert.Equal(new[] { 2, 1 }, game.Players.Select(p => p.Wins));

        // One round win each, so the higher total, 5 against 3, decides.
        Assert.Equal(new[] { 1 }, Game(new[] { 3, 0 }, new[] { 0, 5 }).LeadingPlayersIndexes);
        // Round one ties at 4 between players 0 and 3; unless both are credited, player 2 would
        // lead alone, so players 0 and 2 tie on one win and a total of 4.
        Assert.Equal(new[] { 0, 2 }, Game(new[] { 4, 0 }, new[] { 0, 3 }, new[] { 0, 4 }, new[] { 4, -1 }).LeadingPlayersIndexes);
    }

    [Fact]
    public void SwitchTurnSoundWaitsForTheTimerEndedSound()
    {
        StartCustomGame("12", "Red", "Blue");
        Tap("StartTurnButton");
        App.Wait(12);
        string ended = Printed();
        Assert.Contains("sound: TimerEnded", ended);
        // A turn shorter than the warning time plus five seconds gets no running-out warning.
        Assert.DoesNotContain("TimeIsRunningOut", ended);
        App.Wait(1.3f);
        Assert.DoesNotContain("SwitchTurn", Printed());
        // SwitchTurn follows TimerEnded after more than 1.3 s but within 1.6 s.
        App.Wait(0.3f);
        Assert.Contains("sound: SwitchTurn", Printed());
    }

    [Fact]
    public void TimerWarnsOnceWhenRunningOutAndBeepsTheLastFiveSeconds()
    {
        Setup("Red", "Blue");
        Tap("TimeButton");
        Tap("TimeButton");
        Tap("ContinueButton");
        Tap("StartButton");
        Tap("StartTurnButton");
        App.Wait(19.5f);
        Assert.DoesNotContain("TimeIsRunningOut", Printed());
        App.Wait(1);
        Assert.Single(Regex.Matches(Printed(), "sound: TimeIsRunningOut"));
        App.Wait(10);
        string last = Printed();
        Assert.Equal(5, Regex.Matches(last, "sound: TimerLastSeconds").Count);
        Assert.DoesNotContain("TimeIsRunningOut", last);
        Assert.Contains("sound: TimerEnded", last);
    }
}
