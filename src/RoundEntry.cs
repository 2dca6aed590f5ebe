using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoundEntry : MonoBehaviour 
{
	public Text RoundNumberText;
	public List<PlayerInRoundEntry> Players;

	/// <summary>
	/// Converts the round's stored scores in place so they become relative to the top score.
	/// A round that is already converted holds a positive score and is shown as it is stored.
	/// </summary>
	internal void Fill(int roundNum, int numberOfPlayers, List<MainFlow.Player> players)
	{
		bool isTie = false;
		for (int i = 0; i < players.Count; i++) 
		{
			if (players [i].RoundScores [roundNum] > 0) 
			{
				isTie = true;
				break;
			}
		}

		List<MainFlow.Player> sortedPlayers = new List<MainFlow.Player> ();
		sortedPlayers.AddRange (players);

		// Sorts a copy in descending order so that the winners come first.
		sortedPlayers.Sort(delegate(MainFlow.Player a, MainFlow.Player b) 
				{ return b.RoundScores[roundNum] - a.RoundScores[roundNum];  }
		); 

		int winers = 1;

		int max = sortedPlayers [0].RoundScores [roundNum];

		for (int i = 1; i < sortedPlayers.Count && sortedPlayers [i].RoundScores [roundNum] == sortedPlayers [i - 1].RoundScores [roundNum]; i++) {
			winers++;
		}

		int tile = 0;

		for (int i = 0; i < sortedPlayers.Count && !isTie; i++) 
		{
			// Everyone loses the top score, so winners end at 0 and the others go negative. tile
			// collects the total deficit.
			sortedPlayers [i].RoundScores [roundNum] -= max;
			tile -= sortedPlayers [i].RoundScores [roundNum];
		}

		// Example: scores 10, 4, 2 give deficits 0, -6, -8, so tile is 14 with one winner; two
		// tied winners would each get 7, rounded up.
		tile = Mathf.CeilToInt ((float)tile / winers);

		// The winners' share is given only to a raw round, in which no score is positive.
		if (!isTie) 
		{
			for (int i = 0; i < sortedPlayers.Count; i++) 
			{
				if(i < winers)
				{
					sortedPlayers [i].RoundScores [roundNum] = tile;
				}
			}
		}

		for (int i = 0; i < Players.Count; i++) 
		{
			if (i < numberOfPlayers) 
			{
				// Cells follow the original player order, and a player is marked as winner by
				// their position in the sorted copy.
				Players [i].Fill (players [i].RoundScores [roundNum], sortedPlayers.IndexOf (players [i]) < winers);
			} else 
			{
				Players [i].Empty ();
			}
		}

		RoundNumberText.text = "Round " + (roundNum + 1).ToString ();
	}
}
