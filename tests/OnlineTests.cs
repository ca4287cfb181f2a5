/*
 * Plays the online contest against a simulated Photon network and checks matchmaking, spawning,
 * scoring, winning, respawning, remote players, chat and leaving. The OnlineTests constructor
 * starts the online game for every test in that class, and Matched lets matchmaking finish before
 * most checks. A separate ScoresPageTests class checks the menu's scores page for offline
 * submissions.
 */
using System.Linq;
using EnergyBarToolkit;
using UnityEngine;
using Xunit;

public class OnlineTests : SceneTest
{
    MatchMakerPopup popup;

    public OnlineTests()
    {
        // The popup is found before the online game starts, so the first test can read its status
        // text right after the first frame.
        popup = Object.FindObjectOfType<PhotonMatchMaker>().matchMakerPopup;
        Do(Menu.PlayOnlineGame);
    }

    void Matched()
    {
        // A tenth of a second is enough for the lobby, search and room-creation steps to finish,
        // so the player is in a room when a test continues.
        Engine.Run(0.1f);
    }


    [Fact]
    public void ARandomJoinOnAnEmptyServerFailsSoARoomIsCreatedAndJoined()
    {
        Assert.Equal(GameModeType.kOnlineContest, Controller.gameModeType);
        Assert.Equal("正在加入大厅...", popup.statusText.text);
        // Each Engine.Step moves matchmaking on by one stage. A random join on an empty server
        // fails, so the third stage creates the room and the fourth is inside it.
        Engine.Step();
        Assert.Equal("正在寻找游戏房间...", popup.statusText.text);
        Engine.Step();
        Assert.Equal("正在创建新的房间...", popup.statusText.text);
        Engine.Step();
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.isMasterClient);
        // The created room holds at most six players, and the local player is its master client
        // because it made the room.
        Assert.Equal(6, PhotonNetwork.room.MaxPlayers);
        Assert.False(popup.IsVisible());
    }

    [Fact]
    public void ThePlayerSpawnsWithItsDataAndTheMasterMakesTheEnemiesAndNetworkFood()
    {
        Matched();
        Assert.True(Game.player.GetComponent<PhotonView>().isMine);
        Assert.Equal(Controller.GetStrength(), Game.player.GetComponent<NetworkHealth>().energyBar.valueMax);
        Assert.Equal("先杀 8 个敌人的玩家获胜", Hud.messagesPanel.messageText.text);
        Assert.Equal("Score: 0", Hud.scoreText.text);
        Assert.Equal("Player: 0", Hud.leaderboardText.text);
        // As master, the local client creates 3 + 5 network enemies and 2 pieces of network food.
        // Offline magic items stay hidden in online play.
        Assert.Equal(3 + 5, Object.FindObjectsOfType<NetworkEnemy>().Length);
        Assert.Equal(2, Object.FindObjectsOfType<NetworkFood>().Length);
        Assert.False(Game.magicItemsParent.activeSelf);
    }

    [Fact]
    public void AKillScoresOnceForTheLocalPlayerAndLostHealthShowsOnTheBar()
    {
        Matched();
        Enemy enemy = Object.FindObjectsOfType<NetworkEnemy>().Select(n => n.GetComponent<Enemy>()).First();
        int health = enemy.health;
        // Ten units straight ahead keeps the enemy near the player, so the hit can start its
        // running state.
        enemy.transform.position = Game.player.transform.position + Vector3.forward * 10;
        Do(() => enemy.TakeHit(10, Game.player));
        Assert.Equal(health - 10, enemy.health);
        Engine.Run(0.6f);
        Assert.Equal(Constants.EnemyState.kEnemyRunning, enemy.State);
        Do(() => enemy.TakeHit(enemy.health, Game.player));
        // The second lethal hit lands on an enemy that is already dead. Score, leaderboard and
        // currency must still equal one reward, so a kill is counted once.
        Do(() => enemy.TakeHit(enemy.health, Game.player));
        Assert.Equal(Constants.EnemyState.kEnemyDead, enemy.State);
        Assert.Equal("Score: " + enemy.rewardValue, Hud.scoreText.text);
        Assert.Equal("Player: " + enemy.rewardValue, Hud.leaderboardText.text);
        Assert.Equal(enemy.rewardValue, Controller.GetCurrency());

        Do(() => Hud.ReduceHealth(75));
        EnergyBar bar = Game.player.GetComponent<NetworkHealth>().energyBar;
        // Losing 75 health leaves the bar at 25, which implies a starting strength of 100 here. At
        // that level the bar is expected to turn yellow.
        Assert.Equal(25, bar.valueCurrent);
        Assert.Equal(Color.yellow, bar.GetComponent<FilledRendererUGUI>().spriteBarColor);
    }

    [Fact]
    public void KillingEveryNetworkEnemyWinsOnceAndTheScoresPageThenShowsTheScore()
    {
        Matched();
        int score = 0;
        // The rewards are summed before each lethal hit, so the total matches the last score shown
        // later on the scores page.
        foreach (Enemy enemy in Object.FindObjectsOfType<NetworkEnemy>().Select(n => n.GetComponent<Enemy>()))
        {
            score += enemy.rewardValue;
            Do(() => enemy.TakeHit(enemy.health, Game.player));
        }
        Assert.Equal("Game Over - Winner is Player", Hud.messagesPanel.messageText.text);
        // A win is recorded once in the stored victories, and the win clip plays exactly once even
        // though several kills end the match.
        Assert.Equal(1, KTPlayerPrefs.GetInt("KTTotalVictories"));
        Assert.Single(AudioSource.played.FindAll(s => s == "multiplayerWonClip"));
        // More than six seconds after the win the client must have left the room.
        Engine.Run(6.1f);
        Assert.False(PhotonNetwork.inRoom);
        Do(() => Find<UnityEngine.UI.Toggle>("scoresToggle").isOn = true);
        Assert.Equal(score.ToString(), Game.scoringController.lastScoreText.text);
    }

    [Fact]
    public void DeathOnlineAsksToRespawnAndYesBringsThePlayerBack()
    {
        Matched();
        // A loss of 1000 is meant to exceed any starting strength, so a single call kills the
        // player.
        Do(() => Hud.ReduceHealth(1000));
        Assert.Equal(Constants.PlayerState.kPlayerDead, Game.player.State);
        Assert.Contains("multiplayerLostClip", AudioSource.played);
        Engine.Run(2.1f);
        Assert.Equal("Do you wish to respawn?", Hud.twoButtonPopup.messageLabel.text);
        // Choosing yes must restore idle state, full health and a visible green bar on the
        // networked health component.
        Do(Hud.twoButtonPopup.YesButtonClicked);
        Assert.Equal(Constants.PlayerState.kPlayerIdle, Game.player.State);
        Assert.Equal(Controller.GetStrength(), Hud.healthSlider.CurrentValue);
        EnergyBar bar = Game.player.GetComponent<NetworkHealth>().energyBar;
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(Color.green, bar.GetComponent<FilledRendererUGUI>().spriteBarColor);

        Do(() => Hud.ReduceHealth(1000));
        Engine.Run(2.1f);
        // After a second death, choosing no and stepping one frame must leave the room and bring
        // the menu back.
        Do(Hud.twoButtonPopup.NoButtonClicked);
        Engine.Step();
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ARemotePlayerJoiningGetsTheStateAndLeavingReopensTheRoomAndDropsItsScore()
    {
        Matched();
        PhotonPlayer bob = PhotonNetwork.AddSimulatedPlayer("Bob");
        Engine.Step();
        Assert.False(popup.IsVisible());
        // When the simulated player joins, the master must send that player the state and score
        // RPCs. The join must not bring the matchmaking popup back.
        Assert.Contains(PhotonNetwork.sentRpcs, r => r.target == bob && r.methodName == "UpdateStateProperties");
        Assert.Contains(PhotonNetwork.sentRpcs, r => r.target == bob && r.methodName == "SetScore");
        Do(() => Game.uiController.SetPlayerScore(bob.UserId, "Bob", 300));
        // The room is closed by hand before the player leaves. The next line then shows that a
        // departure reopens the room.
        PhotonNetwork.room.IsOpen = false;
        PhotonNetwork.RemoveSimulatedPlayer(bob);
        Engine.Step();
        Assert.True(PhotonNetwork.room.IsOpen);
        // The leaderboard must drop the departed player's score of 300 and list only the local
        // player at 0.
        Assert.Equal("Player: 0", Hud.leaderboardText.text);
        Enemy enemy = Object.FindObjectOfType<Enemy>();
        // A Provoked RPC with these arguments must log no errors and must not start the enemy
        // running.
        Do(() => enemy.GetComponent<PhotonView>().RPC("Provoked", PhotonTargets.All, false, 999));
        Assert.Empty(Debug.errors);
        Assert.NotEqual(Constants.EnemyState.kEnemyRunning, enemy.State);
    }

    [Fact]
    public void TheChatPanelFiltersTextEnablesSendOnlyForTextAndClearsAfterSending()
    {
        Matched();
        ChatUIPanel chat = Hud.chatPanel;
        Do(Hud.OnChatPressed);
        Assert.False(chat.sendButton.interactable);
        // Text made only of spaces must leave the send button disabled.
        Do(() => chat.inputField.text = "   ");
        Assert.False(chat.sendButton.interactable);
        // The host's typing must mask the leading word with asterisks while leaving the word
        // seashell as typed.
        new Host().Execute("type inputField Hells a seashell");
        Assert.Equal("**** a seashell", chat.inputField.text);
        Assert.True(chat.sendButton.interactable);
        Press("sendButton");
        Assert.Equal(string.Empty, chat.inputField.text);
        Assert.False(chat.sendButton.interactable);
    }

    [Fact]
    public void LeavingTheMatchLeavesTheRoomAndEndsTheGame()
    {
        Matched();
        int ended = 0;
        // The handler counts end-of-game events, and exactly one must arrive when the player quits
        // and confirms.
        PhotonMatchMaker.SharedInstance().onGameEnd += () => ended++;
        Press("gameQuitButton");
        Press("yesButton");
        Engine.Step();
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(1, ended);
        // One interstitial is expected from quitting the match.
        Assert.Equal(1, Services.AdNetwork.interstitialsShown);
    }
}

public class ScoresPageTests : SceneTest
{
    [Fact]
    public void TheScoresPageShowsLastBestAndVictoriesWithTheNewLabelForARecord()
    {
        ScoringController scoring = Game.scoringController;
        // The 500 submission beats 300, so it is both last and best, and the new-record label is
        // shown.
        scoring.SubmitScore(300);
        scoring.SubmitScore(500);
        scoring.IncreaseVictories();
        Do(() => Find<UnityEngine.UI.Toggle>("scoresToggle").isOn = true);
        Assert.Equal("500", scoring.lastScoreText.text);
        Assert.Equal("500", scoring.bestScoreText.text);
        Assert.Equal("1", scoring.totalVictoriesText.text);
        Assert.True(scoring.newScoreText.gameObject.activeSelf);

        // A lower score of 100 becomes the last score but is not a record, so the label hides once
        // the page is reopened through the main page toggle.
        scoring.SubmitScore(100);
        Do(() => Find<UnityEngine.UI.Toggle>("mainPageUIToggle").isOn = true);
        Do(() => Find<UnityEngine.UI.Toggle>("scoresToggle").isOn = true);
        Assert.Equal("100", scoring.lastScoreText.text);
        Assert.False(scoring.newScoreText.gameObject.activeSelf);
        Vector3 scale = scoring.newScoreText.transform.localScale;
        Do(Menu.PlayOfflineGame);
        Engine.Run(0.1f);
        // The hidden label's scale must not change once offline play begins.
        Assert.Equal(scale, scoring.newScoreText.transform.localScale);
    }
}
