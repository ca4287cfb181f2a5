/*
 * Checks the character editor: its first opening with a turning model and locked options, buying
 * an option with points, the popup when points are short, and which choices are saved and applied
 * in play. The constructor opens the editor before every test. Choose switches a named toggle on,
 * and ModelSkin reads the texture shown on the turntable model.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterEditorTests : SceneTest
{
    CharacterEditor editor;

    public CharacterEditorTests()
    {
        Do(Find<Button>("editorButton").onClick.Invoke);
        editor = Object.FindObjectOfType<CharacterEditor>();
    }

    void Choose(string toggle) { Do(() => Find<Toggle>(toggle).isOn = true); }

    /// <summary>
    /// Reads the main texture of the first material on the first SkinnedMeshRenderer under the
    /// turntable.
    /// </summary>
    Texture ModelSkin() { return editor.characterAnimatorParentTransform.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].GetTexture("_MainTex"); }

    [Fact]
    public void TheEditorOpensTheFirstTimeWithItsTurningModelAndLockedOptionsMarked()
    {
        Assert.True(editor.gameObject.activeInHierarchy);
        Assert.False(Game.defaultUI.activeSelf);
        Transform turntable = editor.characterAnimatorParentTransform;
        float angle = turntable.eulerAngles.y;
        Engine.Run(1f);
        // The model turns twenty degrees in one second, compared in whole degrees. A starting
        // angle above 340 would wrap past 360 and fail this check.
        Assert.Equal(angle + 20f, turntable.eulerAngles.y, 0);
        Assert.Equal(6, editor.optionToggles.Count(t => t.gameObject.activeSelf));
        Assert.False(editor.optionToggles[0].lockMark.activeSelf);
        Assert.True(editor.optionToggles[1].lockMark.activeSelf);
        Assert.False(editor.mainCharacterFamilyToggles[0].interactable);

        Choose("CallToggle");
        Assert.Equal(3, editor.optionToggles.Count(t => t.gameObject.activeSelf));
        Assert.False(editor.mainCharacterToggle.interactable);
        Choose("TatooToggle");
        Choose("Option_3");
        Assert.Equal("解锁  宝物", editor.priceText.text);
        Assert.False(editor.purchaseButton.interactable);
    }

    [Fact]
    public void BuyingTakesThePriceOnceAndUnlocksOnlyThatItemForThatCharacter()
    {
        Controller.UpdateCurrency(12000);
        Choose("Option_2");
        Assert.Equal("解锁  5000", editor.priceText.text);
        Assert.Same(Resources.Load<Texture>("SkinTextures/SkinTexture_2"), ModelSkin());
        Do(editor.PurchaseButtonPressed);
        // 12000 points less the 5000 price leaves 7000.
        Assert.Equal(7000, Controller.GetCurrency());
        // The purchase covers only character 0's texture 2. Another character, another texture and
        // the tattoo with the same index all stay locked.
        Assert.True(Controller.IsTexturePurchased(0, 2));
        Assert.False(Controller.IsTexturePurchased(1, 2));
        Assert.False(Controller.IsTexturePurchased(0, 3));
        Assert.False(Controller.IsTatooPurchased(0, 2));
        Assert.False(editor.purchaseButton.gameObject.activeSelf);
        Assert.Contains("newItemPurchaseClip", AudioSource.played);

        // Moving away and back to the owned option keeps the purchase button hidden and charges
        // nothing more.
        Choose("Option_4");
        Choose("Option_2");
        Assert.False(editor.purchaseButton.gameObject.activeSelf);
        Assert.Equal(7000, Controller.GetCurrency());

        Choose("CallToggle");
        Choose("Option_1");
        Do(editor.PurchaseButtonPressed);
        // The call sound costs 1000, so 7000 falls to 6000.
        Assert.Equal(6000, Controller.GetCurrency());
        Assert.True(Controller.IsCallSoundPurchased(1));
    }

    [Fact]
    public void ShortOfPointsThePurchaseShowsTheLowPointsPopup()
    {
        // No points are added first, so this purchase has to fail.
        Choose("Option_2");
        Do(editor.PurchaseButtonPressed);
        Assert.Equal("没有足够的点数购买此物品", Menu.popup.messageLabel.text);
        Assert.True(Menu.popup.gameObject.activeInHierarchy);
        Assert.False(Controller.IsTexturePurchased(0, 2));
    }

    [Fact]
    public void ALockedPreviewIsNeverSavedAndOwnedChoicesDressThePlayerFromTheStartAndItsFamily()
    {
        // Ownership is set directly here: texture 4 for character 0, and texture 2 for character
        // 1, which also joins the family.
        Controller.PurchaseTexture(0, 4);
        Controller.PurchaseTexture(1, 2);
        Controller.AddFamilyMember(1);
        Choose("Option_3");
        Press("closeButton");
        // Closing after previewing the unowned Option_3 leaves the saved texture at 0.
        Assert.Equal(0, Controller.GetTextureIndex(0));

        Press("editorButton");
        Choose("Option_4");
        Press("doneButton");
        Press("playOfflineButton");
        Assert.Same(Resources.Load<Texture>("SkinTextures/SkinTexture_4"), Game.player.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].mainTexture);

        Do(Hud.OnMenuPressed);
        Press("editorButton");
        // Choosing mate edits the family member, whose texture 2 was bought for character 1 above.
        // The player's own texture 4 must stay as it was.
        Choose("mate");
        Choose("Option_2");
        Press("doneButton");
        Assert.Same(Resources.Load<Texture>("SkinTextures/SkinTexture_2"), Game.player.familyMembers[0].myRenderer[0].materials[0].mainTexture);
        Assert.Same(Resources.Load<Texture>("SkinTextures/SkinTexture_4"), Game.player.GetComponentInChildren<SkinnedMeshRenderer>().materials[0].mainTexture);
        Assert.True(Game.defaultUI.activeSelf);
        Assert.Empty(Debug.errors);
    }
}
