/*
 * Drives the whole app: it owns the pool of known players and the current game, picks which canvas
 * is shown and wires the menu screens to each other. Start initialises the helper components,
 * subscribes to events from the players menu, conclude screen and game setup, then resumes a game
 * saved in LocalStorage or opens the main menu. Every screen change goes through State, which
 * shows one canvas and stores the state, so a relaunch can return to the timer, end-round or
 * conclude screen. PlayerPool and CurrentGame.Players hold the same Player objects, the game's
 * list being the selected subset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainFlow : MonoBehaviour 
{
	/// <summary>
	/// Per-player score record; RoundScores gets one entry per round, which GoToTimer appends as 0
	/// when a new round starts.
	/// </summary>
	[Serializable]
	public class Player
	{
		public int ID;
		public string PlayerName;
		public string ImageURL;

		public List<int> RoundScores = new List<int> ();

		/// <summary>
		/// Cleared at each new round and by ClearPlayer; read as text through StringScoreValues.
		/// </summary>
		internal List<int> RoundTileScores = new List<int> ();

		/// <summary>
		/// Round-win count, written only as a side effect of reading Game.LeadingPlayersIndexes.
		/// </summary>
		internal int Wins;

		/// <summary>
		/// Always the last round's entry; the getter gives 0 when there are no rounds, while the
		/// setter needs at least one entry.
		/// </summary>
		public int CurrentRoundScore
		{
			get { return RoundScores.Count == 0 ? 0 : RoundScores [RoundScores.Count - 1]; }
			set { RoundScores [RoundScores.Count - 1] = value; }
		}

		/// <summary>
		/// Sum of all round entries, e.g. rounds 12, 0 and 30 give 42.
		/// </summary>
		public int TotalGameScore
		{
			get
			{
				int val = 0;
				for (int i = 0; i < RoundScores.Count; i++) {
					val += RoundScores [i];
				}
				return val;
			}
		}

		public string[] StringScoreValues
		{
			get
			{
				string[] res = new string[RoundTileScores.Count];
				for (int i = 0; i < RoundTileScores.Count; i++) {
					res [i] = RoundTileScores [i].ToString ();
				}
				return res;
			}
		}

		/// <summary>
		/// Drops all round data when a game is left; Wins keeps its value.
		/// </summary>
		public void ClearPlayer()
		{
			RoundTileScores.Clear ();
			RoundScores.Clear ();
		}
	}

	/// <summary>
	/// The state saved through LocalStorage.SavedGameData and restored in Start.
	/// </summary>
	[Serializable]
	public class Game
	{
		public List<Player> Players = new List<Player>();
		public int CurrentRoundNumber;

		/// <summary>
		/// Read from the first player, so it needs at least one player and assumes every player has
		/// the same number of rounds.
		/// </summary>
		public int Rounds 
		{
			get { return Players [0].RoundScores.Count; }
		}

		public int Time;

		internal int FirstPlayer;
		public int CurrentPlayerTurn;

		public float TimeLeft;

		/// <summary>
		/// Ranks players first by rounds won and then by total score, returning every index tied at
		/// the top. A round's win goes to each player equal to that round's highest score. Example:
		/// rounds [10,10,5] and [3,8,8] give wins 1, 2 and 1, so the result is [1]. Needs at least
		/// one player, each with as many rounds as the first.
		/// </summary>
		public List<int> LeadingPlayersIndexes
		{
			get
			{
				List<int> leading = new List<int>();

				int[] roundWins = new int[Players.Count];
				int[] totals = new int[Players.Count];
				for (int i = 0; i < Players [0].RoundScores.Count; i++) 
				{
					int max = int.MinValue;
					for (int p = 0; p < Players.Count; p++) 
					{
						int val = Players [p].RoundScores [i];
						totals[p] += val;
						if (val > max) 
						{
							max = val;
						}
					}
					for (int p = 0; p < Players.Count; p++) 
					{
						if(Players[p].RoundScores[i]==max)
						{
							roundWins [p]++;
						}
					}
				}

				int maxWins = 0;
				for (int i = 0; i < roundWins.Length; i++) 
				{
					if(roundWins[i] > maxWins)
					{
						maxWins = roundWins [i];
					}
					// Each player's Wins is refreshed on every read of this property.
					Players [i].Wins = roundWins [i];
				}

				List<int> leadsByWins = new List<int> ();
				for(int i = 0; i < roundWins.Length; i++)
				{
					if(roundWins[i] == maxWins)
					{
						leadsByWins.Add (i);
					}
				}

				//in case of Wins equality
				int maxScore = int.MinValue;
				for(int i = 0; i < leadsByWins.Count; i++)
				{
					if(totals[leadsByWins[i]] > maxScore)
					{
						maxScore = totals [leadsByWins [i]];
					}
				}
				for(int i = 0; i < leadsByWins.Count; i++)
				{
					if(totals[leadsByWins[i]] == maxScore)
					{
						leading.Add (leadsByWins [i]);
					}
				}

				// With no rounds every player has 0 wins and 0 points, so every index is returned.
				return leading;
			}
		}
	}

	public enum MenuState { Main, Timer, Players, GameSetup, EndRound, Conclude, GameRules }

	public int[] TimeOptions;
	public int MaxPlayers;
	public static int JockerVal = 30;

	public GameSettings GameSettingsRef;
	public SoundMaster SoundMasterRef;
	public LocalStorage LocalStorageRef;
	public ImageLoaderUtil ImageLoaderUtilRef;

	public MainMenu MainMenuRef;
	public InGamePlayers InGamePlayersRef;

	public PlayersMenu PlayersMenuRef;
	public TimerScreen TimerCanvasRef;
	public GameSetup GameSetupRef;
	public EndRoundScreen EndRoundCanvasRef;
	public ConcludeScreen ConcludeCanvasRef;
	public BaseGameRulesView GameRulesCanvasRef;

	/// <summary>
	/// Every known player; PlayerAdded gives each an ID one above the current highest.
	/// </summary>
	public List<Player> PlayerPool = new List<Player> ();

	public Game CurrentGame = new Game();

	private MenuState _state;
	/// <summary>
	/// Ensures the menu-loaded sound plays at most once from Start.
	/// </summary>
	private bool _menuAnimationPlayed;

	// Use this for initialization
	void Start () 
	{
		// GameSettings is initialised before SoundMaster, whose Init subscribes to
		// GameSettings.Instance.
		GameSettingsRef.Init();
		SoundMasterRef.Init();
		LocalStorageRef.Init ();
		ImageLoaderUtilRef.Init ();

		MainMenuRef.Init ();

		GameSetupRef.Init ();
		TimerCanvasRef.Init ();

		PlayersMenuRef.ERemovedClicked += PlayerRemoved;
		PlayersMenuRef.ECheckedClicked += PlayerSelected;
		PlayersMenuRef.EAddClicked += PlayerAdded;

		ConcludeCanvasRef.ELeaveGame += LeaveGamePressed;
		ConcludeCanvasRef.EFinishGame += FinishGamePressed;

		GameSetupRef.EStartGame += StartGame;

		// A saved game restores CurrentGame and the last open screen; the setup screens and rules
		// all fall back to the main menu.
		Game g = LocalStorageRef.SavedGameData;
		if(g != null)
		{
			CurrentGame = g;
			switch(LocalStorageRef.LastMenuState)
			{
			case MenuState.Main:
			case MenuState.Players:
			case MenuState.GameSetup:
			case MenuState.GameRules:
				GoToMainMenu ();
				if (!_menuAnimationPlayed) 
				{
					MainMenuRef.PlayMenuAnimation ();
					_menuAnimationPlayed = true;
				}
				break;
			case MenuState.Timer:
				// isNewRound is false, so no extra round entry is appended to the restored scores.
				GoToTimer (g.CurrentPlayerTurn, false);
				break;
			case MenuState.EndRound:
				GoToEndround ();
				break;
			case MenuState.Conclude:
				GoToConclude ();
				break;
			}
		}
		else
		{
			GoToMainMenu ();
			if (!_menuAnimationPlayed) 
			{
				MainMenuRef.PlayMenuAnimation ();
				_menuAnimationPlayed = true;
			}
		}
	}

	/// <summary>
	/// Shows only the canvas for the new state and writes it to LocalStorage, which Start reads
	/// back on the next launch.
	/// </summary>
	public MenuState State
	{
		get { return _state; }
		set
		{
			MainMenuRef.gameObject.SetActive (value == MenuState.Main);
			PlayersMenuRef.gameObject.SetActive (value == MenuState.Players);
			TimerCanvasRef.gameObject.SetActive (value == MenuState.Timer);
			GameSetupRef.gameObject.SetActive (value == MenuState.GameSetup);
			EndRoundCanvasRef.gameObject.SetActive (value == MenuState.EndRound);
			ConcludeCanvasRef.gameObject.SetActive (value == MenuState.Conclude);
			GameRulesCanvasRef.gameObject.SetActive (value == MenuState.GameRules);
			_state = value;
			LocalStorageRef.LastMenuState = _state;
		}
	}

	/// <summary>
	/// The new ID is one above the highest in the pool, e.g. IDs 1 and 4 give 5, and an empty pool
	/// gives 1. The player also joins the current game, with no cap on the count here.
	/// </summary>
	private void PlayerAdded(PlayerEntryBase.BasePlayerData playerData)
	{
		int maxID = 0;
		for (int i = 0; i < PlayerPool.Count; i++) 
		{
			maxID = Math.Max (maxID, PlayerPool [i].ID);
		}
		PlayerPool.Add (new Player () { 
			ID = maxID + 1,
			PlayerName = playerData.PlayerName, 
			ImageURL = playerData.PlayerImageURL
		});

		CurrentGame.Players.Add (PlayerPool [PlayerPool.Count - 1]);
	}

	/// <summary>
	/// ID -1 clears both lists; otherwise the first match is removed from the pool and from the
	/// current game, then the players menu is rebuilt.
	/// </summary>
	private void PlayerRemoved(int ID)
	{
		if (ID == -1) 
		{
			PlayerPool.Clear ();
			CurrentGame.Players.Clear ();
		}
		else
		{
			for (int i = 0; i < PlayerPool.Count; i++) 
			{
				if (PlayerPool [i].ID == ID) 
				{
					PlayerPool.RemoveAt (i);
					break;
				}
			}

			for (int i = 0; i < CurrentGame.Players.Count; i++) 
			{
				if (CurrentGame.Players [i].ID == ID) 
				{
					CurrentGame.Players.RemoveAt (i);
					break;
				}
			}
		}
		PlayersMenuRef.UpdatePlayes ();
	}

	/// <summary>
	/// Selecting adds the pool player to the game only while it has fewer than 4 players; when the
	/// game is full the request is dropped and UpdatePlayes resets the toggle from game membership.
	/// </summary>
	private void PlayerSelected(int ID, bool isOn)
	{
		if (isOn) 
		{
			if (CurrentGame.Players.Count < 4) 
			{
				for (int i = 0; i < PlayerPool.Count; i++) 
				{
					if (PlayerPool [i].ID == ID) 
					{
						CurrentGame.Players.Add (PlayerPool [i]);
						break;
					}
				}
			}
		} 
		else
		{
			for (int i = 0; i < CurrentGame.Players.Count; i++) 
			{
				if (CurrentGame.Players [i].ID == ID) 
				{
					CurrentGame.Players.RemoveAt (i);
					break;
				}
			}
		}
		PlayersMenuRef.UpdatePlayes ();

		InGamePlayersRef.UpdateEntries (-1, PlayerEntryBase.ScoreTtype.None);
	}

	/// <summary>
	/// Clears round data of the last game's players; which players are selected stays as it was.
	/// </summary>
	public void GoToMainMenu()
	{
		State = MenuState.Main;
		PlayersMenuRef.MenuState = PlayersMenu.PlayerMenuState.AddRemove;

		//cleanup from last game
		for (int i = 0; i < CurrentGame.Players.Count; i++) 
		{
			CurrentGame.Players [i].ClearPlayer ();
		}

		InGamePlayersRef.Hide ();
		ConcludeCanvasRef.Clear ();
	}

	public void GoToPlayers()
	{
		State = MenuState.Players;
		PlayersMenuRef.UpdatePlayes ();
		InGamePlayersRef.SetActive (-1);
	}

	public void GoToGameSetup()
	{
		InGamePlayersRef.Hide ();
		State = MenuState.GameSetup;
		GameSetupRef.GoToInitialSettings ();
		ConcludeCanvasRef.Clear ();
	}

	/// <summary>
	/// Wipes the pool and the game, then re-adds the setup list, so players get fresh IDs in list
	/// order, e.g. three players get 1, 2 and 3. The round counter resets before the first round is
	/// opened.
	/// </summary>
	private void StartGame(List<PlayerEntryBase.BasePlayerData> players, int startingPlayerIndex)
	{
		PlayerRemoved (-1);
		for (int i = 0; i < players.Count; i++) 
		{
			PlayerAdded (players [i]);
		}

		CurrentGame.CurrentRoundNumber = 0;
		CurrentGame.Time = GameSetupRef.SelectedGameTime;
		GoToTimer(startingPlayerIndex, true);
	}

	/// <summary>
	/// Clearing the saved game makes the next Start open the main menu instead of resuming.
	/// </summary>
	private void FinishGamePressed()
	{
		LocalStorageRef.SavedGameData = null;
	}

	private void LeaveGamePressed()
	{
		GoToMainMenu ();
	}

	/// <summary>
	/// With isNewRound each player's tile scores are reset and a 0 round score is appended, so
	/// CurrentRoundScore then refers to the new round.
	/// </summary>
	public void GoToTimer(int currentPlayer, bool isNewRound)
	{
		State = MenuState.Timer;
		InGamePlayersRef.Show ();

		if (isNewRound)
		{
			for (int i = 0; i < CurrentGame.Players.Count; i++) 
			{
				CurrentGame.Players [i].RoundTileScores.Clear ();
				CurrentGame.Players [i].RoundScores.Add (0);
			}	
		}
		InGamePlayersRef.UpdateEntries (-1, PlayerEntryBase.ScoreTtype.None);
		TimerCanvasRef.StartRound (currentPlayer);
	}

	public void GoToEndround()
	{
		State = MenuState.EndRound;
		InGamePlayersRef.Show ();
		InGamePlayersRef.SetActive (-1);
		EndRoundCanvasRef.StartScoring ();
	}

	public void GoToGameRules()
	{
		State = MenuState.GameRules;
	}

	/// <summary>
	/// The game is saved before State is set, so a relaunch on the conclude screen finds the final
	/// scores.
	/// </summary>
	public void GoToConclude()
	{
		LocalStorageRef.SavedGameData = CurrentGame;
		State = MenuState.Conclude;
		InGamePlayersRef.Show ();
		ConcludeCanvasRef.UpdatePlayers ();
		InGamePlayersRef.UpdateEntries (-1, PlayerEntryBase.ScoreTtype.GameScore);
	}

	/// <summary>
	/// Pauses the timer on every pause callback, whatever the flag's value.
	/// </summary>
	private void OnApplicationPause(bool value)
	{
		TimerCanvasRef.Pause ();
	}
}
