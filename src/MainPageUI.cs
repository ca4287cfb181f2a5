using UnityEngine;

/// <summary>
/// The menu's first page.
/// </summary>
public class MainPageUI : MonoBehaviour
{
    public MenuUI menuUI;

    /// <summary>
    /// Starts a battles game: the player, the HUD with its timer, and no menu.
    /// </summary>
    public void OnStartBattlesGamePressed()
    {
        Controller.gameModeType = GameModeType.kOffline;
        Controller.isBattlesMode = true;
        menuUI.StartGame();
        GameController.SharedController().InitializePlayer();
        GameController.SharedController().uiController.uIHandler.gameUI.timeText.gameObject.SetActive(true);
    }
}
