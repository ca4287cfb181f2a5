/*
 * Runs one game scene: it scales joystick input for onMove subscribers, tracks the game state (not
 * started, started, paused, ended), and sends deaths, wins, purchases and restarts to UI, sound,
 * ads and scene reloads. The first instance to wake becomes the one SharedController returns.
 * Start resets the per-run counters, pauses shortly afterwards if the menu is showing, and reads
 * the static restartType so a reload can jump straight into a mode. Timed UI effects run on Invoke
 * and on coroutines named by string, so cancelling by those names keeps overlapping messages
 * apart. Player setup goes through InitializePlayer (offline) or InitializeItems, which connects
 * the camera, the minimap and onInitPlayer listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

	public delegate void MateDelegate();
	public event MateDelegate MateKilled;
	/// <summary>
	/// Called by InitializeItems with whether the game is online, after the camera has been
	/// attached to the player; cleared in OnDestroy.
	/// </summary>
	public System.Action<bool> onInitPlayer;
	/// <summary>
	/// Receives joystick input scaled by joystickMultiplier, and Vector2.zero when a drag ends; it
	/// fires only while CanInteract is true.
	/// </summary>
	public System.Action<Vector2> onMove;

	public KTPlayer player;
	public EnemyGenerator enemyGenerator;
	public SoundManager soundManager;
	public UIController uiController;
	public TutorialController tutorialController;
	public AmbushController amubshController;
	public FamilyController familyController;

	public ScoringController scoringController;

	/// <summary>
	/// Assigned to each player that InitializeItems sets up.
	/// </summary>
	public 	PlayerSpawnPoint[] spawnPoints;
	public 	PlayerSpawnPoint[] nearerSpawnPoints;

	public Camera cutSceneCamera;
	public UIJoystick joystick;

	[HideInInspector]
	public EffectsHandler effectsHandler;



	/// <summary>
	/// Scales each joystick axis separately; for example a raw input of (0.5, -1) reaches onMove as
	/// (20, -12).
	/// </summary>
	public Vector2 joystickMultiplier = new Vector2(40, 12);

	/// <summary>
	/// Holds the first GameController whose Awake runs; later instances do not replace it.
	/// </summary>
	private static GameController sharedInstance;
	private bool isUsingControls;
	private bool mateAttackEnabled;
	public float mateAttackTimeInSeconds;
	private bool canAttackMate;
	public Light shadowsLight;
	public GameObject miniMap;
	public GameObject fullMiniMap;
	private bool isShowingMap;



	/// <summary>
	/// Running total for this scene run, after any points multiplier, shown in the gameplay
	/// currency text.
	/// </summary>
	private int collectedCurrency;
	/// <summary>
	/// Counts positive UpdateData calls in the battles game type; reaching exactly 3 triggers
	/// BattleWon.
	/// </summary>
	private int battleWonCount;
	/// <summary>
	/// Zeroed in Start and awarded by ShowGameOverItems when an adventure ends with 3 stars.
	/// </summary>
	private int adventuresCompleteBonus;
	/// <summary>
	/// Remaining toggle steps for the ShowLabel blink chain.
	/// </summary>
	private int achLabelShowCount;
	/// <summary>
	/// Remaining toggle steps for the ShowHelpLabel blink chain.
	/// </summary>
	private int helpLabelShowCount;
	/// <summary>
	/// Remaining flashes of the low-energy text; SliderLessThan20 sets it to 6.
	/// </summary>
	private int lowEnergyShowCount;
	private int adShowCounter;

	/// <summary>
	/// Last level seen, so UpdateData can react once to each level increase.
	/// </summary>
	private int prevLevel;

	public Transform menuUITransform;
	public Transform miniMapUITransform;
	public Transform gameUITransform;
	public Transform gameOverUITransform;
	public bl_MiniMap smallMiniMap;
	public BackAndForth arrow;
	public FadeInFadeOut fadeInfadeOut;
	public RectTransform removeAdsButtonRectTransform;
	public RectTransform restartButtonRectTransform;
	public RectTransform moreGamesButtonRectTransform;
	public RectTransform resetBossesRectTransform;
	public GameObject defaultUI;
	public GameObject menuUI;
	public GameObject gameUI;
	[HideInInspector] public bool isGameStarted;
	public CharacterEditor characterEditor;

	public Toggle mapToggle;
	/// <summary>
	/// Latch that lets SliderEmpty act only once, until OnlineRespawn clears it.
	/// </summary>
	private bool isSliderEmptyCalled;

	public GameObject magicItemsParent;

	/// <summary>
	/// Static, so it survives the scene reload; CheckToAutoStartGame reads it and then resets it to
	/// kNone.
	/// </summary>
	public static RestartType restartType;

	public float gameOverNormalYPos = 60f;
	public float gameOverSpecialYPos = 140f;

	public SurpriseObjectController surpriseObjectController;

	/// <summary>
	/// Latch so the online win handling runs once per life; OnlineRespawn resets it.
	/// </summary>
	bool isOnlineGameDecisionTaken;

	public GameObject giantBossesParent;

	public Light playerExtraLight;

	public ReskinGameType CurrentSkin { get; set; }

	public float NewEffectYAddValue { get; set; }

	public float ExtraLightIntensity { get; set; }

	/// <summary>
	/// Drives CanInteract and HasGameStarted, and the kGameStateEnded value keeps the game-over
	/// paths from running twice.
	/// </summary>
	Constants.GameState state;

	/// <summary>
	/// Restores timeScale because PauseGame may have left it at 0. The joystick subscriptions made
	/// here are removed in OnDestroy.
	/// </summary>
	private void Awake() {
		Time.timeScale = 1;
		if (sharedInstance == null) {
			sharedInstance = this;
		}
		joystick.OnJoystickStart += On_JoystickMoveStart;
		joystick.OnJoystickMove += On_JoystickMove;
		joystick.OnJoystickEnd += On_JoystickMoveEnd;
	}

	/// <summary>
	/// Order matters here. The quality is stored before ChangeQuality reads it to set shadows. The
	/// counters are zeroed, and prevLevel is set from the current level, before UpdateData(0), so
	/// that first refresh does not count as a level-up.
	/// </summary>
	private void Start() {
		
		Resources.UnloadUnusedAssets();

		Controller.Init();

		Controller.SetQuality(Controller.GetQuality());
		ChangeQuality(true);
		isUsingControls = false;

		int level = Controller.GetLevel();
		collectedCurrency = 0;
		battleWonCount = 0;
		adventuresCompleteBonus = 0;
		achLabelShowCount = 0;
		helpLabelShowCount = 0;
		level = Controller.GetLevel();
		uiController.UpdateGameplayLevel();
		prevLevel = level;
		// Refreshes the currency and level text without adding anything: 0 stays 0 after the
		// multiplier, and the battle-win count only counts positive values.
		UpdateData(0);
		state = Constants.GameState.kGameStateNotStarted;
		StartCoroutine(HideLoadingPanel());
		Camera.main.GetComponent<KTCamera>().RegisterForPlayerInitEvent();
		IAPController.SharedController().Init();
		// Pauses half a second in, and only if the menu UI is active then.
		Invoke ("PauseGameAfterDelay", 0.5f);

		CheckToAutoStartGame ();
	}

	private void OnEnable() {
		IAPController.SharedController().OnPurchaseComplete += Handle_OnPurchaseComplete;
	}

	private void OnDisable() {
		IAPController.SharedController().OnPurchaseComplete -= Handle_OnPurchaseComplete;
	}

	private void OnDestroy() {
		joystick.OnJoystickStart -= On_JoystickMoveStart;
		joystick.OnJoystickMove -= On_JoystickMove;
		joystick.OnJoystickEnd -= On_JoystickMoveEnd;
		onInitPlayer = null;
		CancelInvoke ();
		if (sharedInstance != null) {
			Destroy (sharedInstance);
		}
	}

	/// <summary>
	/// kOffline starts an offline game and shows an interstitial, kBattles restarts
	/// BattlesController at its last level, and kMoreGames opens the more-games toggle. The reset
	/// at the end stops a later reload from repeating the action.
	/// </summary>
	private void CheckToAutoStartGame() {

		switch (restartType) {

		case RestartType.kOffline:
			Controller.isBattlesMode = false;
			uiController.uIHandler.menuUI.PlayOfflineGame();
			AdManager.duringGamePlay = true;
			AdManager.ShowInterstial (false);
			break;

		case RestartType.kBattles:
			FindObjectOfType<BattlesController> ().Init (BattlesController.lastLevelNumber);
			break;

		case RestartType.kMoreGames:
			uiController.uIHandler.menuUI.moreGamesToggle.isOn = true;
			break;

		default:
			break;

		}
		restartType = RestartType.kNone;
	}

	/// <summary>
	/// The popup is hidden whether the purchase succeeded or failed; rewards are given only on
	/// success.
	/// </summary>
	private void Handle_OnPurchaseComplete(bool success, string productId, string error) {
		if (success) {
			CheckForReward (productId);
		}
		uiController.HidePopup ();
	}

	/// <summary>
	/// PACK_1, PACK_2 and PACK_3 add 80000, 200000 and 500000 currency. VALUE_PACK sets the pro
	/// flag, removes ads and unlocks every MagicType. Any other ID grants nothing. UpdateData(0)
	/// refreshes the gameplay text after each reward.
	/// </summary>
	private void CheckForReward(string productId) {
		if (productId.Equals ("PACK_1")) {
			Controller.UpdateCurrency (80000);
			uiController.UpdateMenuUI ();
			UpdateData (0);
		} else if (productId.Equals ("PACK_2")) {
			Controller.UpdateCurrency (200000);
			uiController.UpdateMenuUI ();
			UpdateData (0);
		} else if (productId.Equals ("PACK_3")) {
			Controller.UpdateCurrency (500000);
			uiController.UpdateMenuUI ();
			UpdateData (0);
		} else if (productId.Equals ("VALUE_PACK")) {
			Controller.isProVersion = true;
			Controller.PurchaseRemoveAds ();
			foreach (MagicType magicType in System.Enum.GetValues(typeof(MagicType))) {
				MagicSpellButton.Unlock (magicType);
			}
			uiController.UpdateMenuUI ();
			UpdateData (0);
		}
	}

	private void PauseGameAfterDelay() {
		if (menuUITransform.gameObject.activeSelf) {
			PauseGame (true);
		}
	}

	/// <summary>
	/// Waits one second. For every type except adventures it then starts HideMessagePanel, which
	/// sets the state to started 4.5 seconds later, so joystick input is accepted about 5.5 seconds
	/// after Start.
	/// </summary>
	private IEnumerator HideLoadingPanel() {
		yield return new WaitForSeconds(1f);
		if (Controller.GetGameType() != Constants.GameType.kGameTypeAdventures) {
			StartCoroutine(HideMessagePanel());
			if (Controller.GetGameType() == Constants.GameType.kGameTypeBattles) {
				soundManager.PlayBattleStartSound();
			}
		}
		miniMap.SetActive (true);
		player.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation;
		StartCoroutine (EnableComps ());
		StartCoroutine (player.SetupStartingSound());
	}

	private IEnumerator EnableComps() {
		yield return new WaitForSeconds (0.5f);
	}

	private void Update() {
		// On Android the back button arrives as Escape, so it also quits the app.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	/// <summary>
	/// Only the first call acts. Online, the player dies with the matchmaker's attacker id and the
	/// loss sound plays. In battles mode, health at 0 means the player was defeated; otherwise time
	/// ran out. The 3-second message and the 3-second delay before the game-over items run
	/// together.
	/// </summary>
	public void SliderEmpty() {
		if (!isSliderEmptyCalled) {
			isSliderEmptyCalled = true;
			int attackingPlayerId = -1;
			if (Controller.gameModeType == GameModeType.kOnlineContest) {
				attackingPlayerId = PhotonMatchMaker.localPlayerAttackerId;
			}
			player.Die (attackingPlayerId);
			if (Controller.gameModeType == GameModeType.kOnlineContest) {
				//Show game lost
				ShowOnlineGameLost();
			} else {
				uiController.DisableGameQuitButton();
				if (Controller.isBattlesMode) {
					FindObjectOfType<BattlesController> ().GameOver ();
					if (uiController.uIHandler.gameUI.healthSlider.CurrentValue == 0) {
						ShowMessage ("你被打败了!!", 3f);
						FindObjectOfType<BattlesController> ().PlayLostSound ();

					} else {
						ShowMessage ("对不起，你没时间了", 3f);
						FindObjectOfType<BattlesController> ().PlayOutOfTimeSound ();
					}
					Invoke ("ShowBattlesGameOverItems", 3f);
				} else {
					Invoke ("ShowGameOverItemsAndAd", 3f);
				}
			}
		}
	}

	/// <summary>
	/// The ended-state guard makes the win run once. "n0" adds group separators, for example 12500
	/// becomes "12,500" in an English culture.
	/// </summary>
	public void ShowBattlesGameWon() {
		if (state != Constants.GameState.kGameStateEnded) {
			state = Constants.GameState.kGameStateEnded;
			ShowMessage("你赢了!!\n" + BattlesController.awardValue.ToString("n0") + " 点", 3f);
			uiController.DisableGameQuitButton();
			Invoke ("ShowBattlesWonAfterDelay", 3f);
		}
	}

	void ShowBattlesWonAfterDelay() {
		// Cancels the low-energy blinking so it cannot bring the message text back on the way to
		// the menu.
		CancelInvoke("ShowLowEnergyLabel");
		CancelInvoke("HideLowEnergyLabel");
		uiController.HideMessageText();
		AdManager.ShowInterstial (false);
		GoBackToMainMenu ();
	}

	private void ShowGameOverItemsAndAd() {
		ShowGameOverItems ();
	}

	private void ShowBattlesGameOverItems() {
		AdManager.ShowInterstial (false);
		GoBackToMainMenu ();
	}

	/// <summary>
	/// With the count at 6, ShowLowEnergyLabel and HideLowEnergyLabel alternate every 0.5 seconds:
	/// six flashes, ending hidden about 5.5 seconds after the first.
	/// </summary>
	public void SliderLessThan20(string text) {
		soundManager.PlayLowEnergySound();
		lowEnergyShowCount = 6;
		uiController.SetMessageText(text);
		ShowLowEnergyLabel();
	}

	void HideMessageLabel() {
		uiController.HideMessageText();
		// The arrow is hidden only if it is currently enabled.
		if (arrow.enabled) {
			arrow.gameObject.SetActive(false);
			arrow.enabled = false;
		}
	}

	void HideAdText() {
		uiController.HideAdText ();
	}

	void ShowLowEnergyLabel() {
		uiController.ShowMessageText();
		Invoke("HideLowEnergyLabel", 0.5f);
	}

	void HideLowEnergyLabel() {
		lowEnergyShowCount--;
		uiController.HideMessageText();
		if (lowEnergyShowCount > 0) {
			Invoke("ShowLowEnergyLabel", 0.5f);
		}
	}

	private void BattleWon() {
		ShowGameOverItems();
	}

	/// <summary>
	/// The default of -1 skips the adventure reward; only an explicit 3 awards the bonus, unlocks
	/// the next adventure and stores 3 stars. Other game types update the reset-bosses button
	/// instead. The ended-state guard lets this run once.
	/// </summary>
	void ShowGameOverItems(int stars = -1) {
		if (state != Constants.GameState.kGameStateEnded) {
			state = Constants.GameState.kGameStateEnded;
			enemyGenerator.StopGeneration();
			if (Controller.GetGameType() == Constants.GameType.kGameTypeAdventures) {
				if (stars == 3) {
					Controller.UpdateCurrency(adventuresCompleteBonus);
					UpdateData(adventuresCompleteBonus);
					Controller.UnlockAdventure(Controller.adventureNumber + 1);
					Controller.SetAventureStars(Controller.adventureNumber, 3);
					player.BecomeIdle();
				}
			} else {
				UpdateGameOverUI();
			}
			CancelInvoke("ShowLowEnergyLabel");
			CancelInvoke("HideLowEnergyLabel");
			uiController.HideMessageText();
			uiController.ShowGameOverItems();
			soundManager.PlayGameOverSound();
		}
	}

	void UpdateGameOverUI() {
		// The reset-bosses button appears only when bosses, super bosses and enemy clans are all
		// defeated.
		bool areAllSuperBossesDefeated = Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated();
		resetBossesRectTransform.gameObject.SetActive(areAllSuperBossesDefeated);
	}

	private void LoadLevel(string levelName) {
		// Frees unused assets before the next scene loads.
		Resources.UnloadUnusedAssets();
		SceneManager.LoadScene(levelName);
	}

	private IEnumerator HideMessagePanel() {
		yield return new WaitForSeconds(4.5f);
		state = Constants.GameState.kGameStateStarted;
	}

	void HideInstructionsMessage() {
		uiController.HideInstructionsText();
	}

	private void On_JoystickMoveStart(Vector2 moveValue) {
		// CanInteract is true only in the started state, so it already implies HasGameStarted;
		// paused or ended games ignore the stick.
		if (CanInteract && HasGameStarted) {
			if (onMove != null) {
				onMove (new Vector2 (moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
			}
			isUsingControls = true;
		}
	}

	private void On_JoystickMove(Vector2 moveValue) {
		if (CanInteract && HasGameStarted) {
			if (onMove != null) {
				onMove (new Vector2 (moveValue.x * joystickMultiplier.x, moveValue.y * joystickMultiplier.y));
			}
		}
	}

	private void On_JoystickMoveEnd(Vector2 moveValue) {
		if (CanInteract && HasGameStarted) {
			if (onMove != null) {
				// A zero vector tells subscribers to stop moving.
				onMove (Vector2.zero);
			}
			isUsingControls = false;
		}
	}

	private void CheckKeyboardControls() {												
	}
	

	/// <summary>
	/// Returns null until an instance has run Awake.
	/// </summary>
	public static GameController SharedController(){
		return sharedInstance;
	}
	
	public bool UsingControls {
		get {
			return isUsingControls;
		}
	}
	
	/// <summary>
	/// A multiplier above 1 scales the value, for example 50 with a multiplier of 3 adds 150. A
	/// level above prevLevel plays the level-up sound and notification once per increase. Only
	/// positive values in the battles game type count toward battle wins.
	/// </summary>
	public void UpdateData(int val, Constants.EnemyType type = Constants.EnemyType.kEnemyNone, Constants.ExtraType extra = Constants.ExtraType.kExtraNone) {
		if (PointsMultiplayerController.GetMultiplayer() > 1) {
			val *= PointsMultiplayerController.GetMultiplayer();
		}
		collectedCurrency += val;
		uiController.UpdateGameplayCurrencyText(collectedCurrency);
		int level = Controller.GetLevel();
		uiController.UpdateGameplayLevel();

		if (level > prevLevel) {
			prevLevel = level;
			soundManager.PlayLevelUpSound();
			ShowAchNotification("等级提升", 5);
		}
		if (val > 0 && Controller.GetGameType() == Constants.GameType.kGameTypeBattles) {
			UpdateBattleWonCount();
		}
	}

	public void ReduceEnemies(Enemy enemy) {
		enemyGenerator.ReduceEnemies(enemy);
	}

	/// <summary>
	/// A timeScale of 0 also freezes Invoke calls and WaitForSeconds coroutines, so delayed
	/// messages and game-over steps wait until the game is unpaused.
	/// </summary>
	public void PauseGame(bool isPaused) {
		if (isPaused) {
			state = Constants.GameState.kGameStatePaused;
			Time.timeScale = 0;
		} else {
			state = Constants.GameState.kGameStateStarted;
			Time.timeScale = 1;
		}
	}

	public void HomePressed() {
		LoadLevel ("MenuScene");
	}
	
	public void RestartPressed() {
		// Sets timeScale to 1 before reloading, because timeScale is not reset when a scene loads.
		Time.timeScale = 1;
		LoadLevel (SceneManager.GetActiveScene ().name);
	}

	public void HealPlayer(float healVal) {
		uiController.HealPlayerHealth (healVal);
	}

	void UpdateBattleWonCount() {
		battleWonCount++;
		// The check is for equality, so BattleWon fires on the third win only; later wins do not
		// call it again.
		if (battleWonCount == 3) {
			BattleWon();
		}
	}

	/// <summary>
	/// The first press just starts the game. Later presses move to the next adventure, capped at
	/// 12, and reload the scene.
	/// </summary>
	public void AdventuresPlayClicked() {
		if (!HasGameStarted) {
			state = Constants.GameState.kGameStateStarted;
		} else {
			if (Controller.adventureNumber < 12) {
				Controller.adventureNumber++;
			}
			RestartPressed();
		}
	}


	public void CallEnemyGenerator() {
		enemyGenerator.Init();
	}



	public void UpgradesPressed() {
		// Sets the flag before loading the menu scene.
		Controller.shouldSwitchToUpgrades = true;
		HomePressed();
	}

	public void AskForHelp() {
		Constants.HelpState helpState = player.CallFamilyMembers();
		// Nothing happens if the player is dead or the help state is kHelpNoEnemy. The text stays
		// at the no-soldiers message unless help is on.
		if (player.State != Constants.PlayerState.kPlayerDead && helpState != Constants.HelpState.kHelpNoEnemy) {
			string text = "你还没有士兵";
			if (helpState == Constants.HelpState.kHelpOn) {
				text = "有人来帮忙了";
			}
			soundManager.PlayCallSound();
			uiController.SetHelpText(text);
			uiController.ShowHelpText();
			// Cancelling first means a repeated press restarts the 2-second timer, so an earlier
			// timer cannot hide the new label early.
			CancelInvoke("RemoveHelpLabel");
			Invoke("RemoveHelpLabel", 2f);
			player.Howl();
		}
	}

	void RemoveHelpLabel() {
		CancelInvoke("RemoveHelpLabel");
		uiController.HideHelpText();
	}

	public void ShowFamilyAlert() {
		ShowAchNotification("You found a\nfamily member!!", 5);
	}

	public void ShowBossAlert() {
		soundManager.PlayBossSound();
		ShowAchNotification("Boss Defeated", 5);
	}

	public void ShowSuperBossAlert() {
		soundManager.PlayBossSound();
		ShowAchNotification("Super Boss Defeated", 5);
	}

	public void ShowEnemyClanAlert() {
		soundManager.PlayBossSound();
		ShowAchNotification("Enemy Clan Defeated", 5);
	}

	public void ShowGameWonAlert() {
		Invoke ("ShowGameWon", 1f);
	}

	void ShowGameWon() {
		soundManager.PlayGameWonSound ();
		ShowAchNotification ("You Won The Game!!!!", 40);
	}

	/// <summary>
	/// Toggles the message every 0.25 seconds and counts down, always ending hidden. For example,
	/// with 5 from ShowAchNotification (which shows the text first): hidden at 0.25 s, shown at
	/// 0.5, hidden at 0.75, shown at 1.0, then stopped hidden at 1.25.
	/// </summary>
	IEnumerator ShowLabel(bool show) {
		yield return new WaitForSeconds(0.25f);
		if (show) {
			uiController.ShowMessageText();
		} else {
			uiController.HideMessageText();
		}
		achLabelShowCount--;
		if (achLabelShowCount <= 0) {
			achLabelShowCount = 0;
			uiController.HideMessageText();
		} else {
			CallLabelAgain(show == false);
		}
	}

	void CallLabelAgain(bool show) {
		// Started by name so that StopCoroutine("ShowLabel") in ShowAchNotification and
		// ShowMessage can stop the chain.
		StartCoroutine("ShowLabel", show);
	}

	IEnumerator ShowHelpLabel(bool show) {
		yield return new WaitForSeconds(0.25f);
		if (show) {
			uiController.ShowHelpText();
		} else {
			uiController.HideHelpText();
		}
		helpLabelShowCount--;
		if (helpLabelShowCount <= 0) {
			helpLabelShowCount = 0;
			uiController.HideHelpText();
		} else {
			CallHelpLabelAgain(show == false);
		}
	}
	
	void CallHelpLabelAgain(bool show) {
		// Started from an IEnumerator rather than by name, so StopCoroutine with a string does not
		// stop this chain.
		StartCoroutine(ShowHelpLabel(show));
	}
	
	/// <summary>
	/// Stops any running blink chain before resetting the count, so two chains cannot toggle the
	/// same text.
	/// </summary>
	public void ShowAchNotification(string text, int val = 5) {
		StopCoroutine("ShowLabel");
		achLabelShowCount = val;
		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		StartCoroutine("ShowLabel", false);
	}

	public void ShowTaskComplete() {
		ShowAchNotification ("Task Complete", 8);
	}

	/// <summary>
	/// An IEnumerator, so the caller must start it with StartCoroutine.
	/// </summary>
	public IEnumerator ShowMessageAfterDelay(string msg, float delay) {
		yield return new WaitForSeconds (delay);
		ShowMessage (msg);
	}

	public IEnumerator ShowAchNotificationAfterDelay(string msg, float delay) {
		yield return new WaitForSeconds (delay);
		ShowAchNotification (msg, 16);
	}

	void ShowTaskNotification(string text, int val = 5) {
		helpLabelShowCount = val;
		uiController.SetHelpText(text);
		uiController.ShowHelpText();
		StartCoroutine(ShowHelpLabel(false));
	}

	void CheckForMateAttack() {
		canAttackMate = true;
	}

	public void RefillEnergy() {
		uiController.RefillHealth();
		soundManager.PlayHealthRechargeSound();
	}

	public void ResetJoystick() {
	}

	public void ShowTaskText(string text) {
		ShowTaskNotification (text, 5);
	}

	public void ShowMateAttackText() {
		ShowAchNotification("Your Mate Is Under Attack\nreturn home", 5);
	}

	/// <summary>
	/// Stops the blink chain and cancels any pending hide, so the new text stays up for the full
	/// delay.
	/// </summary>
	public void ShowMessage(string text, float delay = 3f) {
		StopCoroutine("ShowLabel");
		CancelInvoke("HideMessageLabel");
		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		Invoke("HideMessageLabel", delay);
	}

	public void StopSaveTimer() {
	}

	/// <summary>
	/// Always pauses. MapPressed pauses only in offline mode and also switches on the map toggle.
	/// </summary>
	public void MenuPressed() {
		player.StopRunningSound ();
		menuUI.SetActive (true);
		gameUI.SetActive (false);
		PauseGame (true);
		if (ShowingMap) {
			fullMiniMap.SetActive (true);
		}
	}

	public void MapPressed() {
		if (Controller.gameModeType == GameModeType.kOffline) {
			PauseGame (true);
		}
		player.StopRunningSound ();
		menuUI.SetActive (true);
		gameUI.SetActive (false);
		if (ShowingMap) {
			fullMiniMap.SetActive (true);
		}
		mapToggle.isOn = true;
	}

	public void RefillEverything() {
		RefillEnergy ();
		uiController.RefillWater ();
		uiController.RefillStamina ();
	}

	public void RefillWater() {
		uiController.RefillWater ();
	}

	/// <summary>
	/// Unlike ShowMessage, this does not stop the blink chain or cancel an earlier hide.
	/// </summary>
	public void ShowTipText(string text, float delay = 5f) {
		uiController.SetMessageText(text);
		uiController.ShowMessageText();
		Invoke("HideMessageLabel", delay);
	}

	public void ChangeQuality(bool reScaleUI) {
		// Low quality turns shadows off; every other setting uses soft shadows.
		if (Controller.GetQuality() == Constants.Quality.kQualityLow) {
			shadowsLight.shadows = LightShadows.None;
		} else {
			shadowsLight.shadows = LightShadows.Soft;
		}
	}

	public void ShowEditScreen() {
		defaultUI.SetActive (false);
		miniMap.SetActive (false);
	}

	public void HideEditScreen() {
		defaultUI.SetActive (true);
		miniMap.SetActive (true);
		// Checks with Unity's bool conversion, which is false for a missing or destroyed player.
		if (player) {
			player.UpdateMaterial (0);
		}
	}

	public void StartFly() {
		player.StartHighFly ();
	}

	public void EndFly() {
		player.EndHighFly ();
	}

	public void StopJoystickMovement() {
		// Passes null to the joystick's drag-end handler to end the current drag as if the stick
		// were released.
		joystick.OnEndDrag (null);
	}

	/// <summary>
	/// The persisted counter goes up on every offline start, so the hint is shown on the first five
	/// starts and never after.
	/// </summary>
	void ShowStartingMessage() {
		int startCount = KTPlayerPrefs.GetInt ("OfflineGameStart");
		startCount++;
		KTPlayerPrefs.SetInt ("OfflineGameStart", startCount);
		if (startCount <= 5) {
			ShowAchNotification("Build your Magic and Skills in the Offline Map", 20);
		}
	}

	void CheckForGiantBosses() {
		if (giantBossesParent) {
			giantBossesParent.SetActive (true);
		}
	}

	public void InitializePlayer() {
		// Loaded from a Resources folder named after the current skin; the clone takes the
		// prefab's position.
		KTPlayer prefab = (KTPlayer)Resources.Load (CurrentSkin + "/Player", typeof(KTPlayer));
		KTPlayer newPlayer = Instantiate (prefab);
		newPlayer.UpdateMaterial (0);
		newPlayer.UpdateTatoo (0);
		newPlayer.transform.position = prefab.transform.position;
		newPlayer.transform.localScale = Vector3.one;
		// Removes the networking components so the offline clone is not networked. The energy bar
		// is destroyed first because it can only be reached through NetworkHealth.
		Destroy (newPlayer.gameObject.GetComponent<PhotonView> ());
		Destroy (newPlayer.gameObject.GetComponent<NetworkCharacter> ());
		Destroy (newPlayer.gameObject.GetComponent<NetworkHealth>().energyBar.transform.gameObject);
		Destroy (newPlayer.gameObject.GetComponent<NetworkHealth> ());
		if (magicItemsParent) {
			magicItemsParent.SetActive (true);
		}
		CheckForGiantBosses ();
		uiController.InitializeHealth (Controller.GetStrength ());
		InitializeItems (newPlayer, false);
		ShowStartingMessage ();
	}

	/// <summary>
	/// Replaces the player field and points the follow camera and minimap at the new player. The
	/// main camera's AudioListener is disabled and the camera is parented to the player;
	/// GoBackToMainMenu undoes both. Battles mode gets no background music and no surprise objects.
	/// </summary>
	public void InitializeItems(KTPlayer player, bool isOnlineGame) {
		this.player = player;
		player.spawnPoints = this.spawnPoints;
		if (FindObjectOfType<SmoothFollow> ()) {
			FindObjectOfType<SmoothFollow> ().target = player.transform;
			FindObjectOfType<SmoothFollow> ().lookAtTransform = player.transform;
		}
		if (FindObjectOfType<bl_MiniMap> ()) {
			FindObjectOfType<bl_MiniMap> ().m_Target = player.gameObject;
		}


		this.effectsHandler = FindObjectOfType<EffectsHandler> ();
		Camera.main.GetComponent<AudioListener> ().enabled = false;
		Camera.main.transform.SetParent (player.transform);
		if (onInitPlayer != null) {
			onInitPlayer (isOnlineGame);
		}
		if (Controller.isBattlesMode == false) {
			soundManager.PlayGameBackgroundSound();
		}
		isGameStarted = true;
		if (surpriseObjectController && !Controller.isBattlesMode) {
			surpriseObjectController.Init ();
		}
		uiController.SetupScoreText ();
		uiController.SetupChatItems (ChatController.SharedController ().IsChatAvailable ());
	}

	/// <summary>
	/// Unpauses the game and hides the offline-only magic items and giant bosses. The time text is
	/// shown only in battles mode.
	/// </summary>
	public void StartOnlineGame(bool showMessage = true) {
		uiController.EnableGameUI ();
		uiController.DisableMenuUI ();
		uiController.PersistSoundValues ();
		uiController.UpdateGameUI ();
		PauseGame (false);
		if (magicItemsParent) {
			magicItemsParent.SetActive (false);
		}
		if (giantBossesParent) {
			giantBossesParent.SetActive (false);
		}
		if (showMessage) {
			ShowMessage ("先杀 " + PhotonMatchMaker.maxPlayerKills + " 个敌人的玩家获胜", 4f);
		}
		uiController.uIHandler.gameUI.timeText.gameObject.SetActive (Controller.isBattlesMode);
	}

	/// <summary>
	/// The latch lets the win handling run once; the menu loads 6 seconds later, when the message
	/// has ended.
	/// </summary>
	public void ShowOnlineGameWon() {
		if (isOnlineGameDecisionTaken == false) {
			isOnlineGameDecisionTaken = true;
			soundManager.PlayMultiplayerGameOverSound (true);
			uiController.DisableGameQuitButton ();
			ShowOnlineGameWonMessage ();
		}
	}

	private void ShowOnlineGameWonMessage() {
		ShowMessage ("Game Over - Winner is " + uiController.GetWinnerPlayerName(), 6f);
		Invoke ("GoBackToMainMenu", 6f);
	}

	private void AskToPlayAgain() {
		uiController.uIHandler.gameUI.twoButtonPopup.Init ("Do you wish to play again?", () => {
			//button 1
		}, () => {
			//button 2
			GoBackToMainMenu();
		});
	}

	private IEnumerator ShowGiantBossesMessage() {
		yield return new WaitForSeconds (7f);
	}

	private void ShowOnlineGameLost() {
		soundManager.PlayMultiplayerGameOverSound(false);
	}

	public void AskForRespawn() {
		uiController.uIHandler.gameUI.twoButtonPopup.Init ("Do you wish to respawn?", () => {
			//button 1
			OnlineRespawn();
		}, () => {
			//button 2
			GoBackToMainMenu();
		});
	}

	/// <summary>
	/// Clears both latches so a later death or win is handled again. It restarts without the rules
	/// message.
	/// </summary>
	public void OnlineRespawn() {
		player.OnlineRespawn ();
		isOnlineGameDecisionTaken = false;
		isSliderEmptyCalled = false;
		StartOnlineGame (false);
		uiController.EnableGameQuitButton ();
	}

	/// <summary>
	/// The camera is taken off the player and its listener is turned back on before the room is
	/// left and the scene reloads. Battles mode skips the interstitial here because the battle end
	/// paths show one themselves.
	/// </summary>
	private void GoBackToMainMenu() {
		Camera.main.transform.SetParent (this.transform.parent);
		if (Camera.main.GetComponent<AudioListener> ()) {
			Camera.main.GetComponent<AudioListener> ().enabled = true;
		}
		PhotonMatchMaker.SharedInstance ().LeaveRoom ();
		RestartPressed ();
		if (Controller.isBattlesMode == false) {
			AdManager.ShowInterstial (false);
		}
	}

	#region Properties
	
	public bool CanInteract { get { return state == Constants.GameState.kGameStateStarted; } }

	public bool CanAttackMate {
		get {
			return this.canAttackMate;
		} set {
			this.canAttackMate = value;
		}
	}

	/// <summary>
	/// Also true when the game is paused or ended.
	/// </summary>
	public bool HasGameStarted { get { return state != Constants.GameState.kGameStateNotStarted; } }

	public bool ShowingMap {
		get {
			return this.isShowingMap;
		} set {
			this.isShowingMap = value;
		}
	}
	
	public Constants.GameState GameState { get { return state; } }
	
	#endregion
}
