/*
 * Runs the two-page new-game setup: first game time, player count, names and avatars, then the
 * choice of starting player. The time choice cycles through MainFlow's preset options plus one
 * extra custom slot, whose value comes from a text field. The player count cycles from 2 to 4 and
 * shows that many entry rows. ContinueButton checks names and custom time before opening the
 * second page, and StartButton raises EStartGame with names, avatar URLs and the starting index.
 * Init needs GameSettings.Instance and the ImageLoaderUtil instance set first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSetup : MonoBehaviour
{
    public MainFlow MainFlowRef;

    public GameObject InitialSettingsContainer;
    public GameObject StartingPlayerContainer;
    public GameObject ErrorPopup;
    public Text ErrorTitle;
    public Text ErrorContent;
    public InputField TimeFld;
    public Text TimeFldTextComponent;
    public Text TimeButtText;
    public Text PlayerNumberButtText;
    public GameObject[] PlayerEntries;
    public InputField[] PlayerNameInputFields;
    public Image[] PlayerImages;
    private List<string> _playerImageURLs;
    public GameObject SelectPlayerImagePopup;
    private int _selectImagePlayerIndex;
    public Text SoundButtText;

    /// <summary>
    /// A preset index returns that preset, and the index one past the presets means custom. With 3
    /// presets, index 3 returns _customGameTime.
    /// </summary>
    public int SelectedGameTime
    {
        get
        {
            if (_currentTime < MainFlowRef.TimeOptions.Length)
            {
                return MainFlowRef.TimeOptions[_currentTime];
            }
            return _customGameTime;
        }
    }

    private int _currentTime;
    public int CurrentTime
    {
        get { return _currentTime; }
        set
        {
            _currentTime = value;
            if (_currentTime < MainFlowRef.TimeOptions.Length)
            {
                TimeButtText.text = GetTimeString(MainFlowRef.TimeOptions[_currentTime]);
            }
            else
            {
                TimeButtText.text = "Custom";
            }
            // The custom time field is visible only when the custom slot is selected.
            TimeFld.gameObject.SetActive(_currentTime == MainFlowRef.TimeOptions.Length);
        }
    }

    private int _currentPlayerNumber;

    public enum GameSetupPopupType
    {
        NamesEmptyOrDuplicate,
        CustomTimeNotSet
    }

    public int CurrentPlayerNumber
    {
        get { return _currentPlayerNumber; }
        set
        {
            _currentPlayerNumber = value;
            PlayerNumberButtText.text = value.ToString();
            for (int i = 0; i < PlayerEntries.Length; i++)
            {
                PlayerEntries[i].SetActive(i < _currentPlayerNumber);
            }
        }
    }

    public void Init()
    {
        // Time starts at preset index 2 and the player count at 2; each assignment also updates
        // its label.
        CurrentTime = 2;
        CurrentPlayerNumber = 2;

        // Subscribing keeps the sound label in step with the setting, and the direct call shows
        // the current value immediately.
        GameSettings.Instance.ESoundSettingChanged += SetSoundButton;
        SetSoundButton();

        _playerImageURLs = new List<string>();
        for (int i=0;i<PlayerImages.Length;i++)
        {
            // Each avatar slot starts with a random avatar, and its URL is kept so that it can
            // travel with the player data.
            _playerImageURLs.Add(ImageLoaderUtil.SetRandomImage(PlayerImages[i]));
        }
    }

    private void SetSoundButton()
    {
        SoundButtText.text = GameSettings.Instance.SoundsOn ? "On" : "Off";
    }

    public Action<List<PlayerEntryBase.BasePlayerData>, int> EStartGame;

    public void NextTime()
    {
        // Wraps over the presets plus the custom slot, so 3 presets cycle through 0, 1, 2, 3 and
        // back to 0.
        CurrentTime = (CurrentTime + 1) % (MainFlowRef.TimeOptions.Length + 1);
    }

    public void SoundsButton()
    {
        GameSettings.Instance.SoundsOn = !GameSettings.Instance.SoundsOn;
    }

    public void NumberOfPlayersButton()
    {
        int minPlayers = 2;
        int maxPlayers = 4;
        // Shifts the count to a zero-based range, steps and wraps it, then shifts it back, giving
        // 2→3→4→2. Each assignment also refreshes the label and the rows.
        CurrentPlayerNumber -= minPlayers;
        CurrentPlayerNumber = (CurrentPlayerNumber + 1) % (maxPlayers - minPlayers + 1);
        CurrentPlayerNumber += minPlayers;
    }

    public void OpenSelectPlayerImagePopup(int playerIndex)
    {
        _selectImagePlayerIndex = playerIndex;
        SelectPlayerImagePopup.SetActive(true);
    }

    public void CloseSelectPlayerImagePopup()
    {
        SelectPlayerImagePopup.SetActive(false);
    }

    public void SelectPlayerImagePressed(string url)
    {
        // The chosen URL replaces the one stored for the player whose avatar button opened the
        // popup.
        _playerImageURLs[_selectImagePlayerIndex] = url;
        ImageLoaderUtil.SetImageByURL(PlayerImages[_selectImagePlayerIndex], url);
        CloseSelectPlayerImagePopup();
    }

    public void SetErrorPopupActive(bool value)
    {
        if (value)
        {
            SoundMaster.PlaySound(SoundMaster.SoundName.Error);
        }
        ErrorPopup.SetActive(value);
    }

    private void SetErrorPopupContent(GameSetupPopupType popupType)
    {
        switch (popupType)
        {
            case GameSetupPopupType.CustomTimeNotSet:
                ErrorTitle.text = "Oops!";
                ErrorContent.text = "The custom time cannot be empty";
                break;

            case GameSetupPopupType.NamesEmptyOrDuplicate:
                ErrorTitle.text = "Enter Name";
                ErrorContent.text = "A player's name can't be empty or duplicated";
                break;
        }
    }

    public void ContinueButton()
    {
        bool componentsOK = true;
        // Any preset is valid, while the custom slot needs a parsed value above zero.
        bool timeOK = CurrentTime != MainFlowRef.TimeOptions.Length;
        if (!timeOK && _customGameTime > 0)
        {
            timeOK = true;
        }

        List<string> nameList = new List<string>();
        for (int i = 0; i < CurrentPlayerNumber; i++)
        {
            // Stops at the first empty name or at a name already seen. The comparison is exact, so
            // "Ann" and "ann" both pass.
            if (string.IsNullOrEmpty(PlayerNameInputFields[i].text)||nameList.Contains(PlayerNameInputFields[i].text))
            {
                componentsOK = false;
                break;
            }
            else
            {
                nameList.Add(PlayerNameInputFields[i].text);
            }
        }

        // A name error is reported in preference to a time error when both occur.
        if (!componentsOK)
        {
            SetErrorPopupContent(GameSetupPopupType.NamesEmptyOrDuplicate);
            SetErrorPopupActive(true);
        }
        else if (!timeOK)
        {
            SetErrorPopupContent(GameSetupPopupType.CustomTimeNotSet);
            SetErrorPopupActive(true);
        }
        else
        {
            SoundMaster.PlayClick();
            GoToStartingPlayer();
        }
    }

    public void GoToInitialSettings()
    {
        StartingPlayerContainer.SetActive(false);
        InitialSettingsContainer.SetActive(true);
    }

    public void GoToStartingPlayer()
    {
        // Reset to -1 so that a choice from an earlier visit does not carry over; it changes only
        // when SetStartGameIndex is called.
        _startingPlayerIndex = -1;
        UpdateStartingPlayerNames();
        UpdateToggleGroup();

        InitialSettingsContainer.SetActive(false);
        StartingPlayerContainer.SetActive(true);
        
    }

    private string GetTimeString(int seconds)
    {
        return seconds.ToString() + " sec";
    }
    
    private int _customGameTime;
    public void CustomGameInputFieldUpdated(string input)
    {
        // The field is switched to standard content while its text is rewritten with the suffix,
        // then set back to integer entry with a number pad.
        TimeFld.contentType = InputField.ContentType.Standard;
        int customGameTime = 0;
        // A " sec" suffix written by an earlier edit is dropped, so only the typed digits are read.
        input = input.Replace(" sec", string.Empty);
        // Text that does not parse, including empty text, sets the custom time to 0, which
        // ContinueButton rejects. For example, "45 sec" becomes "45", giving 45, and the field
        // then shows "45 sec".
        if (int.TryParse(input, out customGameTime))
        {
            _customGameTime = customGameTime;
        }
        else
        {
            _customGameTime = 0;
        }

        TimeFld.text = string.IsNullOrEmpty(input) ? string.Empty : input + " sec";
        TimeFld.contentType = InputField.ContentType.IntegerNumber;
        TimeFld.lineType = InputField.LineType.SingleLine;
        TimeFld.inputType = InputField.InputType.Standard;
        TimeFld.keyboardType = TouchScreenKeyboardType.NumberPad;
        TimeFld.characterValidation = InputField.CharacterValidation.Integer;
    }

    public Toggle[] Toggles;
    public PlayerEntryBase[] PlayerToggles;
    private void UpdateToggleGroup()
    {
        // Only the first toggle is switched on; all the others are switched off.
        Toggles[0].isOn = true;
        for (int i=1; i < Toggles.Length; i++)
        {
            Toggles[i].isOn = false;
        }
    }

    private void UpdateStartingPlayerNames()
    {
        for (int i=0;i< PlayerToggles.Length;i++)
        {
            PlayerToggles[i].gameObject.SetActive(false);
        }

        for (int i=0;i<CurrentPlayerNumber; i++)
        {
            // Only the first CurrentPlayerNumber toggles are filled and shown; the rest stay
            // hidden from the loop above.
            PlayerToggles[i].FillNameAndImageOnly(PlayerNameInputFields[i].text, _playerImageURLs[i]);
            PlayerToggles[i].gameObject.SetActive(true);
        }
    }

    private int _startingPlayerIndex;
    public void SetStartGameIndex(int index)
    {
        _startingPlayerIndex = index;
    }

    public void StartButton()
    {
        List<PlayerEntryBase.BasePlayerData> playerList = new List<PlayerEntryBase.BasePlayerData>();
        for (int i=0;i<CurrentPlayerNumber;i++)
        {
            playerList.Add(new PlayerEntryBase.BasePlayerData
            {
                PlayerName= PlayerNameInputFields[i].text,
                PlayerImageURL = _playerImageURLs[i]
            });
        }
        // EStartGame is invoked without a null check, so it must have a subscriber.
        EStartGame(playerList, _startingPlayerIndex);
    }
}
