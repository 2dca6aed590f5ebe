using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the app's scene, the way the engine's scene file would hold it: every object, its
/// components, their references and the buttons' handlers. Art is blank sprites.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The {Timer} and {Joker} tags share their names with the Timer and Joker images given to the
    /// rules view in BuildGameRules.
    /// </summary>
    private const string RulesText =
        "How to use the timer:\n" +
        "{Timer} Tap Start to run your turn's clock, V to end it early.\n" +
        "When the clock runs out, the next player's turn begins.\n" +
        "At the end of a round, tap the tiles left on each rack.\n" +
        "{Joker} A joker left on the rack counts 30.\n" +
        "The round's winner scores what the others are left with.";

    /// <summary>
    /// Order matters here. Avatars must be filled before BuildGameSetup reads them.
    /// InGamePlayersRef and LocalStorageRef must be set before the timer, end-round and conclude
    /// screens copy them. The MainFlow sits on the Main root, and the screens hang under a separate
    /// Canvas root.
    /// </summary>
    public static MainFlow Build()
    {
        var main = new GameObject("Main");
        MainFlow flow = main.AddComponent<MainFlow>();
        flow.TimeOptions = new[] { 30, 60, 90 };
        // The screens below are built for exactly four players: in-game entries, setup rows, start
        // toggles, legends, winners and round scores. A change here needs the same change in each
        // of them.
        flow.MaxPlayers = 4;
        flow.GameSettingsRef = main.AddComponent<GameSettings>();
        flow.GameSettingsRef.LocalStorageVersion = "v1.";
        flow.SoundMasterRef = main.AddComponent<SoundMaster>();
        flow.LocalStorageRef = main.AddComponent<LocalStorage>();
        flow.ImageLoaderUtilRef = main.AddComponent<ImageLoaderUtil>();

        SoundMaster sounds = flow.SoundMasterRef;
        sounds.AudioSourceRef = Add<AudioSource>("Audio", main.transform);
        sounds.ClickAudioSourceRef = Add<AudioSource>("ClickAudio", main.transform);
        sounds.ClickSound = new AudioClip { name = "Click" };
        // There is one entry per SoundName member, each with a blank clip named after it, so a new
        // member gets a clip without edits here.
        sounds.Sounds = Enum.GetValues<SoundMaster.SoundName>().Select(n => new SoundMaster.SoundReferenceObject
        {
            SoundNameInst = n,
            AudioClipInst = new AudioClip { name = n.ToString() }
        }).ToArray();
        sounds.SoundsEnforcingDelay = new[] { new SoundMaster.CreateDelaySound { SoundNameInst = SoundMaster.SoundName.TimerEnded, SoundMinimumDuration = 1.5f } };
        sounds.SoundsObeyingDelay = new[] { SoundMaster.SoundName.SwitchTurn };
        // This makes six avatars, "avatar1" to "avatar6". BuildGameSetup reads Avatars[0] to
        // Avatars[5], so fewer than six throws there.
        flow.ImageLoaderUtilRef.Avatars = Enumerable.Range(1, 6).Select(i => new ImageLoaderUtil.SpriteByURL
        {
            ImageURL = "avatar" + i,
            SpriteRef = new Sprite { name = "avatar" + i }
        }).ToArray();

        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        Transform screens = canvas.transform;
        flow.MainMenuRef = BuildMainMenu(screens, flow);
        flow.InGamePlayersRef = Add<InGamePlayers>("InGamePlayers", screens);
        flow.InGamePlayersRef.MainFlowRef = flow;
        for (int i = 1; i <= 4; i++)
        {
            // The entries are Player1 to Player4, added to PlayerEntries in that order.
            flow.InGamePlayersRef.PlayerEntries.Add(Entry("Player" + i, flow.InGamePlayersRef.transform));
        }
        flow.GameSetupRef = BuildGameSetup(screens, flow);
        flow.TimerCanvasRef = BuildTimer(screens, flow);
        flow.EndRoundCanvasRef = BuildEndRound(screens, flow);

        var prefabs = new GameObject("Prefabs");
        // Set inactive before the templates are built under it, so they are inactive in the
        // hierarchy and never show among the live screens. Obj only hides names ending in Popup,
        // so this has to be done by hand.
        prefabs.SetActive(false);
        // Each of these screens gets its template from the inactive Prefabs root rather than a
        // child of its own.
        flow.ConcludeCanvasRef = BuildConclude(screens, flow, RoundEntryPrefab(prefabs.transform));
        flow.PlayersMenuRef = BuildPlayersMenu(screens, flow, PoolEntryPrefab(prefabs.transform));
        // The rules view gets the root Canvas itself as well as the parent transform.
        flow.GameRulesCanvasRef = BuildGameRules(screens, flow, canvas);
        return flow;
    }

    private static MainMenu BuildMainMenu(Transform parent, MainFlow flow)
    {
        MainMenu menu = Add<MainMenu>("MainMenu", parent);
        Transform m = menu.transform;
        menu.MainFlowRef = flow;
        Btn("PlayButton", m, flow.GoToGameSetup);
        Btn("PlayersButton", m, flow.GoToPlayers);
        Btn("RulesButton", m, flow.GoToGameRules);
        Btn("AboutButton", m, menu.OpenAboutPopup);
        Btn("MoreGamesButton", m, menu.OpenMoreGamesPopup);
        // AboutPopup and MoreGamesPopup start inactive because Obj hides names ending in Popup.
        menu.AboutPopup = Obj("AboutPopup", m);
        menu.VersionText = Label("VersionText", menu.AboutPopup.transform);
        Btn("AboutCloseButton", menu.AboutPopup.transform, menu.CloseAboutPopup);
        menu.MoreGamesPopup = Obj("MoreGamesPopup", m);
        Transform more = menu.MoreGamesPopup.transform;
        Btn("FreemiumButton", more, menu.FreemiumButtonClicked);
        menu.PremiumAppButtonContainer = Obj("PremiumAppButtonContainer", more);
        Btn("PremiumButton", menu.PremiumAppButtonContainer.transform, menu.PremiumButtonClicked);
        Btn("JuniorButton", more, menu.JuniorButtonClicked);
        Btn("MoreGamesCloseButton", more, menu.CloseMoreGamesPopup);
        return menu;
    }

    private static GameSetup BuildGameSetup(Transform parent, MainFlow flow)
    {
        GameSetup setup = Add<GameSetup>("GameSetup", parent);
        setup.MainFlowRef = flow;
        setup.InitialSettingsContainer = Obj("InitialSettings", setup.transform);
        Transform initial = setup.InitialSettingsContainer.transform;
        // The label is a child of the button, not of the settings container.
        setup.TimeButtText = Label("TimeButtText", Btn("TimeButton", initial, setup.NextTime).transform);
        setup.TimeFld = Field("TimeField", initial);
        // onEndEdit runs once editing ends, not on each keystroke.
        setup.TimeFld.onEndEdit.AddListener(setup.CustomGameInputFieldUpdated);
        setup.PlayerNumberButtText = Label("PlayerNumberButtText", Btn("PlayerNumberButton", initial, setup.NumberOfPlayersButton).transform);
        setup.SoundButtText = Label("SoundButtText", Btn("SoundButton", initial, setup.SoundsButton).transform);
        setup.PlayerEntries = new GameObject[4];
        setup.PlayerNameInputFields = new InputField[4];
        setup.PlayerImages = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            // The lambda needs its own copy. A for loop's i is one variable for the whole loop, so
            // capturing it would pass 4 from every avatar button once the loop ends.
            int index = i;
            setup.PlayerEntries[i] = Obj("PlayerSetup" + (i + 1), initial);
            setup.PlayerNameInputFields[i] = Field("PlayerNameField" + (i + 1), setup.PlayerEntries[i].transform);
            // Btn puts an Image on the object before the Button, and that Image is the one stored
            // here.
            setup.PlayerImages[i] = Btn("AvatarButton" + (i + 1), setup.PlayerEntries[i].transform, () => setup.OpenSelectPlayerImagePopup(index)).GetComponent<Image>();
        }
        Btn("ContinueButton", initial, setup.ContinueButton);
        Btn("SetupBackButton", initial, flow.GoToMainMenu);

        setup.ErrorPopup = Obj("ErrorPopup", setup.transform);
        setup.ErrorTitle = Label("ErrorTitle", setup.ErrorPopup.transform);
        setup.ErrorContent = Label("ErrorContent", setup.ErrorPopup.transform);
        Btn("ErrorOkButton", setup.ErrorPopup.transform, () => setup.SetErrorPopupActive(false));

        setup.SelectPlayerImagePopup = Obj("SelectPlayerImagePopup", setup.transform);
        for (int i = 0; i < 6; i++)
        {
            // Declared inside the loop, so each button's lambda keeps its own avatar.
            ImageLoaderUtil.SpriteByURL avatar = flow.ImageLoaderUtilRef.Avatars[i];
            Btn("Avatar" + (i + 1), setup.SelectPlayerImagePopup.transform, () => setup.SelectPlayerImagePressed(avatar.ImageURL))
                .GetComponent<Image>().sprite = avatar.SpriteRef;
        }
        Btn("SelectImageCloseButton", setup.SelectPlayerImagePopup.transform, setup.CloseSelectPlayerImagePopup);

        setup.StartingPlayerContainer = Obj("StartingPlayer", setup.transform);
        Transform starting = setup.StartingPlayerContainer.transform;
        // Slot 0 is RandomToggle; slots 1 to 4 are StartToggle1 to StartToggle4.
        setup.Toggles = new Toggle[5];
        setup.PlayerToggles = new PlayerEntryBase[4];
        for (int i = 0; i < 5; i++)
        {
            // This is the start index per toggle. RandomToggle gives -1 and StartToggleN gives
            // N-1. For example, StartToggle3 gives 2, which is also its slot in PlayerToggles.
            int index = i - 1;
            Toggle toggle = setup.Toggles[i] = Tgl(i == 0 ? "RandomToggle" : "StartToggle" + i, starting);
            // Works as a toggle group: the toggle turned on turns the others off.
            toggle.onValueChanged.AddListener(on =>
            {
                // Turning a toggle off never changes the start index. The others, set false below,
                // come back here with false and stop, so the loop does not recurse.
                if (!on) { return; }
                setup.SetStartGameIndex(index);
                foreach (Toggle other in setup.Toggles.Where(t => t != toggle)) { other.isOn = false; }
            });
            // RandomToggle has no player, so PlayerToggles holds only the four entries for slots 1
            // to 4.
            if (i > 0)
            {
                PlayerEntryBase entry = setup.PlayerToggles[index] = toggle.gameObject.AddComponent<PlayerEntryBase>();
                entry.NameFld = Label("NameFld", toggle.transform);
                entry.PlayerImage = Img("PlayerImage", toggle.transform);
            }
        }
        Btn("StartButton", starting, setup.StartButton);
        Btn("StartingBackButton", starting, setup.GoToInitialSettings);
        return setup;
    }

    private static TimerScreen BuildTimer(Transform parent, MainFlow flow)
    {
        TimerScreen timer = Add<TimerScreen>("Timer", parent);
        Transform t = timer.transform;
        timer.LocalStorageRef = flow.LocalStorageRef;
        timer.InGamePlayersRef = flow.InGamePlayersRef;
        timer.MainFlowRef = flow;
        timer.RunningOutWarningTime = 10;
        timer.TimerField = Label("TimerField", t);
        // The start and unpause buttons both call Unpause.
        timer.StartTurnButt = Btn("StartTurnButton", t, timer.Unpause);
        timer.PauseButt = WithButtonUtil(Btn("PauseButton", t, timer.Pause));
        timer.UnpauseButt = Btn("UnpauseButton", t, timer.Unpause);
        Btn("EndTurnButton", t, () => timer.EndTurn(true));
        Btn("EndRoundButton", t, timer.EndRound);
        Btn("TimerBackButton", t, timer.BackButton);
        timer.SoundButtonOn = Btn("SoundOnButton", t, () => timer.SoundsButton(false)).gameObject;
        timer.SoundButtonOff = Btn("SoundOffButton", t, () => timer.SoundsButton(true)).gameObject;
        timer.TimerPopup = Obj("TimerPopup", t);
        timer.TimerPopupTitleText = Label("TimerPopupTitleText", timer.TimerPopup.transform);
        // A null handler gives a button with no listener.
        timer.TimerPopupConfirmButton = Btn("TimerPopupConfirmButton", timer.TimerPopup.transform, null);
        Btn("TimerPopupCancelButton", timer.TimerPopup.transform, () => timer.SetExitPopupActiveState(false));
        return timer;
    }

    private static EndRoundScreen BuildEndRound(Transform parent, MainFlow flow)
    {
        EndRoundScreen endRound = Add<EndRoundScreen>("EndRound", parent);
        Transform e = endRound.transform;
        endRound.InGamePlayersRef = flow.InGamePlayersRef;
        endRound.MainFlowRef = flow;
        endRound.TileButtons = new List<TileBehav>();
        // One joker sprite is shared by all 16 tiles.
        var joker = new Sprite { name = "joker" };
        for (int i = 1; i <= 16; i++)
        {
            // Built without a listener because the handler needs the TileBehav, which exists only
            // after the next line. The listener is added once the tile is ready.
            Button button = Btn("Tile" + i, e, null);
            TileBehav tile = button.gameObject.AddComponent<TileBehav>();
            tile.Label = Label("Label", button.transform);
            tile.ImageContainer = Img("ImageContainer", button.transform);
            tile.JokerSprite = joker;
            // tile is declared inside the loop, so each button reports its own tile.
            button.onClick.AddListener(() => endRound.TileClicked(tile));
            endRound.TileButtons.Add(tile);
        }
        endRound.ResultCalculationText = Label("ResultCalculationText", e);
        endRound.ResultText = Label("ResultText", e);
        // Only PreviousButton gets a ButtonUtil and an Icon among the end-round buttons.
        endRound.PreviousButton = WithButtonUtil(Btn("PreviousButton", e, endRound.PreviousPlayerButton));
        Btn("BackspaceButton", e, endRound.Backspace);
        Btn("ClearButton", e, endRound.ClearCurrent);
        Btn("SubmitButton", e, () => endRound.SubmitPlayersScore(true));
        return endRound;
    }

    private static ConcludeScreen BuildConclude(Transform parent, MainFlow flow, RoundEntry roundEntry)
    {
        ConcludeScreen conclude = Add<ConcludeScreen>("Conclude", parent);
        Transform c = conclude.transform;
        conclude.MainFlowRef = flow;
        conclude.InGamePlayersRef = flow.InGamePlayersRef;
        conclude.RoundEntryPF = roundEntry;
        // RoundCont is the transform of the scroll rect's child, not of the scroll rect itself.
        conclude.RoundsScrollRect = Add<ScrollRect>("RoundsScroll", c);
        conclude.RoundCont = Obj("RoundList", conclude.RoundsScrollRect.transform).transform;
        conclude.LegendPlayers = Enumerable.Range(1, 4).Select(i => Label("Legend" + i, c)).ToArray();
        // There are three separators for four legends, one between each neighbouring pair.
        conclude.LegendPlayerSeparators = Enumerable.Range(1, 3).Select(i => Img("Separator" + i, c)).ToArray();
        conclude.WinnerGlows = Enumerable.Range(1, 4).Select(i => Obj("Glow" + i, c)).ToArray();
        Btn("NextRoundButton", c, conclude.NextRound);
        Btn("EndGameButton", c, conclude.ShowPromptPopup);
        conclude.GameEndPromptPopup = Obj("GameEndPromptPopup", c);
        Btn("EndGameConfirmButton", conclude.GameEndPromptPopup.transform, conclude.ShowEndGamePopup);
        Btn("EndGameCancelButton", conclude.GameEndPromptPopup.transform, conclude.HidePopups);
        // Like the prompt, this starts inactive because its name ends in Popup.
        conclude.GameEndPopup = Obj("GameEndPopup", c);
        Transform end = conclude.GameEndPopup.transform;
        conclude.GameEndPopupAnimatorRef = conclude.GameEndPopup.AddComponent<Animator>();
        conclude.GameEndPopupPlayers = Enumerable.Range(1, 4).Select(i =>
        {
            PlayerEntryBase winner = Add<PlayerEntryBase>("Winner" + i, end);
            winner.NameFld = Label("NameFld", winner.transform);
            winner.PlayerImage = Img("PlayerImage", winner.transform);
            return winner;
        }).ToArray();
        conclude.TheWinnerIsText = Label("TheWinnerIsText", end);
        conclude.WinAndScoreText = Label("WinAndScoreText", end);
        Btn("LeaveGameButton", end, conclude.EndGame);
        return conclude;
    }

    private static PlayersMenu BuildPlayersMenu(Transform parent, MainFlow flow, PlayerEntry poolEntry)
    {
        PlayersMenu players = Add<PlayersMenu>("PlayersMenu", parent);
        Transform p = players.transform;
        players.MainFlowRef = flow;
        players.PoolEntryRef = poolEntry;
        players.SearchPlayerNameInput = Field("SearchField", p);
        // Runs on every change of the search text. The new text is dropped, so NamesInputChanged
        // gets no argument.
        players.SearchPlayerNameInput.onValueChanged.AddListener(text => players.NamesInputChanged());
        players.PoolCont = Obj("PlayerList", p).transform;
        players.AddPlayersButt = Btn("AddPlayersButton", p, players.ShowAddPlayer);
        Btn("ClearPlayersButton", p, players.PromptClearPlayers);
        Btn("PlayersBackButton", p, players.BackClicked);
        // Both popups here are Images, and their objects start inactive because their names end in
        // Popup.
        players.AddPlayerPopup = Img("AddPlayerPopup", p);
        players.NewPlayerNameInput = Field("NewPlayerNameField", players.AddPlayerPopup.transform);
        Btn("AddPlayerOkButton", players.AddPlayerPopup.transform, players.AddPlayer);
        Btn("AddPlayerCancelButton", players.AddPlayerPopup.transform, players.HideAddPlayer);
        players.ClearPlayerPopup = Img("ClearPlayerPopup", p);
        Btn("ClearPlayersOkButton", players.ClearPlayerPopup.transform, players.ClearPlayers);
        Btn("ClearPlayersCancelButton", players.ClearPlayerPopup.transform, players.HideClearPlayers);
        return players;
    }

    private static BaseGameRulesView BuildGameRules(Transform parent, MainFlow flow, Canvas canvas)
    {
        BaseGameRulesView rules = Add<BaseGameRulesView>("GameRules", parent);
        rules.MainFlowRef = flow;
        rules.ParentCanvas = canvas;
        rules.ScrollRectRef = Add<ScrollRect>("RulesScroll", rules.transform);
        rules.GameRulesText = Label("RulesText", rules.ScrollRectRef.transform);
        rules.GameRulesText.text = RulesText;
        rules.Images = new[] { Img("Joker", rules.ScrollRectRef.transform), Img("Timer", rules.ScrollRectRef.transform) };
        rules.LTRTopButton = Btn("TopButton", rules.transform, rules.TopButton);
        Btn("RulesBackButton", rules.transform, rules.BackButton);
        return rules;
    }

    private static PlayerEntry PoolEntryPrefab(Transform prefabs)
    {
        PlayerEntry entry = Entry("PoolEntry", prefabs);
        entry.SelectedToggle = Tgl("SelectToggle", entry.transform);
        // The toggle's new value is dropped; Checked takes no argument.
        entry.SelectedToggle.onValueChanged.AddListener(on => entry.Checked());
        Btn("RemoveButton", entry.transform, entry.Removed);
        return entry;
    }

    private static RoundEntry RoundEntryPrefab(Transform prefabs)
    {
        RoundEntry round = Add<RoundEntry>("RoundEntry", prefabs);
        round.RoundNumberText = Label("RoundNumberText", round.transform);
        // There are four score slots, one per player.
        round.Players = Enumerable.Range(1, 4).Select(i =>
        {
            PlayerInRoundEntry score = Add<PlayerInRoundEntry>("Score" + i, round.transform);
            score.ScoreFld = Label("ScoreFld", score.transform);
            score.WinnerIndicator = Img("WinnerIndicator", score.transform);
            return score;
        }).ToList();
        return round;
    }

    /// <summary>
    /// Builds one player row: name, picture, score, active marker, shine and winner glow. It serves
    /// both the four in-game entries and the pool template.
    /// </summary>
    private static PlayerEntry Entry(string name, Transform parent)
    {
        PlayerEntry entry = Add<PlayerEntry>(name, parent);
        entry.NameFld = Label("NameFld", entry.transform);
        entry.PlayerImage = Img("PlayerImage", entry.transform);
        entry.ScoreContainer = Obj("ScoreContainer", entry.transform);
        entry.ScoreFld = Label("ScoreFld", entry.ScoreContainer.transform);
        entry.ActiveIndicator = Img("ActiveIndicator", entry.transform);
        entry.ShineViewRef = Add<ShineView>("Shine", entry.transform);
        entry.ShineViewRef.AnimationTime = 0.5f;
        // The cast holds only because every new GameObject gets a RectTransform as its transform.
        entry.ShineViewRef.ShineRectTransform = (RectTransform)Obj("ShineLight", entry.ShineViewRef.transform).transform;
        // WinnerGlow keeps the object, not the ConstantRotation on it.
        entry.WinnerGlow = Add<ConstantRotation>("WinnerGlow", entry.transform).gameObject;
        return entry;
    }

    /// <summary>An object under parent; one whose name ends in Popup starts inactive.</summary>
    private static GameObject Obj(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        // The parent is set first, then activity. A name like ErrorPopup starts hidden and every
        // other name starts active. The match is case-sensitive, so a name ending in "popup" stays
        // active.
        go.SetActive(!name.EndsWith("Popup"));
        return go;
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    private static Text Label(string name, Transform parent)
    {
        return Add<Text>(name, parent);
    }

    private static Image Img(string name, Transform parent)
    {
        return Add<Image>(name, parent);
    }

    private static InputField Field(string name, Transform parent)
    {
        return Add<InputField>(name, parent);
    }

    /// <summary>A button: an Image and a Button whose onClick calls onClick.</summary>
    private static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        // The Image comes first so that GetComponent<Image>() on a button finds it, as the avatar
        // buttons rely on.
        Button button = Img(name, parent).gameObject.AddComponent<Button>();
        // A null handler means no listener, for buttons whose handler is added later or not at
        // all.
        if (onClick != null) { button.onClick.AddListener(onClick); }
        return button;
    }

    /// <summary>A toggle with a ToggleUtil that shows its on or off image.</summary>
    private static Toggle Tgl(string name, Transform parent)
    {
        Toggle toggle = Img(name, parent).gameObject.AddComponent<Toggle>();
        ToggleUtil util = toggle.gameObject.AddComponent<ToggleUtil>();
        // Box is the child both state images sit under. The cast relies on new objects getting a
        // RectTransform.
        util.TransformToMove = (RectTransform)Obj("Box", toggle.transform).transform;
        util.ToggleOnImage = Img("OnImage", util.TransformToMove);
        util.ToggleOffImage = Img("OffImage", util.TransformToMove);
        // Added first, so the util updates before any listener the caller adds later, since
        // listeners run in the order they were added.
        toggle.onValueChanged.AddListener(util.SetToggleValue);
        return toggle;
    }

    /// <summary>Gives a button a child Icon, which its ButtonUtil moves down while pressed.</summary>
    private static ButtonUtil WithButtonUtil(Button button)
    {
        Img("Icon", button.transform);
        return button.gameObject.AddComponent<ButtonUtil>();
    }
}
