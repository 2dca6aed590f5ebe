/*
 * Collects each player's end-of-round penalty tiles, one player at a time. Start labels the tile
 * buttons and clears scores, and StartScoring resets to player 0. Each tile click subtracts its
 * value from the current player's round score and records it. Backspace removes the last record,
 * and ClearCurrent removes all of them. SubmitPlayersScore advances to the next player, or goes to
 * the conclude screen after the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndRoundScreen : MonoBehaviour
{
    public InGamePlayers InGamePlayersRef;
    public MainFlow MainFlowRef;
    public List<TileBehav> TileButtons;
    public Text ResultCalculationText;
    public Text ResultText;
    public ButtonUtil PreviousButton;

    /// <summary>
    /// Index in the current game's player list of the player whose tiles are being entered.
    /// </summary>
    private int _currentPlayer;

    private void Start()
    {
        for (int i = 0; i < TileButtons.Count; i++)
        {
            // Buttons 0 to 13 get values 1 to 14, and the second argument is true only for button
            // 13. Button 14 gets 100, button 15 gets 200, and any later button gets i+1.
            if (i < 14)
            {
                TileButtons[i].Set(i + 1, i == 13);
            }
            else
            {
                TileButtons[i].Set(i == 14 ? 100 : (i == 15 ? 200 : (i + 1)), false);
            }
        }
        ClearAll();
    }

    public void ClearAll()
    {
        // RemoveTile(-1) clears only the current player's tiles; the loop below then resets every
        // player's list and score.
        RemoveTile(-1);
        for (int i = 0; i < MainFlowRef.CurrentGame.Players.Count; i++)
        {
            MainFlowRef.CurrentGame.Players[i].RoundTileScores.Clear();
            MainFlowRef.CurrentGame.Players[i].CurrentRoundScore = 0;
        }
        
        InGamePlayersRef.UpdateEntries(_currentPlayer, PlayerEntryBase.ScoreTtype.RoundScore);
        // Passing null turns off every winner glow.
        InGamePlayersRef.SetWinnerGlows(null);
    }

    public void ClearCurrent()
    {
        RemoveTile(-1);
    }

    public void StartScoring()
    {
        _currentPlayer = 0;
        PreviousButton.gameObject.SetActive(false);
        ClearAll();
    }

    public void SubmitPlayersScore(bool playVSound)
    {
        if (playVSound)
        {
            SoundMaster.PlaySound(SoundMaster.SoundName.VPressed);
        }
        // After the last player, for example index 2 of 3 players, scoring ends and the conclude
        // screen opens.
        if (_currentPlayer + 1 >= MainFlowRef.CurrentGame.Players.Count)
        {
            MainFlowRef.GoToConclude();
        }
        else
        {
            ChangeActivePlayer(_currentPlayer + 1);
        }
    }

    public void PreviousPlayerButton()
    {
        if (_currentPlayer == 0)
        {
            return;
        }
        ChangeActivePlayer(_currentPlayer - 1);
    }

    private void ChangeActivePlayer(int index)
    {
        PreviousButton.gameObject.SetActive(index > 0);
        _currentPlayer = index;
        InGamePlayersRef.SetActive(_currentPlayer);
        SetResultTextValues();
    }

    public void TileClicked(TileBehav src)
    {
        // Joker tiles count as MainFlow.JockerVal instead of their own value. Values are
        // subtracted, so tiles 5 and 12 leave a round score of −17.
        int value = src.IsJoker ? MainFlow.JockerVal : src.ScoreVal;
        MainFlowRef.CurrentGame.Players[_currentPlayer].CurrentRoundScore -= value;
        MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores.Add(value);
        InGamePlayersRef.UpdateEntries(_currentPlayer, PlayerEntryBase.ScoreTtype.RoundScore);
        SetResultTextValues();
    }

    private void SetResultTextValues()
    {
        ResultCalculationText.text = string.Join("+", MainFlowRef.CurrentGame.Players[_currentPlayer].StringScoreValues);
        ResultText.text = MainFlowRef.CurrentGame.Players[_currentPlayer].CurrentRoundScore.ToString("#,##0");
    }

    public void Backspace()
    {
        // With no recorded tiles there is nothing to undo.
        if (MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores.Count <= 0)
            return;
        RemoveTile(MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores.Count - 1);
        SetResultTextValues();
    }

    private void RemoveTile(int index)
    {
        // Walking backwards keeps the remaining indices valid while removing. An index of -1
        // removes every entry, and any other index removes only that one. Each removed value is
        // added back to the score, reversing TileClicked.
        for (int i = MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores.Count - 1; i >= 0; i--)
        {
            if (i == index || index == -1)
            {
                MainFlowRef.CurrentGame.Players[_currentPlayer].CurrentRoundScore += MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores[i];
                MainFlowRef.CurrentGame.Players[_currentPlayer].RoundTileScores.RemoveAt(i);
            }
        }
        InGamePlayersRef.UpdateEntries(_currentPlayer, PlayerEntryBase.ScoreTtype.RoundScore);
        SetResultTextValues();
    }
}
