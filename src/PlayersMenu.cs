/*
 * Players screen: UpdatePlayes keeps one PlayerEntry per player in MainFlow.PlayerPool, and entry
 * clicks plus add and clear requests are forwarded as events that MainFlow handles, after which
 * MainFlow calls UpdatePlayes again. MenuState decides whether the add button shows and where Back
 * leads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayersMenu : MonoBehaviour 
{
	public event Action<int> ERemovedClicked;
	public event Action<int, bool> ECheckedClicked;
	public event Action<PlayerEntryBase.BasePlayerData> EAddClicked;

	public enum PlayerMenuState { AddRemove, Select }

	public MainFlow MainFlowRef;
	public PlayerEntry PoolEntryRef;
	public Transform PoolCont;

	public InputField NewPlayerNameInput;
	public InputField SearchPlayerNameInput;

	public Image AddPlayerPopup;
	public Image ClearPlayerPopup;

	public Button AddPlayersButt;

	private PlayerMenuState _menuState;

	private List<PlayerEntry> _poolEntries = new List<PlayerEntry>();

	public PlayerMenuState MenuState
	{
		get { return _menuState; }
		set 
		{
			AddPlayersButt.gameObject.SetActive (value == PlayerMenuState.AddRemove);
			_menuState = value;
		}
	}

	internal void UpdatePlayes()
	{
		// Surplus entries are removed from the front, which works because every remaining entry is
		// refilled by index below; handlers are detached before each is destroyed.
		while (_poolEntries.Count > MainFlowRef.PlayerPool.Count) 
		{
			_poolEntries [0].ECheckedClicked -= EntryChecked;
			_poolEntries [0].ERemovedClicked -= EntryRemoved;
			Destroy (_poolEntries [0].gameObject);
			_poolEntries.RemoveAt (0);
		}

		for (int i = 0; i < MainFlowRef.PlayerPool.Count; i++) 
		{
			// Missing entries are cloned from PoolEntryRef, parented under PoolCont and
			// subscribed.
			if (i > _poolEntries.Count - 1) 
			{
				_poolEntries.Add (Instantiate (PoolEntryRef));

				_poolEntries [i].transform.SetParent (PoolCont);
				_poolEntries [i].ECheckedClicked += EntryChecked;
				_poolEntries [i].ERemovedClicked += EntryRemoved;
			}

			// The toggle is on when the pool player is in the current game's list.
			_poolEntries [i].Fill (MainFlowRef.PlayerPool [i], MainFlowRef.CurrentGame.Players.IndexOf (MainFlowRef.PlayerPool [i]) > -1, PlayerEntryBase.ScoreTtype.None);
		}

		HideAddPlayer ();
		HideClearPlayers ();
	}

	private void EntryRemoved(int ID)
	{
		ERemovedClicked (ID);
	}

	private void EntryChecked(int ID, bool isOn)
	{
		ECheckedClicked (ID, isOn);
	}

	public void ShowAddPlayer()
	{
		AddPlayerPopup.gameObject.SetActive (true);
	}

	public void HideAddPlayer()
	{
		AddPlayerPopup.gameObject.SetActive (false);
	}

	public void AddPlayer()
	{
		// Names shorter than 3 characters are ignored; the new player gets a random image URL.
		if (NewPlayerNameInput.text.Length < 3) { return; }
		EAddClicked (new PlayerEntryBase.BasePlayerData { PlayerName = NewPlayerNameInput.text, PlayerImageURL = ImageLoaderUtil.GetRandomImageURL () });
		UpdatePlayes ();
	}

	public void PromptClearPlayers()
	{
		ClearPlayerPopup.gameObject.SetActive (true);
	}

	public void HideClearPlayers()
	{
		ClearPlayerPopup.gameObject.SetActive (false);
	}

	public void ClearPlayers()
	{
		// -1 asks MainFlow to clear every player.
		ERemovedClicked (-1);
	}

	public void BackClicked()
	{
		if (MenuState == PlayerMenuState.AddRemove) 
		{
			MainFlowRef.GoToMainMenu ();
		} 
		else 
		{
			MainFlowRef.GoToGameSetup ();
		}
	}

	/// <summary>
	/// Case-insensitive substring filter; empty or whitespace-only text shows every entry, but the
	/// untrimmed text is what gets matched. Fill reactivates entries, so a refresh shows all rows
	/// again.
	/// </summary>
	public void NamesInputChanged()
	{
		string input = SearchPlayerNameInput.text.ToLower ();
		bool emptySearchStr = string.IsNullOrEmpty (input.Trim ());

		for (int i = 0; i < _poolEntries.Count; i++) {
			_poolEntries [i].gameObject.SetActive (emptySearchStr || _poolEntries [i].PlayerName.ToLower ().Contains (input));
		}
	}
}
