/*
 * Drives the fixed set of on-screen player entries from the current game's player list. It fills
 * in their scores, marks the active player and toggles the winner glows.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGamePlayers : MonoBehaviour
{
    public MainFlow MainFlowRef;
    public List<PlayerEntry> PlayerEntries = new List<PlayerEntry>();

    public void UpdateEntries(int activeIndex, PlayerEntryBase.ScoreTtype scoreTtype)
    {
        for (int i = 0; i < PlayerEntries.Count; i++)
        {
            if (i < MainFlowRef.CurrentGame.Players.Count)
            {
                // Entries beyond the player count are filled with null and ScoreTtype.None, such
                // as the fourth entry in a three-player game.
                PlayerEntries[i].Fill(MainFlowRef.CurrentGame.Players[i], i == activeIndex, scoreTtype);
            }
            else
            {
                PlayerEntries[i].Fill(null, false, PlayerEntryBase.ScoreTtype.None);
            }
        }
    }

    public void SetActive(int index)
    {
        for (int i = 0; i < PlayerEntries.Count; i++)
        {
            // Only the entry at index is marked active; an index outside the list leaves none
            // active.
            PlayerEntries[i].SetActive(i == index);
        }
    }

    public void SetWinnerGlows(List<int> indexes)
    {
        for (int i=0;i<PlayerEntries.Count;i++)
        {
            // All glows are cleared first, so indexes must list the complete set to light, and
            // null leaves none lit. Every index must be below PlayerEntries.Count.
            PlayerEntries[i].WinnerGlow.SetActive(false);
        }
        if (indexes!=null)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                PlayerEntries[indexes[i]].WinnerGlow.SetActive(true);
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
