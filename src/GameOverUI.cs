/*
 * Game-over panel buttons. The restart, more-games and exit buttons play a click sound, set
 * GameController's static restart type and then call RestartPressed.
 */
using UnityEngine;

public class GameOverUI : BaseUIPanel{
    
    public void OnShowMoreGamesPressed()
    {
        PlayButtonClickSound();
        GameController.restartType = RestartType.kMoreGames;
        GameController.SharedController().RestartPressed();
    }

    public void OnRestartPressed(string eventName)
    {
        PlayButtonClickSound();
        Controller.UpdateRestartCount();
        // Offline is the default, replaced by the battles type when the game is in battles mode.
        GameController.restartType = RestartType.kOffline;
        if (Controller.isBattlesMode)
            GameController.restartType = RestartType.kBattles;
        GameController.SharedController().RestartPressed();
    }

    public void OnRemoveAdsPressed()
    {
    }

    public void OnExitPressed()
    {
        PlayButtonClickSound();
        GameController.restartType = RestartType.kNone;
        // Exit also requests an interstitial ad before restarting.
        AdManager.ShowInterstial(false);
        GameController.SharedController().RestartPressed();
    }

    public void OnResetBossesPressed(GameObject button)
    {
        // After every boss is reset, the spider boss is unlocked again and the pressed button
        // hides itself.
        Controller.ResetAllBosses();
        button.SetActive(false);
        PlayButtonClickSound();
        Controller.SetUnlockBoss(Constants.EnemyBossType.kBossSpider);
    }
}
