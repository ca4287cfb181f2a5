using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: starts offline and online games, resumes a paused one, and holds the menu's
/// popups and pages.
/// </summary>
public class MenuUI : BaseUIPanel
{
    public MainPageUI mainPageUI;
    public CraftItemsUI craftItemsUI;
    public GetPointsUI getPointsUI;
    public Popup popup;
    public TwoButtonPopup twoButtonPopup;
    public Toggle moreGamesToggle;
    public GameObject resumeButton;

    /// <summary>
    /// The character editor gets the skin's model before it first opens.
    /// </summary>
    void Start()
    {
        GameController controller = GameController.SharedController();
        Animator editorModel = Resources.Load<Animator>(controller.CurrentSkin + "/EditorCharacter");
        controller.characterEditor.SetCharacter(editorModel, "_MainTex", 1f);
    }

    void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Once a game runs, playing offline again resumes it.
    /// </summary>
    public void PlayOfflineGame()
    {
        GameController controller = GameController.SharedController();
        if (controller.isGameStarted)
        {
            OnResumePressed();
            return;
        }
        Controller.gameModeType = GameModeType.kOffline;
        Controller.isBattlesMode = false;
        StartGame();
        controller.InitializePlayer();
        controller.CallEnemyGenerator();
        PlayButtonClickSound();
    }

    /// <summary>
    /// Sets the online mode and looks for a match; the match maker starts the game.
    /// </summary>
    public void PlayOnlineGame()
    {
        Controller.gameModeType = GameModeType.kOnlineContest;
        Controller.isBattlesMode = false;
        PhotonMatchMaker.SharedInstance().JoinLobby();
        PlayButtonClickSound();
    }

    /// <summary>
    /// The HUD comes up with its meters hooked, the menu goes and play runs.
    /// </summary>
    public void StartGame()
    {
        UIController uiController = GameController.SharedController().uiController;
        uiController.uIHandler.gameUI.Init();
        uiController.EnableGameUI();
        uiController.DisableMenuUI();
        GameController.SharedController().PauseGame(false);
    }

    public void OnResumePressed()
    {
        GameController.SharedController().uiController.EnableGameUI();
        gameObject.SetActive(false);
        GameController.SharedController().PauseGame(false);
        PlayButtonClickSound();
    }

    /// <summary>
    /// Nothing to do here: GameController.MenuPressed shows the menu next, and OnEnable refreshes it.
    /// </summary>
    public void OnGameMenuPressed()
    {
    }

    /// <summary>
    /// Refreshes the points on the pages and offers resume while a game runs.
    /// </summary>
    public void UpdateUI()
    {
        craftItemsUI.UpdateUI();
        getPointsUI.UpdateUI();
        resumeButton.SetActive(GameController.SharedController() && GameController.SharedController().isGameStarted);
    }

    public void ShowPopup(string text, Popup.PopupDelegate buttonClick, bool showButton)
    {
        popup.Init(text, buttonClick, showButton);
    }

    public void HidePopup()
    {
        popup.Hide();
    }
}
