/*
 * Drives the offline game through the same menu presses, joystick calls and HUD handlers a player
 * would use, then checks player, camera, meters, enemies and settings after simulated time. Each
 * test starts from the menu that the base class brings up after the splash. Engine.Run advances
 * simulated seconds, and Do queues a call into the next frame before stepping. Slider values are
 * fractions of a full meter, so hunger starts near 0.8 and a 0.3 drop from there empties it only
 * after an earlier drop.
 */
using Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class OfflinePlayTests : SceneTest
{
    [Fact]
    public void OfflinePlayPutsALivePlayerFollowedByTheCameraAndTheHudUp()
    {
        Press("playOfflineButton");
        // One and a half seconds gives the offline player time to spawn and the camera time to
        // attach before anything is checked.
        Engine.Run(1.5f);

        Assert.True(Game.player);
        // An offline player has no PhotonView, which tells it apart from the networked spawn in
        // the online tests.
        Assert.Null(Game.player.GetComponent<PhotonView>());
        Assert.True(Hud.gameObject.activeInHierarchy);
        Assert.False(Menu.gameObject.activeInHierarchy);
        Assert.Equal(Constants.GameState.kGameStateStarted, Game.GameState);
        // The final argument compares to two decimal places, so hunger must still round to 0.80
        // after the first 1.5 seconds of play.
        Assert.Equal(0.8f, Hud.hungerSlider.CurrentValue, 2);
        Assert.Equal(Controller.GetStrength(), Hud.healthSlider.CurrentValue);
        Assert.Equal("Build your Magic and Skills in the Offline Map", Hud.messagesPanel.messageText.text);
        Assert.Equal(Game.player.transform, Camera.main.transform.parent);
        Assert.True(Enemy.Distance(Camera.main.transform, Game.player.transform) < 15f);
        // Only enemies with no parent are counted, so any parented enemies are left out of the
        // comparison with the generator's maximum.
        Assert.Equal(Game.enemyGenerator.maxEnemies, System.Array.FindAll(Object.FindObjectsOfType<Enemy>(), e => e.transform.parent == null).Length);
    }

    [Fact]
    public void AJoystickDragBehindTheMenuDoesNotMoveThePlayerAfterResuming()
    {
        Press("playOfflineButton");
        Press("menuButton");
        // The drag and release go through the host while the menu covers the joystick. The player
        // must still stand at the origin after resuming, which also shows the spawn point is the
        // origin.
        new Host().Execute("drag 0 1");
        new Host().Execute("release");
        Press("resumeButton");
        Engine.Run(1f);
        Assert.Equal(Vector3.zero, Game.player.transform.position);
    }

    [Fact]
    public void AJoystickDragTurnsAndMovesThePlayerUntilReleased()
    {
        Do(Menu.PlayOfflineGame);
        UIJoystick joystick = Object.FindObjectOfType<UIJoystick>();
        Vector2 centre = joystick.GetComponent<RectTransform>().anchoredPosition;
        // The push lies at (0.5, 1) radii from the joystick centre. The sideways part makes the
        // direction point off the forward axis, so the player's yaw has to change.
        PointerEventData push = new PointerEventData { position = centre + new Vector2(0.5f, 1f) * joystick.radius };
        Do(() => { joystick.OnBeginDrag(push); joystick.OnDrag(push); });
        Engine.Run(1f);
        Vector3 moved = Game.player.transform.position;
        Assert.True(moved.magnitude > 5f);
        Assert.NotEqual(0f, Game.player.transform.eulerAngles.y);

        // After the drag ends the position must hold for a full second and the state must return
        // to idle, so no movement carries on after release.
        Do(() => joystick.OnEndDrag(push));
        Engine.Run(1f);
        Assert.Equal(moved, Game.player.transform.position);
        Assert.Equal(Constants.PlayerState.kPlayerIdle, Game.player.State);
    }

    [Fact]
    public void DoubleRunDrainsStaminaUntilItStops()
    {
        Do(Menu.PlayOfflineGame);
        // The move vector (0, 12) points straight along z. Normal running therefore covers about
        // 12 units a second, and the later checks read only z.
        Do(() => Game.onMove(new Vector2(0, 12)));
        Do(Hud.OnDoubleRunPressed);
        Engine.Run(1f);
        float doubled = Game.player.transform.position.z;
        Assert.True(Hud.staminaSlider.fillAmount < 1f);
        // More than 20 units in one second means double run has roughly doubled the normal 12.
        Assert.True(doubled > 20f);
        Engine.Run(10f);
        Assert.True(Hud.staminaSlider.fillAmount < 0.1f);
        float before = Game.player.transform.position.z;
        Engine.Run(1f);
        // The precision of 0 rounds to whole units. Once stamina is spent, one more second must
        // cover 12 units again, so the double speed has stopped.
        Assert.Equal(12f, Game.player.transform.position.z - before, 0);
    }

    [Fact]
    public void AnEmptiedMeterKillsThePlayerAndShowsTheGameOverScreenThreeSecondsLater()
    {
        Do(Menu.PlayOfflineGame);
        // A drop of 0.6 from the starting 0.8 leaves about 0.2 and shows the low-hunger warning
        // checked on the next line. The later 0.3 then takes the meter past empty.
        Do(() => Hud.hungerSlider.DecrementSliderValue(0.6f));
        Assert.Equal("你 Wolf 越来越饿!", Hud.messagesPanel.messageText.text);
        Do(() => Hud.hungerSlider.DecrementSliderValue(0.3f));
        Assert.Equal(Constants.PlayerState.kPlayerDead, Game.player.State);
        // The game-over screen must still be hidden at 2.9 seconds and visible at 3.1, which
        // brackets the three-second delay.
        Engine.Run(2.9f);
        Assert.False(Game.gameOverUITransform.gameObject.activeInHierarchy);
        Engine.Run(0.2f);
        Assert.True(Game.gameOverUITransform.gameObject.activeInHierarchy);
        Assert.False(Hud.gameObject.activeInHierarchy);
        Assert.Contains("gameOverClip", AudioSource.played);
        int enemies = Object.FindObjectsOfType<Enemy>().Length;
        // After death, neither a ReduceEnemies call nor twenty more seconds may change the enemy
        // count, so spawning and removal have both stopped.
        Do(() => Game.ReduceEnemies(null));
        Engine.Run(20f);
        Assert.Equal(enemies, Object.FindObjectsOfType<Enemy>().Length);
    }

    [Fact]
    public void EveryThirdMenuPressShowsAnInterstitialAndTheMenuFreezesGameTimers()
    {
        Do(Menu.PlayOfflineGame);
        for (int press = 1; press <= 3; press++)
        {
            Do(Hud.OnMenuPressed);
            // Only the third menu press may show an interstitial. The count is 0 after presses one
            // and two and 1 after press three.
            Assert.Equal(press == 3 ? 1 : 0, AdNetwork.interstitialsShown);
            Assert.True(Menu.gameObject.activeInHierarchy);
            Assert.Equal(Constants.GameState.kGameStatePaused, Game.GameState);
            float hunger = Hud.hungerSlider.CurrentValue;
            Engine.Run(5f);
            // Hunger must stay exactly the same over five seconds while the menu is up, so paused
            // time never drains the meter.
            Assert.Equal(hunger, Hud.hungerSlider.CurrentValue);
            Do(Menu.OnResumePressed);
            Assert.True(Hud.gameObject.activeInHierarchy);
        }
        Engine.Run(5f);
        // Once play resumes, five seconds must take hunger more than 0.009 below its 0.8 start.
        Assert.True(Hud.hungerSlider.CurrentValue < 0.8f - 0.009f);
    }

    [Fact]
    public void ReachingALevelPlaysItsSoundAndShowsTheNotice()
    {
        Do(Menu.PlayOfflineGame);
        Do(() =>
        {
            // Both calls share one frame, so the level-up sound, message and HUD texts are all
            // checked after a single update.
            Controller.UpdateCurrency(5000);
            Game.UpdateData(5000);
        });
        Assert.Contains("levelUpClip", AudioSource.played);
        Assert.Equal("等级提升", Hud.messagesPanel.messageText.text);
        // A total of 5000 reaches level 2. The currency text then shows 5000 of the next band's
        // 15000, and progress within the new band is 0.
        Assert.Equal("2", Hud.levelTexts[0].text);
        Assert.Equal("Points: 5000", Hud.pointsCollectedUI.text);
        Assert.Equal("5000/15000", Hud.currencyText.text);
        Assert.Equal(0f, Hud.levelProgressSlider.fillAmount);
    }

    [Fact]
    public void SettingsOpenOnTheStoredQualityAndItsTogglesStoreItAndSetTheShadows()
    {
        // Switching the settings toggle on opens the page. The quality toggles must then show the
        // stored default, which is medium.
        Do(() => Find<UnityEngine.UI.Toggle>("settingsToggle").isOn = true);
        QualityButton quality = Object.FindObjectOfType<QualityButton>();
        Assert.True(quality.mediumToggle.isOn);
        Do(() => quality.lowToggle.isOn = true);
        Assert.Equal(Constants.Quality.kQualityLow, Controller.GetQuality());
        Assert.Equal(LightShadows.None, Game.shadowsLight.shadows);
        Do(() => quality.highToggle.isOn = true);
        Assert.Equal(LightShadows.Soft, Game.shadowsLight.shadows);
        // Turning high on must also turn low off, so only one quality toggle is on at a time.
        Assert.True(quality.highToggle.isOn && !quality.lowToggle.isOn);
    }
}
