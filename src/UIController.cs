using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The face of the HUD and the menu that the game's scripts talk to: it forwards to the game UI,
/// its message panel and the menu, and keeps the online scoreboard.
/// </summary>
public class UIController : MonoBehaviour
{
    public UIHandler uIHandler;

    class PlayerScore
    {
        public string name;
        public int score;
    }

    readonly Dictionary<string, PlayerScore> scores = new Dictionary<string, PlayerScore>();

    GameUI gameUI { get { return uIHandler.gameUI; } }

    MenuUI menuUI { get { return uIHandler.menuUI; } }

    public ChatUIPanel chatPanel { get { return gameUI.chatPanel; } }

    public Button chatButton { get { return gameUI.chatButton; } }

    #region Game UI

    public void RefillHealth() { gameUI.RefillHealth(); }

    public void RefillWater() { gameUI.RefillWater(); }

    public void RefillHunger() { gameUI.RefillHunger(); }

    public void RefillStamina() { gameUI.RefillStamina(); }

    public void HealPlayerHealth(float healVal) { gameUI.HealPlayerHealth(healVal); }

    public void DepleteHunger() { gameUI.DepleteHunger(); }

    public void ShowEatButton(bool show) { gameUI.ShowEatButton(show); }

    public void InitializeHealth(int health) { gameUI.InitializeHealth(health); }

    public void UpdateGameplayCurrencyText(int collectedCurrency) { gameUI.UpdateGameplayCurrencyText(collectedCurrency); }

    public void UpdateGameplayLevel() { gameUI.UpdateGamePlayLevel(); }

    public void SetupScoreText() { gameUI.SetupScoreText(); }

    public void SetupChatItems(bool isChatAvailable) { gameUI.SetupChatItems(isChatAvailable); }

    public void EnableGameQuitButton() { gameUI.EnableGameQuitButton(); }

    public void DisableGameQuitButton() { gameUI.DisableGameQuitButton(); }

    public void EnableGameUI()
    {
        gameUI.gameObject.SetActive(true);
        gameUI.inGameMiniMapCanvasObj.SetActive(true);
    }

    public void DisableGameUI() { gameUI.gameObject.SetActive(false); }

    public void UpdateGameUI() { gameUI.UpdateUI(); }

    /// <summary>
    /// Hides the HUD and shows the game-over panel.
    /// </summary>
    public void ShowGameOverItems()
    {
        DisableGameUI();
        GameController.SharedController().gameOverUITransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Surprises give spells free: one more of the spell in the store MagicSpellButton keeps.
    /// </summary>
    public void PurchaseFireball(bool free) { AddMagicSpell(MagicType.kFireball); }

    public void PurchaseIceBall(bool free) { AddMagicSpell(MagicType.kIceBall); }

    public void PurchaseInvicibility(bool free) { AddMagicSpell(MagicType.kInvincibility); }

    public void PurchaseLightening(bool free) { AddMagicSpell(MagicType.kLightening); }

    void AddMagicSpell(MagicType magicType)
    {
        MagicSpellButton.PurchaseMagicSpell(magicType, 1);
        gameUI.UpdateUI();
    }

    #endregion

    #region Message panel

    public void SetMessageText(string text) { gameUI.messagesPanel.messageText.text = text; }

    public void ShowMessageText() { gameUI.messagesPanel.messageText.gameObject.SetActive(true); }

    public void HideMessageText() { gameUI.messagesPanel.messageText.gameObject.SetActive(false); }

    public void SetHelpText(string text) { gameUI.messagesPanel.helpText.text = text; }

    public void ShowHelpText() { gameUI.messagesPanel.helpText.gameObject.SetActive(true); }

    public void HideHelpText() { gameUI.messagesPanel.helpText.gameObject.SetActive(false); }

    public void HideInstructionsText() { gameUI.messagesPanel.instructionsText.gameObject.SetActive(false); }

    public void HideAdText() { gameUI.messagesPanel.adText.gameObject.SetActive(false); }

    #endregion

    #region Menu

    public void DisableMenuUI() { menuUI.gameObject.SetActive(false); }

    public void UpdateMenuUI() { menuUI.UpdateUI(); }

    /// <summary>
    /// The volumes are kept in PlayerPrefs; this writes them out.
    /// </summary>
    public void PersistSoundValues() { PlayerPrefs.Save(); }

    public void HidePopup() { menuUI.HidePopup(); }

    public void ShowLowCurrencyPopup() { menuUI.ShowPopup("没有足够的点数购买此物品", menuUI.HidePopup, true); }

    #endregion

    #region Online scoreboard

    /// <summary>
    /// Sets a player's score and rewrites the scoreboard, highest first.
    /// </summary>
    public void SetPlayerScore(string userId, string playerName, int score)
    {
        scores[userId] = new PlayerScore { name = playerName, score = score };
        UpdateLeaderboard();
    }

    public void RemovePlayerScore(string userId)
    {
        scores.Remove(userId);
        UpdateLeaderboard();
    }

    public string GetWinnerPlayerName()
    {
        PlayerScore best = scores.Values.OrderByDescending(s => s.score).FirstOrDefault();
        return best == null ? string.Empty : best.name;
    }

    void UpdateLeaderboard()
    {
        gameUI.leaderboardText.text = string.Join("\n", scores.Values.OrderByDescending(s => s.score).Select(s => s.name + ": " + s.score));
    }

    #endregion
}
