/*
 * Checks the menu's shop pages: spell purchases with points, level locks, in-app purchases through
 * a test store, and rewarded videos. Spell opens the craft-items page and returns the button for
 * one magic type, and PointsPage opens the get-points page. Prices and rewards show up as changes
 * in Controller currency.
 */
using Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    MagicSpellButton Spell(MagicType type)
    {
        Do(() => Find<Toggle>("craftItemsUIToggle").isOn = true);
        // Spell buttons are found by the name Magic_ followed by the type's name, so they must be
        // named that way in the scene.
        return Find<MagicSpellButton>("Magic_" + type);
    }

    GetPointsUI PointsPage()
    {
        Do(() => Find<Toggle>("getPointsUIToggle").isOn = true);
        return Object.FindObjectOfType<GetPointsUI>();
    }

    [Fact]
    public void AnUnlockedSpellIsBoughtWithPointsAndTooFewPointsOnlyExplain()
    {
        Controller.UpdateCurrency(1500);
        MagicSpellButton invincibility = Spell(MagicType.kInvincibility);
        Do(invincibility.OnPurchasePressed);
        // Going from 1500 to 500 shows that invincibility costs 1000. The next purchase therefore
        // fails for lack of points and leaves the 500 alone.
        Assert.Equal(500, Controller.GetCurrency());
        Assert.Equal(invincibility.purchaseCount, MagicSpellButton.GetMagicSpellCount(MagicType.kInvincibility));
        Assert.Equal(invincibility.purchaseCount.ToString(), invincibility.countText.text);
        Assert.Equal("500", Find<Text>("totalAdventurePointsText").text);
        Assert.Contains("magicPurchaseClip", AudioSource.played);

        Do(invincibility.OnPurchasePressed);
        Assert.Equal(500, Controller.GetCurrency());
        Assert.Equal("没有足够的点数购买此物品", Menu.popup.messageLabel.text);
    }

    [Fact]
    public void ALockedSpellNeverCostsPoints()
    {
        // A total of 4000 is below the 5000 that reaches level 2, so the higher-level spell stays
        // locked.
        Controller.UpdateCurrency(4000);
        MagicSpellButton super = Spell(MagicType.kSuper);
        Assert.Equal("级别 " + super.unlockLevel, super.unlockLevelText.text);
        Do(super.OnPurchasePressed);
        Assert.Equal(4000, Controller.GetCurrency());
        Assert.Equal(0, MagicSpellButton.GetMagicSpellCount(MagicType.kSuper));
        Assert.Equal("你必须达到" + super.unlockLevel + " 级才能购买此物品.", Menu.popup.messageLabel.text);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothingAndHidesThePopupOnTheNextFrame()
    {
        GetPointsUI page = PointsPage();
        // The price still reads as placeholder dots, and an unpaid purchase must not replace them.
        Assert.Equal("...", page.buttons[0].priceText.text);
        Do(page.OnPurchaseInApp1);
        Assert.Equal("Please Wait...", Menu.popup.messageLabel.text);
        Assert.True(Menu.popup.IsPopupActive());
        // The wait popup is up in the purchase frame and gone one step later, and no points are
        // granted.
        Engine.Step();
        Assert.False(Menu.popup.IsPopupActive());
        Assert.Equal(0, Controller.GetCurrency());
        Assert.Equal("...", page.buttons[0].priceText.text);
    }

    [Fact]
    public void APaidPackGrantsItsPointsOnceAndTheValuePackRemovesAdsAndUnlocksEverySpell()
    {
        // From here the test store pays every purchase, so the first pack adds 80000 after half a
        // second.
        Store.PayPurchasesInTest();
        GetPointsUI page = PointsPage();
        Do(page.OnPurchaseInApp1);
        Engine.Run(0.5f);
        Assert.Equal(80000, Controller.GetCurrency());

        Do(page.OnPurchaseInAppSpecial);
        Engine.Step();
        Assert.True(Controller.isProVersion);
        Assert.True(Controller.AreAdsRemoved());
        // The value pack hides the parent of the lock label on the highest spell, so every spell
        // is unlocked.
        Assert.False(Spell(MagicType.kSuper).unlockLevelText.transform.parent.gameObject.activeSelf);
        Do(Menu.PlayOfflineGame);
        // Three menu presses would normally show an interstitial on the third. With ads removed
        // the count stays 0.
        for (int i = 0; i < 3; i++)
            Do(Hud.OnMenuPressed);
        Assert.Equal(0, AdNetwork.interstitialsShown);
    }

    [Fact]
    public void AWatchedVideoPaysItsValueAndSetsTheNextAndNoVideoSaysSo()
    {
        GetPointsUI page = PointsPage();
        Press("freeVideoButton");
        Press("yesButton");
        // The first video pays 1000, and the page then offers 2000 for the next video.
        Assert.Equal(1000, Controller.GetCurrency());
        Assert.Equal("Video Complete.\nYou earned 1000.", Menu.popup.messageLabel.text);
        Assert.Equal("Get 2000 Free Points", page.freeVideoBonusPointsText.text);
        Press("button");
        Assert.False(Menu.popup.IsPopupActive());

        // With no rewarded video available, confirming shows the no-video message and grants
        // nothing.
        AdNetwork.hasRewardedVideo = false;
        Do(page.OnShowRewardedVideoPressed);
        Do(Menu.twoButtonPopup.YesButtonClicked);
        Assert.Equal("No Video Available\nTry Again Later.", Menu.popup.messageLabel.text);
        Assert.Equal(1000, Controller.GetCurrency());
    }
}
