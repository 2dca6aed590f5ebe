/*
 * Shows the per-round score table and the game-end winner popup. UpdatePlayers adds a RoundEntry
 * row for each round beyond those already shown, scrolls to the bottom, hides both popups and
 * refreshes the legend and winner glows from the game's leading players. ShowEndGamePopup lists
 * the leaders, shows the first leader's wins and score, then raises EFinishGame. EndGame raises
 * ELeaveGame, and NextRound advances the round number and returns to the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConcludeScreen : MonoBehaviour
{
    public MainFlow MainFlowRef;
    public InGamePlayers InGamePlayersRef;

    public RoundEntry RoundEntryPF;
    public Transform RoundCont;
    public Text[] LegendPlayers;
    public GameObject[] WinnerGlows;
    public Image[] LegendPlayerSeparators;

    public ScrollRect RoundsScrollRect;

    public GameObject GameEndPromptPopup;
    public GameObject GameEndPopup;
    public PlayerEntryBase[] GameEndPopupPlayers;
    public Text TheWinnerIsText;
    public Text WinAndScoreText;
    public Animator GameEndPopupAnimatorRef;

    public List<RoundEntry> RoundEntries = new List<RoundEntry>();

    public Action ELeaveGame, EFinishGame;

    public void UpdatePlayers()
    {
        // Starting at the existing row count means only new rounds get rows. With 3 rows and
        // Rounds = 5, rows for indices 3 and 4 are added. Clear empties the list so that rows
        // start again from zero.
        for (int i = RoundEntries.Count; i < MainFlowRef.CurrentGame.Rounds; i++)
        {
            RoundEntry entry = Instantiate(RoundEntryPF, RoundCont);
            entry.Fill(i, MainFlowRef.CurrentGame.Players.Count, MainFlowRef.CurrentGame.Players);
            RoundEntries.Add(entry);
        }
        // A vertical normalized position of 0 is the bottom of the ScrollRect.
        RoundsScrollRect.verticalNormalizedPosition = 0;
        HidePopups();
        SetLegendValues();
    }

    public void HidePopups()
    {
        GameEndPromptPopup.SetActive(false);
        GameEndPopup.SetActive(false);
    }

    private void SetLegendValues()
    {
        InGamePlayersRef.SetWinnerGlows(MainFlowRef.CurrentGame.LeadingPlayersIndexes);

        for (int i = 0; i < LegendPlayers.Length; i++)
        {
            // Slots beyond the player count get an empty name; with 3 players only slots 0 to 2
            // show names.
            LegendPlayers[i].text = i <= MainFlowRef.CurrentGame.Players.Count - 1 ? MainFlowRef.CurrentGame.Players[i].PlayerName : string.Empty;
        }
        for (int i = 0; i < LegendPlayerSeparators.Length; i++)
        {
            // n players light up only the first n−1 separators; the rest are made transparent.
            LegendPlayerSeparators[i].color = i <= MainFlowRef.CurrentGame.Players.Count - 2 ? Color.white : Color.clear;
        }
    }

    public void Clear()
    {
        for (int i = 0; i < RoundEntries.Count; i++)
        {
            Destroy(RoundEntries[i].gameObject);
        }
        RoundEntries.Clear();
    }

    public void ShowEndGamePopup()
    {
        SoundMaster.PlaySound(SoundMaster.SoundName.GameOverPopupOpened);
        GameEndPromptPopup.SetActive(false);
        GameEndPopup.SetActive(true);
        GameEndPopupAnimatorRef.Play(0);
        List<int> lps = MainFlowRef.CurrentGame.LeadingPlayersIndexes;
        for (int i = 0; i < GameEndPopupPlayers.Length; i++)
        {
            // Popup slots beyond the number of leaders are hidden, so with one leader only the
            // first slot shows.
            bool playerActive = i < lps.Count;
            GameEndPopupPlayers[i].gameObject.SetActive(playerActive);
            if (playerActive)
            {
                GameEndPopupPlayers[i].FillNameAndImageOnly(MainFlowRef.CurrentGame.Players[lps[i]].PlayerName, MainFlowRef.CurrentGame.Players[lps[i]].ImageURL);
            }
        }
        TheWinnerIsText.text = lps.Count > 1 ? "The Winners Are:" : "The Winner is:";
        // Wins and score come from the first leading player only, so at least one leading player
        // index is required.
        WinAndScoreText.text = string.Format("Wins: <size=80><color=#FFD22EFF>{0}</color></size>\nScore: <size=80><color=#FFD22EFF>{1}</color></size>", MainFlowRef.CurrentGame.Players[lps[0]].Wins,
            MainFlowRef.CurrentGame.Players[lps[0]].TotalGameScore);

        // EFinishGame is invoked without a null check, so a handler must be subscribed before this
        // runs.
        EFinishGame();
    }

    public void ShowPromptPopup()
    {
        GameEndPromptPopup.SetActive(true);
    }

    public void EndGame()
    {
        ELeaveGame();
    }

    public void NextRound()
    {
        MainFlowRef.CurrentGame.CurrentRoundNumber++;
        // -1 lets the timer pick a random first player, and true starts a new round.
        MainFlowRef.GoToTimer(-1, true);
    }
}
