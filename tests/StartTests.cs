/*
 * Checks the state right after the splash: the game scene is loaded, the menu is up, play is
 * paused with time stopped, and ranking is shown as not yet available.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void SplashEndsInTheGameSceneWithTheMenuUpAndTheGamePaused()
    {
        Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);
        Assert.True(Game);
        Assert.True(Menu.gameObject.activeInHierarchy);
        Assert.False(Hud.gameObject.activeInHierarchy);
        Assert.Equal(Constants.GameState.kGameStatePaused, Game.GameState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Coming\nSoon", Menu.mainPageUI.GetComponentInChildren<RankingButton>().mainText.text);
        Assert.False(Find<UnityEngine.UI.Button>("rankingButton").interactable);
    }
}
