/*
 * Checks battles mode: opening the level page with its toggle, starting levels from their buttons,
 * the countdown, the waves, the win and timeout results, and how stored stars decide which level
 * opens. Each test drives the scene through the SceneTest helpers and Engine.Run. It then reads
 * HUD texts, stars, currency and the started flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattlesTests : SceneTest
{
    /// <summary>
    /// Switching the toggle on shows the page. The tests then treat the returned buttons as level
    /// order: buttons[0] starts level 1 and buttons[1] starts level 2.
    /// </summary>
    BattleButton[] OpenBattlesPage()
    {
        Do(() => Find<Toggle>("battleItemsToggle").isOn = true);
        return Object.FindObjectsOfType<BattleButton>();
    }

    /// <summary>
    /// Enemies still under a parent transform are left out, so only living enemies at the scene
    /// root count as fighting.
    /// </summary>
    static Enemy[] Fighting()
    {
        return Object.FindObjectsOfType<Enemy>().Where(e => e.IsAlive && e.transform.parent == null).ToArray();
    }

    [Fact]
    public void ALevelStartsWithItsEnemiesCountedRunsItsTimerAfterTheCameraTurnsAndIsWonByKillingThemAll()
    {
        BattleButton[] buttons = OpenBattlesPage();
        Assert.Equal(12, buttons.Length);
        Do(buttons[0].GetComponent<Button>().onClick.Invoke);
        Assert.Equal("猎杀\n1 蚂蚁\n1 蝎子", Hud.messagesPanel.messageText.text);
        Assert.Equal("02:30", Hud.timeText.text);
        // The clock starts at 150 s. Reading 02:29 after 2.05 s means at most about a second has
        // been counted, so the countdown starts late.
        Engine.Run(2.05f);
        Assert.Equal("02:29", Hud.timeText.text);
        Enemy[] wave = Fighting();
        Assert.Equal(2, wave.Length);

        foreach (Enemy enemy in wave)
            Do(() => enemy.TakeHit(enemy.health, Game.player));
        // Both kills are priced at wave[0]'s reward, so this holds only while the two enemy kinds
        // pay the same.
        Assert.Equal(2 * wave[0].rewardValue + BattlesController.awardValue, Controller.GetCurrency());
        Assert.Equal("你赢了!!\n4,000 点", Hud.messagesPanel.messageText.text);
        Assert.Equal(3, BattleButton.GetStars(1));
        // No looping AudioSource may be left on the main camera once the level ends.
        Assert.DoesNotContain(Camera.main.GetComponents<AudioSource>(), source => source.loop);
        Engine.Run(3.1f);
        Assert.True(Menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void WavesComeEveryFifteenSeconds()
    {
        Do(() => Object.FindObjectOfType<BattlesController>().Init(5));
        Assert.Equal("猎杀\n4 蜘蛛\n2 螃蟹\n2 飞行怪物", Hud.messagesPanel.messageText.text);
        Game.player.isInvincible = true;
        // After 1.1 s the first four enemies are out. Fifteen seconds later four more have joined
        // them, giving 8, since none are killed.
        Engine.Run(1.1f);
        Assert.Equal(4, Fighting().Length);
        Engine.Run(15f);
        Assert.Equal(8, Fighting().Length);
    }

    [Fact]
    public void OnlyTheFirstLevelAndThoseAfterALevelWithMoreThanOneStarOpen()
    {
        BattleButton[] buttons = OpenBattlesPage();
        Do(buttons[1].GetComponent<Button>().onClick.Invoke);
        Assert.Equal("通过上一关即可解锁该关卡.", Menu.popup.messageLabel.text);
        Assert.False(Game.isGameStarted);

        // One star on level 1 keeps level 2 locked; two stars open it.
        BattleButton.SetStars(1, 1);
        Do(buttons[1].GetComponent<Button>().onClick.Invoke);
        Assert.False(Game.isGameStarted);

        BattleButton.SetStars(1, 2);
        Do(buttons[1].GetComponent<Button>().onClick.Invoke);
        Assert.True(Game.isGameStarted);
        Assert.Equal(2, BattlesController.lastLevelNumber);
    }

    [Fact]
    public void TheTimersEndLosesTheBattle()
    {
        BattlesController battles = Object.FindObjectOfType<BattlesController>();
        battles.maxTimerDuration = 3;
        Do(() => battles.Init(1));
        Engine.Run(4.1f);
        Assert.Equal("对不起，你没时间了", Hud.messagesPanel.messageText.text);
        Assert.Contains("outOfTimeClip", AudioSource.played);
        Assert.DoesNotContain(Camera.main.GetComponents<AudioSource>(), source => source.loop);
        // A lost level stores no stars.
        Assert.Equal(0, BattleButton.GetStars(1));
        Engine.Run(3f);
        Assert.True(Menu.gameObject.activeInHierarchy);
    }

    [Fact]
    public void RestartInBattlesModeStartsTheLastLevelAgain()
    {
        Do(() => Object.FindObjectOfType<BattlesController>().Init(3));
        Do(() => Game.gameOverUITransform.GetComponent<GameOverUI>().OnRestartPressed("restart"));
        Engine.Run(1f);
        Assert.True(Game.isGameStarted);
        Assert.True(Controller.isBattlesMode);
        Assert.Equal(3, BattlesController.lastLevelNumber);
        Assert.Equal("02:30", Hud.timeText.text);
    }
}
