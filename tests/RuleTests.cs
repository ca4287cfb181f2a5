/*
 * Unit-tests the slider warnings, score bookkeeping and currency-to-level rules on bare
 * components, without loading the game scenes. SliderWarningTests builds one slider of 100 in its
 * constructor and counts each event it raises. ScoringTests and ControllerTests read the stored
 * values back after a few updates.
 */
using UnityEngine;
using Xunit;

public class SliderWarningTests : EngineTest
{
    KTSlider slider;
    int below30, below20, empty;

    public SliderWarningTests()
    {
        GameObject go = new GameObject("Slider");
        // The progress bar is added before KTSlider, so the slider finds it when it is added.
        go.AddComponent<UIProgressBar>();
        slider = go.AddComponent<KTSlider>();
        slider.SliderLessThan30 += () => below30++;
        slider.SliderLessThan20 += () => below20++;
        slider.SliderEmpty += () => empty++;
        slider.Init(100);
    }

    [Fact]
    public void EachWarningFiresOnceUntilTheValueClimbsBackOrRefillsAndEmptyOnlyOnTheEmptyingCall()
    {
        // Starting at 100, dropping 75 leaves 25, which is below 30. Dropping 6 more leaves 19,
        // below 20, and the next 1 leaves 18, which raises neither warning again.
        slider.DecrementSliderValue(75);
        slider.DecrementSliderValue(6);
        slider.DecrementSliderValue(1);
        Assert.Equal(1, below30);
        Assert.Equal(1, below20);

        // Rising to 48 and dropping back to 18 fires the below-20 warning a second time but not
        // the below-30 one. Only the Refill two lines down makes below 30 fire again.
        slider.IncrementSliderValue(30);
        slider.DecrementSliderValue(30);
        Assert.Equal(1, below30);
        Assert.Equal(2, below20);

        slider.Refill();
        slider.DecrementSliderValue(75);
        Assert.Equal(2, below30);

        // The first call that empties the slider returns true. Later calls return false, including
        // the emptying call after a Refill, and SliderEmpty fires once in total.
        Assert.True(slider.DecrementSliderValue(150));
        Assert.False(slider.DecrementSliderValue(1));
        slider.Refill();
        Assert.False(slider.DecrementSliderValue(150));
        Assert.Equal(1, empty);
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
        // The three scores 100, 300 and 101 sum to 501, and 501 / 3 is 167.
        Assert.Equal(167, KTPlayerPrefs.GetInt("KTAverageScore"));
    }
}

public class ControllerTests : EngineTest
{
    [Fact]
    public void GainsRaiseTheTotalButSpendingDoesNotLowerIt()
    {
        Controller.UpdateCurrency(6000);
        // Spending 5000 lowers the currency to 1000, but the lifetime total stays at 6000, which
        // is level 2.
        Controller.UpdateCurrency(-5000);
        Assert.Equal(1000, Controller.GetCurrency());
        Assert.Equal(6000, Controller.GetTotalCurrency());
        Assert.Equal(2, Controller.GetLevel());
    }

    [Fact]
    public void TheTotalAlwaysLiesInANonEmptyLevelBand()
    {
        // Totals reach 0, 4999, 5000, 14999, 15000 and 115000. These step just below and onto the
        // band edges at 5000 and 15000, and the last one goes far beyond them.
        foreach (int gain in new[] { 0, 4999, 1, 9999, 1, 100000 })
        {
            Controller.UpdateCurrency(gain);
            int total = Controller.GetTotalCurrency();
            Assert.True(Controller.GetCurrentLevelValue() <= total, "band starts above " + total);
            Assert.True(total < Controller.GetNextLevelValue(), "band ends at or below " + total);
        }
    }
}
