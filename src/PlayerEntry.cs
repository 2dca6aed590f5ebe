/*
 * One row in the players list: Fill shows a Player's name, image, optional score and selection,
 * and the row reports toggle and remove clicks to PlayersMenu through its two events, tagged with
 * the player's ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerEntry : PlayerEntryBase 
{
	public event Action<int> ERemovedClicked;
	public event Action<int, bool> ECheckedClicked;

	public GameObject ScoreContainer;
	public Text ScoreFld;
	public Image ActiveIndicator;
	public Toggle SelectedToggle;
	public ShineView ShineViewRef;

	public GameObject WinnerGlow;

	public int ID;
	/// <summary>
	/// Set while Fill changes the toggle, so Checked does not send that change back as a user
	/// click.
	/// </summary>
	private bool _internalChange;

	public string PlayerName
	{
		get { return NameFld.text; }
	}

	/// <summary>
	/// A null player leaves the row cleared with ID -1. Otherwise ScoreTtype picks the round or
	/// game score, formatted with thousands separators (12345 shows as 12,345), or hides the score.
	/// </summary>
	internal override void Fill(MainFlow.Player player, bool isOn, ScoreTtype scoreTtype)
	{
		base.Fill (player, isOn, scoreTtype);
		if (player == null) {
			NameFld.text = string.Empty;

			ID = -1;
			ScoreFld.text = string.Empty;
			if (ActiveIndicator != null) {
				ActiveIndicator.gameObject.SetActive (false);
			}
		} else {
			ID = player.ID;
			if (scoreTtype == ScoreTtype.RoundScore) {
				ScoreContainer.SetActive (true);
				ScoreFld.text = player.CurrentRoundScore.ToString ("#,##0");
			} else if (scoreTtype == ScoreTtype.GameScore) {
				ScoreContainer.SetActive (true);
				ScoreFld.text = player.TotalGameScore.ToString ("#,##0");
			} else {
				ScoreContainer.SetActive (false);
				ScoreFld.text = string.Empty;
			}

			if (SelectedToggle != null) {
				_internalChange = true;
				SelectedToggle.isOn = isOn;
				_internalChange = false;
			}

			SetActive (isOn);
		}
	}

	/// <summary>
	/// Active rows are scaled to 1.1 and start a shine only when the indicator was hidden, so
	/// repeated calls do not restart it.
	/// </summary>
	internal void SetActive(bool val)
	{
		if (val) {
			transform.localScale = new Vector3(1.1f, 1.1f, 1f);
			if (!ActiveIndicator.gameObject.activeSelf) {
				ShineViewRef.DoShine (0.1f);
			}
		} else {
			transform.localScale = Vector3.one;
			ShineViewRef.CancelShine ();
		}

		ActiveIndicator.gameObject.SetActive (val);
	}

	public void Checked()
	{
		if (_internalChange) {
			return;
		}
		// The event is invoked directly; PlayersMenu subscribes when it creates each entry.
		ECheckedClicked (ID, SelectedToggle.isOn);
	}

	public void Removed()
	{
		ERemovedClicked (ID);
	}
}
