/*
 * Checks what follows a game over, the menu's map page, cutscene scenes and two scene components.
 * GameOver starts offline play and lowers hunger until the game over screen shows. The tests then
 * press its buttons and check the reloaded scene, stored counters and interstitials. CutsceneTests
 * build only on EngineTest, register scenes themselves and load scenes through Host commands.
 */
using System.Linq;
using Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : SceneTest
{
    GameOverUI GameOver()
    {
        Do(Menu.PlayOfflineGame);
        // A hunger drop of 1 followed by 3.1 s of running reaches the game over screen that this
        // helper returns.
        Do(() => Hud.hungerSlider.DecrementSliderValue(1));
        Engine.Run(3.1f);
        return Game.gameOverUITransform.GetComponent<GameOverUI>();
    }

    [Fact]
    public void RestartCountsAndStartsOfflinePlayAgainAfterTheReload()
    {
        GameOverUI gameOver = GameOver();
        Assert.True(gameOver.gameObject.activeInHierarchy);
        Assert.False(Game.resetBossesRectTransform.gameObject.activeSelf);
        Press("restartButton");
        Engine.Run(0.5f);
        Assert.Equal(1, KTPlayerPrefs.GetInt("RestartCount"));
        Assert.True(Game.isGameStarted);
        Assert.True(Hud.gameObject.activeInHierarchy);
        Assert.Equal(1, AdNetwork.interstitialsShown);
    }

    [Fact]
    public void MoreGamesReloadsToItsPageAndExitReloadsToTheMenuAfterAnInterstitial()
    {
        GameOver();
        Press("moreGamesButton");
        Engine.Run(0.5f);
        Assert.True(Menu.moreGamesToggle.isOn);
        Assert.False(Game.isGameStarted);

        // GameOver runs again after the first reload, so each button is pressed from a fresh game
        // over.
        GameOver();
        Press("exitButton");
        Engine.Run(0.5f);
        Assert.Equal(1, AdNetwork.interstitialsShown);
        Assert.True(Menu.mainPageUI.gameObject.activeInHierarchy);
        Assert.False(Game.isGameStarted);
    }

    [Fact]
    public void ResetBossesShowsOnlyWhenEverythingIsDefeatedAndUnlocksTheSpider()
    {
        // Every boss type is marked defeated for bosses, super bosses and clans, which is what
        // makes the reset button appear.
        foreach (Constants.EnemyType kind in new[] { Constants.EnemyType.kEnemyBoss, Constants.EnemyType.kEnemySuperBoss, Constants.EnemyType.kEnemyClan })
            foreach (Constants.EnemyBossType boss in System.Enum.GetValues(typeof(Constants.EnemyBossType)))
                Controller.SetEnemyDefeated(kind, boss);
        GameOver();
        GameObject button = Game.resetBossesRectTransform.gameObject;
        Assert.True(button.activeSelf);
        Press("resetBossesButton");
        Assert.False(button.activeSelf);
        Assert.False(Controller.AreAllBossesDefeated() || Controller.AreAllSuperBossesDefeated() || Controller.AreAllEnemyClansDefeated());
        // Concatenating an enum gives its name, so the key read here is BossUnlockedkBossSpider.
        Assert.Equal(1, KTPlayerPrefs.GetInt("BossUnlocked" + Constants.EnemyBossType.kBossSpider));
    }
}

public class MapTests : SceneTest
{
    [Fact]
    public void ThePageTogglesShowOnePageEachAndTheFullMapHasAnIconPerLiveItemAndThePlayersHeading()
    {
        Do(Menu.PlayOfflineGame);
        // Facing 90 degrees around Y should turn the player icon to 270 degrees around Z, the
        // opposite way.
        Do(() => Game.player.transform.eulerAngles = new Vector3(0, 90, 0));
        // Mushroom_1's icon is removed and its minimap item destroyed, so the icon count must
        // match the remaining items.
        Do(() => Find<Mushroom>("Mushroom_1").GetComponent<bl_MiniMapItem>().DestroyItem(true));
        Do(() => Object.Destroy(Find<Mushroom>("Mushroom_1").GetComponent<bl_MiniMapItem>()));
        Do(Game.MapPressed);
        Assert.True(Find<Toggle>("mapToggle").isOn);
        // Exactly one menu page is active, not counting the bottom toggle bar or any popup.
        Assert.Single(Menu.transform.Cast<Transform>(), p => p.name != "bottomToggleGroup" && p.gameObject.activeSelf && p.GetComponent<Popup>() == null);
        FullScreenMap map = Object.FindObjectOfType<FullScreenMap>();
        int items = Object.FindObjectsOfType<bl_MiniMapItem>().Length;
        Assert.Equal(items, map.iconsParent.GetComponentsInChildren<bl_IconItem>().Length);
        Assert.Equal(270f, map.playerIconRect.eulerAngles.z, 0);

        Do(() => Find<Toggle>("mainPageUIToggle").isOn = true);
        // Leaving the map page clears its icons, inactive ones included.
        Assert.Empty(map.iconsParent.GetComponentsInChildren<bl_IconItem>(true));
    }

    [Fact]
    public void ASurpriseShowsItsMapIconUntilItIsCollected()
    {
        Do(Menu.PlayOfflineGame);
        Engine.Run(1.1f);
        SurpriseObject surprise = Game.surpriseObjectController.GetComponentsInChildren<SurpriseObject>().First();
        GameObject icon = surprise.GetComponent<bl_MiniMapItem>().IconInstance;
        // Destroyed objects test false, so these checks mean the icon exists and is gone after
        // pickup.
        Assert.True(icon);
        Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), surprise.GetComponent<Collider>()));
        Assert.False(icon);
    }
}

public class CutsceneTests : EngineTest
{
    public CutsceneTests()
    {
        Scenes.Register();
    }

    [Fact]
    public void ACutsceneWithNoGroupForTheStoryGoesToTheGameScene()
    {
        // No story number is given here, and EngineTest sets it to 0.
        new Host().Execute("load CutScene");
        Engine.Run(0.1f);
        Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AStoryPlaysItsCaptionsAndCharactersInTurnThenAsksToShareAndFadesToTheGameScene()
    {
        // The captions still change while timeScale is 0, so the cutscene's timing does not depend
        // on scaled time.
        Time.timeScale = 0;
        new Host().Execute("load CutScene 1");
        CutSceneController cutScene = Object.FindObjectOfType<CutSceneController>();
        Engine.Run(0.6f);
        Assert.Equal("Wolf wakes in the forest.", cutScene.messageText.text);
        Engine.Run(2f);
        Assert.Equal("Far away, Wolf's family waits.", cutScene.messageMiddleText.text);
        Assert.Equal("MiddleClip", cutScene.backgroundSource.clip.name);
        Engine.Run(1f);
        Assert.Equal("Interact", cutScene.characterGroups[0].characters[0].GetComponent<Animator>().lastTrigger);
        Assert.Equal("The fairy speaks to Wolf.", cutScene.messageText.text);
        Engine.Run(1.6f);
        Assert.Equal("Would you like to share your winning achievement with your friends?", cutScene.popup.messageLabel.text);
        Assert.Equal("CutScene", SceneManager.GetActiveScene().name);
        // Declining the share popup reaches the game scene within 0.6 s and sets the story number
        // back to 0.
        new Host().Execute("click noButton");
        Engine.Run(0.6f);
        Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Controller.cutSceneStoryNumber);
    }

    [Fact]
    public void TheDirectorPlaysTheStorysCutsceneAndItsEndLoadsTheGameScene()
    {
        new Host().Execute("load DirectorCutScene 1");
        // The scene change falls between 2.9 s and 3.1 s after loading.
        Engine.Run(2.9f);
        Assert.Equal("DirectorCutScene", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
    }
}

public class ComponentTests : SceneTest
{
    public ComponentTests()
    {
        Do(Menu.PlayOfflineGame);
    }

    [Fact]
    public void TheFlyoverWaitsForTheUpArrow()
    {
        SWS.splineMove flyover = Object.FindObjectOfType<CameraInputDemo>().GetComponent<SWS.splineMove>();
        Vector3 start = flyover.transform.position;
        // Without input the flyover stays put for a second; the Up arrow then starts its tween.
        Engine.Run(1f);
        Assert.Equal(start, flyover.transform.position);
        Input.PressKey(KeyCode.UpArrow);
        Engine.Run(1f);
        Assert.True(flyover.tween.IsPlaying());
        Assert.NotEqual(start, flyover.transform.position);
    }

    [Fact]
    public void TheBlastTriggerStopsNearbyWalkersAndPushesTheirBodies()
    {
        Collider blast = Find<Collider>("BlastTrigger");
        // Contact with the blast trigger should stop the Walker's navMove and agent, make its
        // collider solid and push its body along +X.
        Do(() => Physics.ReportContact(Game.player.GetComponent<Collider>(), blast));
        GameObject walker = Find<Transform>("Walker").gameObject;
        Assert.False(walker.GetComponent<SWS.navMove>().isMoving);
        Assert.False(walker.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Assert.False(walker.GetComponent<Collider>().isTrigger);
        Assert.True(walker.GetComponent<Rigidbody>().velocity.x > 0);
    }
}
