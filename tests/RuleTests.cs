using UnityEngine;
using Xunit;

public class SliderWarningTests : EngineTest
{
    KTSlider slider;
    int below30, below20, empty;

    public SliderWarningTests()
    {
        GameObject go = new GameObject("Slider");
        go.AddComponent<UIProgressBar>();
        slider = go.AddComponent<KTSlider>();
        slider.SliderLessThan30 += () => below30++;
        slider.SliderLessThan20 += () => below20++;
        slider.SliderEmpty += () => empty++;
        slider.Init(100);
    }

    [Fact]
    public void EachWarningFiresOnceUntilARefill()
    {
        slider.DecrementSliderValue(75);
        slider.DecrementSliderValue(1);
        slider.DecrementSliderValue(6);
        slider.DecrementSliderValue(1);
        Assert.Equal(1, below30);
        Assert.Equal(1, below20);

        slider.Refill();
        slider.DecrementSliderValue(75);
        Assert.Equal(2, below30);
    }

    [Fact]
    public void ClimbingBackClearsTheTwentyWarningFirstAndTheThirtyOneLater()
    {
        slider.DecrementSliderValue(75);
        slider.DecrementSliderValue(10);
        slider.IncrementSliderValue(30);
        slider.DecrementSliderValue(30);
        Assert.Equal(1, below30);
        Assert.Equal(2, below20);

        slider.IncrementSliderValue(30);
        slider.IncrementSliderValue(1);
        slider.DecrementSliderValue(20);
        Assert.Equal(2, below30);
    }

    [Fact]
    public void EmptyFiresOnceAndOnlyTheEmptyingCallSaysSo()
    {
        Assert.True(slider.DecrementSliderValue(150));
        Assert.False(slider.DecrementSliderValue(1));
        slider.Refill();
        Assert.False(slider.DecrementSliderValue(150));
        Assert.Equal(1, empty);
        Assert.Equal(0f, slider.CurrentValue);
    }
}

public class PrefsTests : EngineTest
{
    [Fact]
    public void IntsLongsAndStringsComeBackAndAMissingKeyReadsZero()
    {
        KTPlayerPrefs.SetInt("points", -42);
        KTPlayerPrefs.SetLong("total", 5000000000L);
        KTPlayerPrefs.SetString("name", "Grey$Wolf");
        Assert.Equal(-42, KTPlayerPrefs.GetInt("points"));
        Assert.Equal(5000000000L, KTPlayerPrefs.GetLong("total"));
        Assert.Equal("Grey$Wolf", KTPlayerPrefs.GetString("name"));
        Assert.Equal(0, KTPlayerPrefs.GetInt("missing"));
        Assert.Equal(0L, KTPlayerPrefs.GetLong("missing"));
    }
}

public class ChatFilterTests : EngineTest
{
    [Theory]
    [InlineData("Hells bells", "**** bells")]
    [InlineData("a seashell and a shell", "a seashell and a shell")]
    [InlineData("DAMN it", "**** it")]
    public void SwearWordsAreCensoredOnlyAtWordBoundaries(string typed, string sent)
    {
        Assert.Equal(sent, ChatController.SharedController().FilterMessage(typed));
    }
}

public class ScoringTests : EngineTest
{
    [Fact]
    public void SubmittedScoresKeepTheLastTheBestAndTheRunningAverage()
    {
        ScoringController scoring = new GameObject("Scores").AddComponent<ScoringController>();
        scoring.SubmitScore(100);
        scoring.SubmitScore(300);
        scoring.SubmitScore(101);
        Assert.Equal(101, KTPlayerPrefs.GetInt("KTLastScore"));
        Assert.Equal(300, KTPlayerPrefs.GetInt("KTBestScore"));
        Assert.Equal(167, KTPlayerPrefs.GetInt("KTAverageScore"));
    }
}

public class MagicSpellCountTests : EngineTest
{
    [Fact]
    public void SpendingNeverTakesACountBelowZero()
    {
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kFireball, -1);
        Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(MagicType.kFireball));
        MagicSpellButton.PurchaseMagicSpell(MagicType.kFireball, 2);
        MagicSpellButton.UpdateMagicSpellCount(MagicType.kFireball, -3);
        Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(MagicType.kFireball));
    }
}

public class ControllerTests : EngineTest
{
    [Fact]
    public void GainsRaiseTheTotalButSpendingDoesNotLowerIt()
    {
        Controller.UpdateCurrency(6000);
        Controller.UpdateCurrency(-5000);
        Assert.Equal(1000, Controller.GetCurrency());
        Assert.Equal(6000, Controller.GetTotalCurrency());
        Assert.Equal(2, Controller.GetLevel());
    }

    [Fact]
    public void TheTotalAlwaysLiesInANonEmptyLevelBand()
    {
        foreach (int gain in new[] { 0, 4999, 1, 9999, 1, 100000 })
        {
            Controller.UpdateCurrency(gain);
            int total = Controller.GetTotalCurrency();
            Assert.True(Controller.GetCurrentLevelValue() <= total, "band starts above " + total);
            Assert.True(total < Controller.GetNextLevelValue(), "band ends at or below " + total);
        }
    }

    [Fact]
    public void APurchaseOwnsOnlyThatItemForThatCharacterAndTheFirstIsOwnedFromTheStart()
    {
        Controller.PurchaseTexture(1, 3);
        Assert.True(Controller.IsTexturePurchased(1, 3));
        Assert.False(Controller.IsTexturePurchased(0, 3));
        Assert.False(Controller.IsTexturePurchased(1, 2));
        Assert.False(Controller.IsTatooPurchased(1, 3));
        Assert.True(Controller.IsTexturePurchased(4, 0));
        Assert.True(Controller.IsTatooPurchased(2, 0));
        Assert.True(Controller.IsCallSoundPurchased(0));
        Assert.False(Controller.IsCallSoundPurchased(3));
    }
}
