/*
 * Gives other scripts one place to reach the HUD and the menu, mostly through one-line forwards to
 * the GameUI and MenuUI it reads from uIHandler on each call, so uIHandler must be set before any
 * of them run. The spell methods add one spell through MagicSpellButton and then redraw the HUD so
 * the new count shows. The online scoreboard is a dictionary keyed by user id. Every change to it
 * rewrites the leaderboard text, sorted by score from highest to lowest, so the text always
 * matches the dictionary.
 */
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

    /// <summary>
    /// One scoreboard entry: the shown name and score for one user id.
    /// </summary>
    class PlayerScore
    {
        public string name;
        public int score;
    }

    /// <summary>
    /// Keyed by user id, so each player has at most one entry, and a second set for the same id
    /// replaces the first.
    /// </summary>
    readonly Dictionary<string, PlayerScore> scores = new Dictionary<string, PlayerScore>();

    /// <summary>
    /// Both properties go through uIHandler on each use, so they follow any change to its gameUI or
    /// menuUI.
    /// </summary>
    GameUI GameUI { get { return uIHandler.gameUI; } }

    MenuUI MenuUI { get { return uIHandler.menuUI; } }

    public ChatUIPanel chatPanel { get { return GameUI.chatPanel; } }

    public Button chatButton { get { return GameUI.chatButton; } }

    #region Game UI

    public void RefillHealth()
    {
        GameUI.RefillHealth();
    }

    public void RefillWater()
    {
        GameUI.RefillWater();
    }

    public void RefillHunger()
    {
        GameUI.RefillHunger();
    }

    public void RefillStamina()
    {
        GameUI.RefillStamina();
    }

    public void HealPlayerHealth(float healVal)
    {
        GameUI.HealPlayerHealth(healVal);
    }

    public void DepleteHunger()
    {
        GameUI.DepleteHunger();
    }

    public void ShowEatButton(bool show)
    {
        GameUI.ShowEatButton(show);
    }

    public void InitializeHealth(int health)
    {
        GameUI.InitializeHealth(health);
    }

    public void UpdateGameplayCurrencyText(int collectedCurrency)
    {
        GameUI.UpdateGameplayCurrencyText(collectedCurrency);
    }

    public void UpdateGameplayLevel()
    {
        GameUI.UpdateGamePlayLevel();
    }

    public void SetupScoreText()
    {
        GameUI.SetupScoreText();
    }

    public void SetupChatItems(bool isChatAvailable)
    {
        GameUI.SetupChatItems(isChatAvailable);
    }

    public void EnableGameQuitButton()
    {
        GameUI.EnableGameQuitButton();
    }

    public void DisableGameQuitButton()
    {
        GameUI.DisableGameQuitButton();
    }

    public void EnableGameUI()
    {
        GameUI.gameObject.SetActive(true);
        // The minimap canvas is turned on here but not turned off by DisableGameUI, which hides
        // only the HUD object.
        GameUI.inGameMiniMapCanvasObj.SetActive(true);
    }

    public void DisableGameUI()
    {
        GameUI.gameObject.SetActive(false);
    }

    public void UpdateGameUI()
    {
        GameUI.UpdateUI();
    }

    /// <summary>
    /// Hides the HUD and shows the game-over panel.
    /// </summary>
    public void ShowGameOverItems()
    {
        DisableGameUI();
        // The game-over panel is held by GameController, not by GameUI.
        GameController.SharedController().gameOverUITransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Surprises give spells free: one more of the spell in the store MagicSpellButton keeps.
    /// </summary>
    public void PurchaseFireball(bool free)
    {
        AddMagicSpell(MagicType.kFireball);
    }

    public void PurchaseIceBall(bool free)
    {
        AddMagicSpell(MagicType.kIceBall);
    }

    public void PurchaseInvicibility(bool free)
    {
        AddMagicSpell(MagicType.kInvincibility);
    }

    public void PurchaseLightening(bool free)
    {
        AddMagicSpell(MagicType.kLightening);
    }

    void AddMagicSpell(MagicType magicType)
    {
        // Adds exactly one of the spell, and UpdateUI then redraws the HUD so the new count is
        // shown.
        MagicSpellButton.PurchaseMagicSpell(magicType, 1);
        GameUI.UpdateUI();
    }

    #endregion

    #region Message panel

    public void SetMessageText(string text)
    {
        GameUI.messagesPanel.messageText.text = text;
    }

    public void ShowMessageText()
    {
        GameUI.messagesPanel.messageText.gameObject.SetActive(true);
    }

    public void HideMessageText()
    {
        GameUI.messagesPanel.messageText.gameObject.SetActive(false);
    }

    public void SetHelpText(string text)
    {
        GameUI.messagesPanel.helpText.text = text;
    }

    public void ShowHelpText()
    {
        GameUI.messagesPanel.helpText.gameObject.SetActive(true);
    }

    public void HideHelpText()
    {
        GameUI.messagesPanel.helpText.gameObject.SetActive(false);
    }

    public void HideInstructionsText()
    {
        GameUI.messagesPanel.instructionsText.gameObject.SetActive(false);
    }

    public void HideAdText()
    {
        GameUI.messagesPanel.adText.gameObject.SetActive(false);
    }

    #endregion

    #region Menu

    public void DisableMenuUI()
    {
        MenuUI.gameObject.SetActive(false);
    }

    public void UpdateMenuUI()
    {
        MenuUI.UpdateUI();
    }

    /// <summary>
    /// The volumes are kept in PlayerPrefs; this writes them out.
    /// </summary>
    public void PersistSoundValues()
    {
        // PlayerPrefs.Save writes every changed preference to disk, not only the volumes.
        PlayerPrefs.Save();
    }

    public void HidePopup()
    {
        MenuUI.HidePopup();
    }

    public void ShowLowCurrencyPopup()
    {
        // The popup's button calls MenuUI.HidePopup, so pressing it only closes the popup.
        MenuUI.ShowPopup("没有足够的点数购买此物品", MenuUI.HidePopup, true);
    }

    #endregion

    #region Online scoreboard

    /// <summary>
    /// Sets a player's score and rewrites the scoreboard, highest first.
    /// </summary>
    public void SetPlayerScore(string userId, string playerName, int score)
    {
        // A new entry replaces the old one, so the name is updated too if it changed.
        scores[userId] = new PlayerScore { name = playerName, score = score };
        UpdateLeaderboard();
    }

    public void RemovePlayerScore(string userId)
    {
        // Removing an id that is not there leaves the dictionary as it was, but the leaderboard is
        // still rewritten.
        scores.Remove(userId);
        UpdateLeaderboard();
    }

    public string GetWinnerPlayerName()
    {
        // Gives an empty string when there are no scores; OrderByDescending keeps equal scores in
        // the dictionary's own order, so a tie goes to whichever entry the dictionary lists first.
        PlayerScore best = scores.Values.OrderByDescending(s => s.score).FirstOrDefault();
        return best == null ? string.Empty : best.name;
    }

    void UpdateLeaderboard()
    {
        // Ann with 3 and Bo with 5 give "Bo: 5", then a line break, then "Ann: 3"; with no entries
        // the text is set to an empty string.
        GameUI.leaderboardText.text = string.Join("\n", scores.Values.OrderByDescending(s => s.score).Select(s => s.name + ": " + s.score));
    }

    #endregion
}
