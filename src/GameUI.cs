/*
 * Runs the in-game HUD: it ticks the survival meters, stamina and eat progress every frame, shows
 * a button for each magic spell only while its stored count is positive, and forwards button
 * presses to GameController.SharedController().player. Init must run before play, because it sets
 * the thirst and hunger starting values and subscribes the handlers that OnDestroy later removes.
 * isEatButtonPressed is state shared by the press and release handlers, ShowEatButton and Update's
 * eat bar. Most gameplay input is gated on the controller's CanInteract and HasGameStarted flags.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : BaseUIPanel
{
    public GameObject inGameMiniMapCanvasObj;
    public UIMessagesPanel messagesPanel;
    public MenuUI menuUI;

    /// <summary>
    /// The health, thirst and hunger sliders raise empty and low-value events that Init subscribes
    /// to.
    /// </summary>
    public KTSlider healthSlider;
    public KTSlider thirstSlider;
    public KTSlider hungerSlider;

    public ChatUIPanel chatPanel;

    public Text scoreText;
    public Text[] levelTexts;
    public Text currencyText;
    public Text leaderboardText;
    public Text timeText;

    public Button invincibilityButton;
    public Button iceBallButton;
    public Button fireballButton;
    public Button lighteningButton;
    public Button healthButton;
    public Button poisonButton;
    public Button plasmaButton;
    public Button superButton;
    public Button drinkButton;
    public Button eatButton;
    public Button runButton;
    public Button meResetBossesButton;
    public Button pickUpButton;
    public Button dropButton;
    public Button questsButton;
    public Button callButton;
    public Button gameQuitButton;
    public Button chatButton;

    /// <summary>
    /// Fills while the eat button is held and returns to 0 on every release, so a meal only
    /// completes from one continuous hold.
    /// </summary>
    public UIProgressBar eatProgressBar;
    /// <summary>
    /// Regenerated in Update and drained by DepleteStaminaBar; RefillStamina sets it straight to
    /// full.
    /// </summary>
    public UIProgressBar staminaSlider;
    public UIProgressBar levelProgressSlider;

    public TwoButtonPopup twoButtonPopup;

    public GameQuit gameQuitPopup;

    public Text pointsCollectedUI;

    bool isDrinkButtonPressed = false;
    /// <summary>
    /// True only between EatButtonPressed and EatButtonReleased. UpdateEatBar fills only while it
    /// is set, and ShowEatButton(false) reads it to decide whether a release is needed.
    /// </summary>
    bool isEatButtonPressed = false;
    /// <summary>
    /// Gates the passive hunger drain in CheckHungerCondition.
    /// </summary>
    bool canDecreaseMeters = true;

    /// <summary>
    /// Refreshes the spell buttons and level text every time the HUD is shown, so counts spent or
    /// bought while it was hidden are reflected.
    /// </summary>
    void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Removes exactly the handlers Init added. Removing a handler that was never added leaves a C#
    /// delegate unchanged.
    /// </summary>
    void OnDestroy()
    {
        healthSlider.SliderEmpty -= SliderEmpty;
        healthSlider.SliderLessThan20 -= HealthSliderLessThan20;

        thirstSlider.SliderEmpty -= SliderEmpty;
        thirstSlider.SliderLessThan30 -= WaterSliderLessThan30;

        hungerSlider.SliderEmpty -= SliderEmpty;
        hungerSlider.SliderLessThan30 -= HungerSliderLessThan30;
    }

    /// <summary>
    /// Runs every frame: passive hunger drain, then stamina regeneration, then eat progress.
    /// </summary>
    void Update()
    {
        CheckHungerCondition();
        IncreaseStamina();
        UpdateEatBar();
    }

    /// <summary>
    /// The fill rises by 0.5 per second of held time, so a hold of about two seconds completes a
    /// meal from empty. At 60 fps that is roughly 0.0083 per frame. Once the bar is full,
    /// EatComplete is reported and EatButtonReleased resets the fill to 0, so completion fires once
    /// per full bar.
    /// </summary>
    void UpdateEatBar()
    {
        if (eatButton.gameObject.activeSelf)
        {
            if (eatProgressBar.fillAmount < 1 && isEatButtonPressed)
            {
                eatProgressBar.fillAmount += Time.deltaTime * 0.5f;
            }

            if (eatProgressBar.fillAmount >= 1)
            {
                GameController.SharedController().player.EatComplete(true, null, null);
                EatButtonReleased();
            }
        }
    }

    /// <summary>
    /// Regenerates by 0.05 per second, so an empty bar refills in about 20 seconds.
    /// DepleteStaminaBar drains three times faster than this.
    /// </summary>
    void IncreaseStamina()
    {
        if (staminaSlider.fillAmount < 1)
            staminaSlider.fillAmount += Time.deltaTime * 0.05f;
    }

    /// <summary>
    /// Drains 0.002 per second of frame time, or 0.12 over a minute, in the slider's own units.
    /// </summary>
    void CheckHungerCondition()
    {
        if (canDecreaseMeters)
            hungerSlider.DecrementSliderValue(Time.deltaTime * 0.002f);
    }

    /// <summary>
    /// The empty event of all three meters routes here.
    /// </summary>
    void SliderEmpty()
    {
        GameController.SharedController().SliderEmpty();
    }

    void QueenSliderEmpty()
    {
        SliderEmpty();
        GameController.SharedController().ShowTipText("你的国王已经筋疲力尽了. 游戏结!", 5);
    }

    void HealthSliderLessThan20()
    {
        GameController.SharedController().SliderLessThan20("生命值太低!\n赶快去狩猎!");
    }

    void QueenHealthSliderLessThan20()
    {
        GameController.SharedController().SliderLessThan20("你们的国王饿了!");
    }

    void WaterSliderLessThan30()
    {
        // The thirst and hunger warnings fire at a threshold of 30 but reuse the same controller
        // method as the health warning. Only the message differs, and it includes
        // Controller.mainCharacter.
        GameController.SharedController().SliderLessThan20("你 " + Controller.mainCharacter + " 越来越渴!");
    }

    void HungerSliderLessThan30()
    {
        GameController.SharedController().SliderLessThan20("你 " + Controller.mainCharacter + " 越来越饿!");
    }

    /// <summary>
    /// Does nothing while invincibility is already active, so no charge is spent. Otherwise it
    /// spends a charge and refreshes the buttons before applying the effect.
    /// </summary>
    void InvincibilityPressed()
    {
        if (!GameController.SharedController().player.isInvincible)
        {
            MagicSpellButton.UpdateMagicSpellCount(MagicType.kInvincibility, -1);
            UpdateUI();
            GameController.SharedController().player.ApplyInvincibility();
        }
    }

    /// <summary>
    /// Each spell handler follows the same order: spend one stored charge, refresh the buttons,
    /// then trigger the effect. The refresh hides a button as soon as its count reaches 0, and
    /// UpdateMagicSpellCount never stores a count below zero.
    /// </summary>
    void IceBallPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kIceBall, -1);
        UpdateUI();
        GameController.SharedController().player.ThrowIceBall();
    }

    void FireballPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kFireball, -1);
        UpdateUI();
        GameController.SharedController().player.ThrowFireball();
    }

    void LighteningPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kLightening, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyThunderbolt();
    }

    void HealthPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kHealth, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyHealth();
    }

    void PoisonPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kPoison, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyPoison();
    }

    void PlasmaPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kPlasma, -1);
        UpdateUI();
        GameController.SharedController().player.ApplyPlasma();
    }

    void SuperPressed()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kSuper, -1);
        UpdateUI();
        GameController.SharedController().player.ApplySuper();
    }

    /// <summary>
    /// Hides the HUD and minimap and opens the game menu. A persisted press counter shows an
    /// interstitial ad on every third press: presses 3, 6 and 9 show one, while 4 and 5 do not.
    /// </summary>
    public void OnMenuPressed()
    {
        gameObject.SetActive(false);
        inGameMiniMapCanvasObj.SetActive(false);
        menuUI.OnGameMenuPressed();

        int pressed = KTPlayerPrefs.GetInt("MenuPressCount");
        pressed++;
        KTPlayerPrefs.SetInt("MenuPressCount", pressed);

        if (pressed > 0 && pressed % 3 == 0)
        {
            AdManager.ShowInterstial(false);
        }

        GameController.SharedController().MenuPressed();

        PlayButtonClickSound();
    }

    /// <summary>
    /// Attack, jump and the spell buttons act only when both controller flags allow it. Double-run
    /// and call are not gated.
    /// </summary>
    public void OnAttackPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Attack();
        }
    }

    public void OnDoubleRunPressed()
    {
        GameController.SharedController().player.StartDoubleRun();
    }

    public void OnDoubleRunReleased()
    {
        GameController.SharedController().player.EndDoubleRun();
    }

    public void OnJumpPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Jump();
        }
    }

    /// <summary>
    /// The click sound plays only when the gate passes, so a blocked press is silent.
    /// </summary>
    public void OnInvincibilityPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            InvincibilityPressed();
            PlayButtonClickSound();
        }
    }

    public void OnIceBallPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            IceBallPressed();
            PlayButtonClickSound();
        }
    }

    public void OnFireballPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            FireballPressed();
            PlayButtonClickSound();
        }
    }

    public void OnLighteningPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            LighteningPressed();
            PlayButtonClickSound();
        }
    }

    public void OnHealthPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            HealthPressed();
            PlayButtonClickSound();
        }
    }

    public void OnPoisonPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            PoisonPressed();
            PlayButtonClickSound();
        }
    }

    public void OnPlasmaPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            PlasmaPressed();
            PlayButtonClickSound();
        }
    }

    public void OnSuperPressed()
    {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            SuperPressed();
            PlayButtonClickSound();
        }
    }

    public void OnCallPressed()
    {
        GameController.SharedController().AskForHelp();
    }

    public void OnSpecialAttackPressed()
    {
    }

    public void OnDrinkButtonPressed()
    {
        DrinkButtonPressed();
    }

    public void OnDrinkButtonReleased()
    {
        DrinkButtonReleased();
    }

    public void OnEatPressed()
    {
        EatButtonPressed();
    }

    public void OnEatReleased()
    {
        EatButtonReleased();
    }

    public void OnPickUpPressed()
    {
        PickUpPressed();
    }

    public void OnDropDownPressed()
    {
        DropDownPressed();
    }

    public void OnChatPressed()
    {
        chatPanel.Show(true);
    }

    /// <summary>
    /// Each spell button is visible only while its stored count is above 0. The level text is
    /// refreshed afterwards.
    /// </summary>
    public void UpdateUI()
    {
        invincibilityButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kInvincibility) > 0);
        iceBallButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kIceBall) > 0);
        fireballButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kFireball) > 0);
        lighteningButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kLightening) > 0);
        healthButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kHealth) > 0);
        poisonButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kPoison) > 0);
        plasmaButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kPlasma) > 0);
        superButton.gameObject.SetActive(MagicSpellButton.GetMagicSpellCount(MagicType.kSuper) > 0);

        UpdateGamePlayLevel();
    }

    public void UpdateGamePlayLevel()
    {
        // Every entry in levelTexts receives the same level value.
        for (int i = 0; i < levelTexts.Length; ++i)
        {
            levelTexts[i].text = Controller.GetLevel().ToString();
        }
    }

    /// <summary>
    /// Acts only while CanInteract is false. Otherwise the press is ignored and no sound plays.
    /// </summary>
    public void OnResumePressed()
    {
        if (!GameController.SharedController().CanInteract)
        {
            GameController.SharedController().PauseGame(false);
            PlayButtonClickSound();
        }
    }

    public void SetupScoreText()
    {
        // Offline mode hides the score entirely. Other modes reset the score to 0 and show it.
        if (Controller.gameModeType == GameModeType.kOffline)
        {
            scoreText.gameObject.SetActive(false);
            return;
        }
        scoreText.text = "Score: 0";
        scoreText.gameObject.SetActive(true);
    }

    public void UpdateScore(int score)
    {
        scoreText.text = "Score: " + score;
    }

    /// <summary>
    /// StartDrink(true) starts eating, and the drink button passes false. When there is an
    /// eatingEnemy, ownership is checked and SetEatingEnemyBeEaten(false) is set for the duration
    /// of the hold. Release restores it to true.
    /// </summary>
    public void EatButtonPressed()
    {
        isEatButtonPressed = true;
        GameController.SharedController().player.StartDrink(true);

        if (GameController.SharedController().player.eatingEnemy)
        {
            GameController.SharedController().player.CheckForOwnershipForOnlineGame();
            GameController.SharedController().player.SetEatingEnemyBeEaten(false);
        }
    }

    public void EatButtonReleased()
    {
        isEatButtonPressed = false;
        // Resetting here discards partial progress, so an early release means starting the meal
        // over.
        eatProgressBar.fillAmount = 0;
        GameController.SharedController().player.EndDrink();

        if (GameController.SharedController().player.eatingEnemy)
        {
            GameController.SharedController().player.SetEatingEnemyBeEaten(true);
        }
    }

    /// <summary>
    /// Showing resets the bar, so an old partial fill never carries over to new food; hiding while
    /// held releases the hold, since a hidden button gets no release: the eat ends and the enemy can
    /// be eaten again.
    /// </summary>
    public void ShowEatButton(bool show)
    {
        if (eatButton)
        {
            if (show)
            {
                eatProgressBar.fillAmount = 0;
            }
            else if (isEatButtonPressed)
            {
                EatButtonReleased();
            }
            eatButton.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Drinking has no progress bar. The drink sound runs from press until release.
    /// </summary>
    public void DrinkButtonPressed()
    {
        isDrinkButtonPressed = true;
        GameController.SharedController().soundManager.PlayDrinkSound();
        GameController.SharedController().player.StartDrink(false);
    }

    public void DrinkButtonReleased()
    {
        isDrinkButtonPressed = false;
        // Checks that the controller and player exist, and Unity's bool conversion also treats
        // destroyed objects as false. This lets a release run during teardown without
        // dereferencing missing objects.
        if (GameController.SharedController())
        {
            GameController.SharedController().soundManager.StopDrinkSound();
            if (GameController.SharedController().player)
            {
                GameController.SharedController().player.EndDrink();
            }
        }
    }

    public void ShowPickUpButton(bool show)
    {
        // Pick-up and drop visibility changes only in offline mode. Other modes leave these
        // buttons as they are.
        if (Controller.gameModeType == GameModeType.kOffline)
            pickUpButton.gameObject.SetActive(show);
    }

    public void ShowDropDownButton(bool show)
    {
        if (Controller.gameModeType == GameModeType.kOffline)
            dropButton.gameObject.SetActive(show);
    }

    /// <summary>
    /// Hiding always sends a release, because a hidden button never delivers its own release event.
    /// This stops the drink sound and the drink.
    /// </summary>
    public void ShowDrinkButton(bool show)
    {
        if (drinkButton)
        {
            drinkButton.gameObject.SetActive(show);
            if (!show)
            {
                DrinkButtonReleased();
            }
        }
    }

    /// <summary>
    /// Hiding the eat button first releases any eat in progress before the food is picked up. The
    /// drop button then replaces pick-up.
    /// </summary>
    public void PickUpPressed()
    {
        ShowEatButton(false);
        ShowPickUpButton(false);
        ShowDropDownButton(true);

        GameController.SharedController().player.PickedUpFood();
    }

    public void DropDownPressed()
    {
        ShowDropDownButton(false);
        GameController.SharedController().player.DroppedFood();
    }

    public void EnableCallButton()
    {
        callButton.gameObject.SetActive(true);
    }

    public void DisableCallButton()
    {
        callButton.gameObject.SetActive(false);
    }

    public void DisableGameQuitButton()
    {
        gameQuitButton.gameObject.SetActive(false);
    }

    public void EnableGameQuitButton()
    {
        gameQuitButton.gameObject.SetActive(true);
    }

    public void SetupChatItems(bool isChatAvailable)
    {
        chatButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Thirst and hunger start 0.2 below full, while health is set separately by InitializeHealth.
    /// Each call adds the slider handlers again, so calling Init twice on one instance makes every
    /// event fire its handler twice. The action buttons start hidden until gameplay shows them.
    /// </summary>
    public void Init()
    {
        messagesPanel.Init();

        thirstSlider.Init(1);
        thirstSlider.DecrementSliderValue(0.2f);

        hungerSlider.Init(1);
        hungerSlider.DecrementSliderValue(0.2f);

        healthSlider.SliderEmpty += SliderEmpty;
        healthSlider.SliderLessThan20 += HealthSliderLessThan20;

        thirstSlider.SliderEmpty += SliderEmpty;
        thirstSlider.SliderLessThan30 += WaterSliderLessThan30;

        hungerSlider.SliderEmpty += SliderEmpty;
        hungerSlider.SliderLessThan30 += HungerSliderLessThan30;

        ShowDrinkButton(false);
        ShowEatButton(false);
        ShowDropDownButton(false);
        ShowPickUpButton(false);
        DisableCallButton();

        chatPanel.Show(false);
    }

    public void InitializeHealth(int health)
    {
        healthSlider.Init(health);
    }

    /// <summary>
    /// The level bar shows progress between the current and next thresholds. For example, with a
    /// total of 150, a current threshold of 100 and a next threshold of 200, the fill is
    /// (150-100)/(200-100) = 0.5. currentLevelValue is a float, so the division is not integer
    /// division.
    /// </summary>
    public void UpdateGameplayCurrencyText(int collectedCurrency)
    {
        int totalCurrency = Controller.GetTotalCurrency();
        int nextLevelValue = Controller.GetNextLevelValue();
        currencyText.text = totalCurrency + "/" + nextLevelValue;

        float currentLevelValue = Controller.GetCurrentLevelValue();
        levelProgressSlider.fillAmount = (totalCurrency - currentLevelValue) / (nextLevelValue - currentLevelValue);

        UpdatePointsCollectedUI(collectedCurrency);
    }

    /// <summary>
    /// Returns whatever bool the slider's DecrementSliderValue reports.
    /// </summary>
    public bool ReduceHealth(int decValue)
    {
        return healthSlider.DecrementSliderValue(decValue);
    }

    public void RefillHealth()
    {
        healthSlider.Refill();
    }

    public void RefillWater()
    {
        thirstSlider.Refill();
    }

    public void RefillHunger()
    {
        hungerSlider.Refill();
    }

    public void RefillStamina()
    {
        staminaSlider.fillAmount = 1;
    }

    public void HealPlayerHealth(float healVal)
    {
        healthSlider.IncrementCurrentHealth(healVal);
    }

    /// <summary>
    /// Each call drains 0.15 per second of frame time and returns false once the bar reaches 0 or
    /// below. From full, that takes about 6.7 seconds of continuous calls.
    /// </summary>
    public bool DepleteStaminaBar()
    {
        staminaSlider.fillAmount -= Time.deltaTime * 0.15f;
        return staminaSlider.fillAmount > 0;
    }

    public void DepleteHunger()
    {
        // Halves the current value: 0.8 becomes 0.4, and repeated calls keep halving it.
        hungerSlider.DecrementSliderValue(hungerSlider.CurrentValue / 2);
    }

    public void DepleteWater()
    {
        thirstSlider.DecrementSliderValue(thirstSlider.CurrentValue / 2);
    }

    void UpdatePointsCollectedUI(int points)
    {
        pointsCollectedUI.text = "Points: " + points;
    }
}
