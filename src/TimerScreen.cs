/*
 * Drives a per-turn countdown for a game round. StartRound picks the first player and hands off to
 * StartTurn, which advances the turn, selects the next player, resets the deadline and saves the
 * game. Update counts down only while TurnState is Running, and pushes the deadline forward in
 * every other state, so time does not pass while paused or waiting. The TurnState setter keeps the
 * pause, unpause and start-turn buttons in step with the state. One shared popup is reconfigured
 * for either going back to the menu or ending the round.
 */
using System;
using UnityEngine.Events;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimerScreen : MonoBehaviour 
{
	public LocalStorage LocalStorageRef;
	public InGamePlayers InGamePlayersRef;
    public MainFlow MainFlowRef;
	public GameObject TimerPopup;
	public Text TimerPopupTitleText;
	public Button TimerPopupConfirmButton;
	public Text TimerField;
	public ButtonUtil PauseButt;
	public Button UnpauseButt;
	public Button StartTurnButt;
	public GameObject SoundButtonOn;
	public GameObject SoundButtonOff;

    public float RunningOutWarningTime;

    private int _turnNum;
	private float _turnEndTime;
	private TurnStates _turnState;

    private int _lastTurnTimeLeft;
    private bool _runningOutWarningPlayed;
	
	/// <summary>
	/// Subscribes to sound-setting changes and syncs the sound buttons once, so they are correct
	/// before any change arrives.
	/// </summary>
	public void Init()
    {
     GameSettings.Instance.ESoundSettingChanged += SetSoundButtons;
     SetSoundButtons();
    }

	public void StartRound(int currentPlayer)
	{
		TurnState = TurnStates.Setup;
		// Passing -1 picks a random first player in the range 0 to Players.Count - 1.
		MainFlowRef.CurrentGame.FirstPlayer = currentPlayer == -1 ? UnityEngine.Random.Range(0, MainFlowRef.CurrentGame.Players.Count) : currentPlayer;
		// Starts at -1 because StartTurn increments before use, making the first turn number 0,
		// which is the first player.
		_turnNum = -1;
		TurnState = TurnStates.Ready;
		TimerField.text = MainFlowRef.CurrentGame.Time.ToString("00.0");
		StartTurn();
	}

	private void StartTurn()
	{
        SoundMaster.PlaySound(SoundMaster.SoundName.SwitchTurn);
        // A turn too short for the warning to fall before the last-seconds beeps counts as already
        // warned. With RunningOutWarningTime 10 and Time 12, 12 < 15, so no warning plays.
        _runningOutWarningPlayed = MainFlowRef.CurrentGame.Time < RunningOutWarningTime + 5;
		_turnNum++;
		// Rotates from FirstPlayer: with 3 players and FirstPlayer 2, turns 0, 1, 2 give players
		// 2, 0, 1.
		MainFlowRef.CurrentGame.CurrentPlayerTurn = (_turnNum + MainFlowRef.CurrentGame.FirstPlayer) % MainFlowRef.CurrentGame.Players.Count;
		InGamePlayersRef.SetActive(MainFlowRef.CurrentGame.CurrentPlayerTurn);
		TurnState = TurnStates.Ready;
		// The deadline is set now but only starts counting once the state is Running, since Update
		// shifts it forward while the state is Ready.
		_turnEndTime = Time.time + MainFlowRef.CurrentGame.Time;
		LocalStorageRef.SavedGameData = MainFlowRef.CurrentGame;
	}

	void Update()
	{
		if (TurnState == TurnStates.Running)
		{
			var timeLeft = _turnEndTime - Time.time;

            // Sounds fire once per whole second: ceiling of 4.3 is 5, so the check passes only
            // when the displayed second changes.
            if (_lastTurnTimeLeft != Mathf.CeilToInt(timeLeft))
		    {
                _lastTurnTimeLeft = Mathf.CeilToInt(timeLeft);
		        if (_lastTurnTimeLeft <= RunningOutWarningTime && !_runningOutWarningPlayed)
		        {
                    SoundMaster.PlaySound(SoundMaster.SoundName.TimeIsRunningOut);
		            _runningOutWarningPlayed = true;
		        }
                // Beeps for 5 down to 1 but not at 0, where the timer-ended sound plays instead.
                if (_lastTurnTimeLeft <= 5 && _lastTurnTimeLeft != 0)
		        {
                    SoundMaster.PlaySound(SoundMaster.SoundName.TimerLastSeconds);
		        }
		    }

			if (timeLeft <= 0)
			{
				SoundMaster.PlaySound(SoundMaster.SoundName.TimerEnded);
				// The new turn is left in Ready, so the countdown stops until the state becomes
				// Running again.
				EndTurn(false);
				// The field shows the new turn's full length, not the expired time.
				timeLeft = MainFlowRef.CurrentGame.Time;
			}
			TimerField.text = timeLeft.ToString("00.0");
		}
		else
		{
			_turnEndTime += Time.deltaTime;
		}
	}

	public void EndTurn(bool playSound)
	{
		if(playSound)
			SoundMaster.PlaySound(SoundMaster.SoundName.VPressed);
		StartTurn();
	}

	public void EndRound()
	{
		SetPopupValues(PopupTypes.EndRound);
		SetExitPopupActiveState(true);
	}

	public void EndRoundConfirmed()
	{
		SetExitPopupActiveState(false);
		TurnState = TurnStates.Setup;
		MainFlowRef.GoToEndround();
	}

	public void Pause()
	{
		TurnState = TurnStates.Paused;
	}

	public void Unpause()
	{
		TurnState = TurnStates.Running;
	}

	public void SetExitPopupActiveState(bool value)
	{
		TimerPopup.SetActive(value);
		// Opening the popup pauses a running timer; closing it does not resume.
		if(value && TurnState == TurnStates.Running)
			Pause();
	}
	
	#region for popups

	public void BackButton()
	{
		SetPopupValues(PopupTypes.BackToMenu);
		SetExitPopupActiveState(true);
	}
	
	public void ExitPopupConfirm()
	{
		SetExitPopupActiveState(false);
		MainFlowRef.GoToGameSetup();
	}
	
	private void SetPopupValues(PopupTypes popupType)
	{
		// Clears old listeners so the confirm button runs only the action for the current popup
		// type.
		TimerPopupConfirmButton.onClick.RemoveAllListeners();
		switch (popupType)
		{
			case PopupTypes.BackToMenu:
				TimerPopupTitleText.text = "Back To Menu";
				TimerPopupConfirmButton.onClick.AddListener(() => ExitPopupConfirm());
  				break;
			
			case PopupTypes.EndRound:
				TimerPopupTitleText.text = "End Round";
				TimerPopupConfirmButton.onClick.AddListener(()=>EndRoundConfirmed());
  				break;
			
			default:
				break;
		}
	}

	#endregion

    public void SoundsButton(bool soundsOn)
    {
        GameSettings.Instance.SoundsOn = soundsOn;
        SoundMaster.PlayClick();
    }

    private void SetSoundButtons()
    {
        SoundButtonOn.SetActive(GameSettings.Instance.SoundsOn);
        SoundButtonOff.SetActive(!GameSettings.Instance.SoundsOn);
    }

	public enum PopupTypes
    {
        BackToMenu,
        EndRound
    }
	
	public enum TurnStates
    {
        Setup,
        Ready,
        Running,
        Paused
    }
	
	public TurnStates TurnState
	{
		get { return _turnState; }
		// Shows at most one control: pause while running, unpause while paused, start-turn while
		// ready, and none during Setup.
		set
		{
			_turnState = value;
			PauseButt.gameObject.SetActive(value == TurnStates.Running);
			UnpauseButt.gameObject.SetActive(value == TurnStates.Paused);
			StartTurnButt.gameObject.SetActive(value == TurnStates.Ready);
		}
	}
	
}
