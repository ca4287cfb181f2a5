/*
 * Runs a character customization screen that previews and buys skin textures, tatoos and call
 * sounds for five character slots on a spinning preview model. Init loads the option assets once,
 * then reloads each slot's saved choices from Controller every time the screen is enabled. The
 * type toggles rebuild the shared option toggles for one category, and each option click updates
 * the per-slot index arrays and the preview. PurchaseButtonPressed spends currency on the current
 * selection, OnDisable saves only purchased choices back to Controller, and DonePressed copies
 * purchased choices onto the live player, family members and cub.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class CharacterEditor : MonoBehaviour {

    public ToggleGroup characterToggleGroup, typeToggleGroup;
    public Toggle mainCharacterToggle;
    public Toggle[] mainCharacterFamilyToggles;
    /// <summary>
    /// Option toggles shared by all three categories; each Setup method reassigns their sprite,
    /// index and click callback.
    /// </summary>
    public KTToggle[] optionToggles;
    Sprite[] textureButtonsSprites;
    public Sprite[] callButtonSprites;
    Sprite[] tatooButtonsSprites;
    AudioClip[] callSounds;
    public Button purchaseButton;
    public Text priceText;
    public Text currencyText;
    [HideInInspector]
    public Material[] mats;
    [HideInInspector]
    public Texture[] tatooTextures;
    /// <summary>
    /// Material slot on each preview renderer whose main texture receives the tatoo.
    /// </summary>
    public int tatooMatIndex = 1;
    public bool canEditBaby;
    public GameObject[] babyItems;

    int characterIndex;
    /// <summary>
    /// Per-slot selections: 0 main, 1 mate, 2 family, 3 family_2, 4 offspring, matching
    /// OnSelectCharacterToggle.
    /// </summary>
    int[] charactersTextureIndexes;
    /// <summary>
    /// A single value for all slots, unlike textures and tatoos.
    /// </summary>
    int callSoundIndex;
    int[] charactersTatooIndexes;
    /// <summary>
    /// Tatoo indexes 1 up to this value inclusive are unlocked by crafting rather than currency;
    /// with 4 that is indexes 1 to 4, since index 0 is free in SelectedTatoo.
    /// </summary>
    public int maxTreastureTatoos = 4;

    Animator characterAnimator;
    SkinnedMeshRenderer[] characterRenderers;


    EditorType editorType;
    AudioSource callSoundSource;
    string texturePropertyName;

    public Transform characterAnimatorParentTransform;
    public Light characterLight;

    const int texturePurchasePrice = 5000;
    const int tatooPurchasePrice = 5000;
    const int callSoundPurchasePrice = 1000;

    Vector3 characterInitialAngles = Vector3.zero;
    /// <summary>
    /// Set after the first Init so the assets load and the preview model is instantiated only once
    /// for this component.
    /// </summary>
    bool isInitiallyPopulated;

    Animator characterEditorPrefab;

    /// <summary>
    /// Init's first pass instantiates characterEditorPrefab and writes textures under
    /// texturePropertyName, so both are stored before it runs.
    /// </summary>
    public void SetCharacter(Animator characterPrefab,string texturePropertyName , float lightIntensity)
    {
        this.texturePropertyName = texturePropertyName;
        this.characterEditorPrefab = characterPrefab;
        this.characterLight.intensity = lightIntensity;
        Init();
    }



    void Init()
    {

        if (!isInitiallyPopulated)
        {
            // The copy is parented first, then given the prefab's local rotation and scale so it
            // keeps the prefab's pose inside the parent.
            characterAnimator = Instantiate(characterEditorPrefab, characterAnimatorParentTransform);
            characterAnimator.transform.localEulerAngles = characterEditorPrefab.transform.localEulerAngles;
            characterAnimator.transform.localScale = characterEditorPrefab.transform.localScale;
            characterRenderers = characterAnimator.GetComponent<ChildRenderersSelection>().childRenderers;

            // Sorting parses the number after the prefix, so "SkinTextureButton_10" comes after
            // "SkinTextureButton_2"; a name whose remainder is not an integer makes int.Parse
            // throw. Array positions then serve directly as option indexes.
            textureButtonsSprites = Resources.LoadAll<Sprite>("SkinTextureButtons").OrderBy(t => int.Parse(t.name.Replace("SkinTextureButton_", string.Empty))).ToArray();
            Texture[] textures = Resources.LoadAll<Texture>("SkinTextures").OrderBy(t => int.Parse(t.name.Replace("SkinTexture_",string.Empty))).ToArray();
            mats = new Material[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                // Each material copies the first renderer's material, so every other property
                // carries over and only the texture under texturePropertyName differs.
                mats[i] = new Material(characterRenderers[0].material);
                mats[i].SetTexture(texturePropertyName,textures[i]);
            }


            tatooButtonsSprites = Resources.LoadAll<Sprite>("TatooTextureButtons").OrderBy(t => int.Parse(t.name.Replace("TatooButton_", string.Empty))).ToArray();
            tatooTextures = Resources.LoadAll<Texture>("TatooTextures").OrderBy(t => int.Parse(t.name.Replace("Tatoo_", string.Empty))).ToArray();

            callSounds = Resources.LoadAll<AudioClip>("Sounds/Call").OrderBy(t => int.Parse(t.name.Replace("Player-Call-Sound_", string.Empty))).ToArray();
            isInitiallyPopulated = true;

            // Captured from the parent before Update starts spinning it.
            characterInitialAngles = characterAnimator.transform.parent.eulerAngles;
        }

        // Resets the preview's own rotation on every Init and restarts the idle animation, since
        // OnDisable turns the animator off.
        characterAnimator.transform.eulerAngles = characterInitialAngles;
        characterAnimator.enabled = true;
        characterAnimator.SetTrigger("Idle");

        // One entry for each of the five characters: main, mate, family, family_2 and offspring.
        charactersTextureIndexes = new int[5];
        charactersTatooIndexes = new int[5];
        for (int i = 0; i < charactersTextureIndexes.Length; i++)
        {
            charactersTextureIndexes[i] = Controller.GetTextureIndex(i);
        }
        callSoundIndex = Controller.GetCallSoundIndex();
        for (int i = 0; i < charactersTatooIndexes.Length; i++)
        {
            charactersTatooIndexes[i] = Controller.GetTatooIndex(i);
        }

        for (int i = 0; i < mainCharacterFamilyToggles.Length; i++)
        {
            // Family toggle i stands for slot i + 1, because slot 0 is the main character; it is
            // usable only if that member is both unlocked and a friend.
            mainCharacterFamilyToggles[i].interactable = Controller.IsFamilyMemberUnlocked(i + 1) && Controller.IsFamilyFriend(i + 1);
        }

        UpdateCurrencyText();
        for (int i = 0; i < charactersTextureIndexes.Length; i++)
        {
            // Each call replaces the previous material on every renderer, so after the loop the
            // preview shows slot 4's texture until the SelectedTexture call below applies the
            // current slot's.
            SetMaterial(mats[charactersTextureIndexes[i]]);
        }
        // Rebuilds the option list for whichever active type toggle is on, so the screen reopens
        // in the last category.
        foreach (Transform item in typeToggleGroup.transform)
        {
            if (item.gameObject.activeSelf)
            {
                Toggle typeToggle = item.GetComponent<Toggle>();
                if (typeToggle.isOn)
                {
                    OnSelectTypeToggle(typeToggle);
                }
            }

        }
        // Created once and reused, so repeated enables do not add more AudioSources; the volume is
        // the SFX setting at creation time.
        if (callSoundSource == null)
        {
            callSoundSource = GetAudioSource(Controller.GetSFXValue());
        }
        int activeTexture = GetActiveTextureIndex();
        // Applies the current slot's saved texture and tatoo and shows or hides the purchase
        // button to match.
        SelectedTexture(activeTexture, Controller.IsTexturePurchased(characterIndex, activeTexture));
        int activeTatoo = GetActiveTatooIndex();
        SelectedTatoo(activeTatoo, Controller.IsTatooPurchased(characterIndex, activeTatoo));

        for (int i = 0; i < this.babyItems.Length; i++)
        {
            this.babyItems[i].SetActive(this.canEditBaby);
        }
    }

    private void OnEnable()
    {
        Init();
    }

    private void OnDisable()
    {
        // Disabling the animator also stops the spin in Update, which checks animator.enabled.
        characterAnimator.enabled = false;
        for (int i = 0; i < charactersTextureIndexes.Length; i++)
        {
            // Only purchased selections are saved; an unpaid preview is dropped, and the next Init
            // reloads the last saved index.
            if (Controller.IsTexturePurchased(i, charactersTextureIndexes[i]))
            {
                Controller.SetTextureIndex(i, charactersTextureIndexes[i]);
            }
        }

        if (Controller.IsCallSoundPurchased(callSoundIndex))
        {
            Controller.SetCallSoundIndex(callSoundIndex);
        }

        for (int i = 0; i < charactersTatooIndexes.Length; i++)
        {
            if (Controller.IsTatooPurchased(i, charactersTatooIndexes[i]))
            {
                Controller.SetTatooIndex(i, charactersTatooIndexes[i]);
            }
        }
    }

    void Update()
    {
        if (characterAnimator.enabled)
        {
            // unscaledDeltaTime keeps the spin at 20 degrees per second even when Time.timeScale
            // is 0, so a full turn takes 18 seconds.
            characterAnimator.transform.parent.Rotate(0f, Time.unscaledDeltaTime * 20f, 0f);
        }
    }

    void SetupTextureItems()
    {
        // Detaching all three handlers first leaves each option toggle with only SelectedTexture
        // attached, even after repeated calls; removing a handler that is not attached does
        // nothing.
        RemoveCallSoundItems();
        RemoveTatooItems();
        EnableCharacterToggles(true);
        RemoveTextureItems();
        editorType = EditorType.kTexture;
        int activeIndex = GetActiveTextureIndex();
        for (int i = 0; i < optionToggles.Length; i++)
        {

            // Toggles past the sprite count are hidden; with 6 sprites and 8 toggles, toggles 6
            // and 7 are hidden.
            if (i < textureButtonsSprites.Length)
            {
                bool isOn = false;
                if (i == activeIndex)
                {
                    isOn = true;
                }
                bool isUnlocked = Controller.IsTexturePurchased(characterIndex, i);
                optionToggles[i].Init(textureButtonsSprites[i], i, isOn, isUnlocked);
                optionToggles[i].onClickCallback += SelectedTexture;
            }
            else optionToggles[i].gameObject.SetActive(false);
        }
    }
    void RemoveTextureItems()
    {
        for (int i = 0; i < optionToggles.Length; i++)
        {

            optionToggles[i].onClickCallback -= SelectedTexture;

        }
    }

    void SetupTatooItems()
    {
        RemoveTextureItems();
        RemoveCallSoundItems();
        EnableCharacterToggles(true);
        RemoveTatooItems();
        editorType = EditorType.kTatoo;
        int activeIndex = GetActiveTatooIndex();
        for (int i = 0; i < optionToggles.Length; i++)
        {

            if (i < tatooButtonsSprites.Length)
            {
                bool isOn = false;
                if (i == activeIndex)
                {
                    isOn = true;
                }
                bool isUnlocked = false;
                // A crafted treasure tatoo is passed to Controller.PurchaseTatoo for the current
                // slot without spending currency, so the IsTatooPurchased checks in OnDisable and
                // DonePressed see it.
                if (i <= maxTreastureTatoos)
                {
                    isUnlocked = Controller.IsTatooCrafted(i);
                    if (isUnlocked)
                    {
                        Controller.PurchaseTatoo(characterIndex, i);
                    }
                }
                else isUnlocked = Controller.IsTatooPurchased(characterIndex, i);
                optionToggles[i].Init(tatooButtonsSprites[i], i, isOn, isUnlocked);
                optionToggles[i].onClickCallback += SelectedTatoo;
            }
            else optionToggles[i].gameObject.SetActive(false);
        }
    }
    void RemoveTatooItems()
    {
        for (int i = 0; i < optionToggles.Length; i++)
        {

            optionToggles[i].onClickCallback -= SelectedTatoo;

        }
    }
    void PlayButtonClickSound()
    {
        if (GameController.SharedController())
            GameController.SharedController().soundManager.PlayButtonClickSound();
    }

    void PlayPurchaseSound()
    {
        if (GameController.SharedController())
            GameController.SharedController().soundManager.PlayNewItemPurchaseSound();
    }

    void SetupCallSoundItems()
    {
        RemoveTatooItems();
        RemoveTextureItems();
        // The call sound is one value for all slots, so the character toggles are locked while
        // this category is open.
        EnableCharacterToggles(false);
        RemoveCallSoundItems();
        editorType = EditorType.kCallSound;
        for (int i = 0; i < optionToggles.Length; i++)
        {

            if (i < callSounds.Length)
            {
                bool isOn = false;
                if (i == callSoundIndex)
                {
                    isOn = true;
                }
                bool isUnlocked = Controller.IsCallSoundPurchased(i);
                // callButtonSprites is indexed by the loaded clip count, so it needs at least as
                // many entries as there are call clips.
                optionToggles[i].Init(callButtonSprites[i], i, isOn, isUnlocked);
                optionToggles[i].onClickCallback += SelectedCallSound;
            }
            else optionToggles[i].gameObject.SetActive(false);
        }
    }

    void RemoveCallSoundItems()
    {
        for (int i = 0; i < optionToggles.Length; i++)
        {

            optionToggles[i].onClickCallback -= SelectedCallSound;

        }
    }

    private void SetMaterial(Material mat)
    {
        for (int i = 0; i < characterRenderers.Length; i++)
        {
            characterRenderers[i].material = mat;
        }
    }

    private void SetTatoo(Texture texture)
    {
        for (int i = 0; i < characterRenderers.Length; i++)
        {
            // The slot tatooMatIndex must exist in every renderer's material array.
            characterRenderers[i].materials[tatooMatIndex].mainTexture = texture;
        }
    }

    int GetActiveTextureIndex()
    {
        return charactersTextureIndexes[characterIndex];
    }

    int GetActiveTatooIndex()
    {
        return charactersTatooIndexes[characterIndex];
    }


    void UpdateCurrencyText()
    {
        // "n0" gives a whole number with group separators for the current culture, for example
        // 12500 as "12,500" under English formatting.
        currencyText.text = string.Concat("POINTS: ", Controller.GetCurrency().ToString("n0"));
    }

    /// <summary>
    /// The purchase button appears with the texture price for a locked choice, but the selection is
    /// stored and previewed either way, so a locked skin can be tried before buying.
    /// </summary>
    void SelectedTexture(int index, bool isUnlocked)
    {
        if (isUnlocked)
        {
            purchaseButton.gameObject.SetActive(false);
        }
        else
        {
            purchaseButton.gameObject.SetActive(true);
            purchaseButton.interactable = true;
            priceText.text = "解锁  " + texturePurchasePrice;
        }
        charactersTextureIndexes[characterIndex] = index;
        SetMaterial(mats[charactersTextureIndexes[characterIndex]]);
    }

    void SelectedCallSound(int index, bool isUnlocked)
    {
        if (isUnlocked)
        {
            purchaseButton.gameObject.SetActive(false);
        }
        else
        {
            purchaseButton.gameObject.SetActive(true);
            purchaseButton.interactable = true;

            priceText.text = "解锁  " + callSoundPurchasePrice;
        }
        callSoundIndex = index;
        // PlayOneShot on the editor's own source lets rapid clicks overlap their previews.
        callSoundSource.PlayOneShot(callSounds[index]);
    }

    void SelectedTatoo(int index, bool isUnlocked)
    {
        // Index 0 never shows the button. A locked treasure tatoo shows a disabled button with a
        // treasure label instead of a price, while higher indexes are buyable; with a maximum of
        // 4, index 3 is disabled and index 6 costs 5000.
        if (isUnlocked || index == 0)
            purchaseButton.gameObject.SetActive(false);
        else
        {
            purchaseButton.gameObject.SetActive(true);
            if (index <= maxTreastureTatoos)
            {
                priceText.text = "解锁  宝物";
                purchaseButton.interactable = false;
            }
            else
            {
                priceText.text = "解锁  " + tatooPurchasePrice;
                purchaseButton.interactable = true;
            }
        }
        charactersTatooIndexes[characterIndex] = index;
        SetTatoo(tatooTextures[charactersTatooIndexes[characterIndex]]);
    }

    void EnableCharacterToggles(bool enable)
    {
        for (int i = 0; i < mainCharacterFamilyToggles.Length; i++)
        {
            // Only members passing the same check as in Init are touched, so locked family toggles
            // stay disabled even when enable is true.
            if (Controller.IsFamilyMemberUnlocked(i + 1) && Controller.IsFamilyFriend(i + 1))
            {
                mainCharacterFamilyToggles[i].interactable = enable;
            }
        }
        mainCharacterToggle.interactable = enable;
    }

    void OnSelectTypeToggle(Toggle toggle)
    {
        // The category is chosen from the toggle's GameObject name; a name matching none leaves
        // the current list as it is.
        if (toggle.name.Contains("Texture"))
        {
            SetupTextureItems();
        }
        else if (toggle.name.Contains("Tatoo"))
        {
            SetupTatooItems();
        }
        else if (toggle.name.Contains("Call"))
        {
            SetupCallSoundItems();
        }
    }

    void OnSelectCharacterToggle(Toggle toggle)
    {
        if (toggle.name.Contains("main"))
        {
            characterIndex = 0;
        }
        else if (toggle.name.Contains("mate"))
        {
            characterIndex = 1;
        }
        else if (toggle.name.Contains("family"))
        {
            // family_2 is tested inside the family branch because that name also contains
            // "family"; a name matching nothing keeps the previous slot.
            if (toggle.name.Contains("family_2"))
            {
                characterIndex = 3;
            }
            else
                characterIndex = 2;
        }
        else
        if (toggle.name.Contains("offspring"))
        {
            characterIndex = 4;
        }

        PlayButtonClickSound();
        SetMaterial(mats[charactersTextureIndexes[characterIndex]]);
        SetTatoo(tatooTextures[charactersTatooIndexes[characterIndex]]);
        // Any category other than tatoo, call sound included, rebuilds the texture list for the
        // new slot.
        if (editorType == EditorType.kTatoo)
        {
            SetupTatooItems();
        }
        else SetupTextureItems();
    }

    AudioSource GetAudioSource(float volume, bool loop = false)
    {
        // Each call adds another AudioSource to this GameObject; Init calls it only while
        // callSoundSource is null.
        AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = loop;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.volume = volume;
        return audioSource;
    }

    public void OnCharacterTogglePressed()
    {
        Toggle activeToggle = characterToggleGroup.GetActive();
        OnSelectCharacterToggle(activeToggle);
    }

    public void OnTypeTogglePressed()
    {
        Toggle activeToggle = typeToggleGroup.GetActive();
        OnSelectTypeToggle(activeToggle);
        PlayButtonClickSound();
    }

    public void DonePressed()
    {
        // Without a live player nothing is applied and no click sound plays.
        if (GameController.SharedController().player == null)
            return;

        if (Controller.IsTexturePurchased(0, charactersTextureIndexes[0]))
        {
            GameController.SharedController().player.UpdateMaterial(0);
        }

        if (Controller.IsTatooPurchased(0, charactersTatooIndexes[0]))
        {
            GameController.SharedController().player.UpdateTatoo(0);
        }

        PlayButtonClickSound();
        var familyMembers = GameController.SharedController().player.familyMembers;
        // Family member i corresponds to slot i + 1, since slot 0 is the player itself.
        for (int i = 0; i < familyMembers.Count; i++)
        {
            if (Controller.IsTexturePurchased(i + 1, charactersTextureIndexes[i + 1]))
            {
                familyMembers[i].UpdateTexture();
            }
            if (Controller.IsTatooPurchased(i + 1, charactersTatooIndexes[i + 1]))
            {
                familyMembers[i].UpdateTatoo();
            }
        }
        // The cub's texture and tatoo are refreshed whenever baby editing is on and a cub exists,
        // without the purchase checks used above.
        if (canEditBaby && GameController.SharedController().player.cub)
        {
            GameController.SharedController().player.cub.UpdateTexture();
            GameController.SharedController().player.cub.UpdateTatoo();
        }

    }

    public void PurchaseButtonPressed()
    {
        // The texture price stays as the default if editorType matches no case.
        int price = texturePurchasePrice;
        switch (editorType)
        {
            case EditorType.kTexture:
                price = texturePurchasePrice;
                break;
            case EditorType.kTatoo:
                price = tatooPurchasePrice;
                break;
            case EditorType.kCallSound:
                price = callSoundPurchasePrice;
                break;
        }
        // With 6000 points, buying a tatoo at 5000 leaves 1000; with 4000 the low-currency popup
        // appears instead and nothing is recorded.
        if (Controller.GetCurrency() >= price)
        {

            Controller.UpdateCurrency(-price);
            UpdateCurrencyText();
            purchaseButton.gameObject.SetActive(false);
            if (editorType == EditorType.kTexture)
            {
                // The item bought is the one currently selected for the current slot, that is, the
                // one being previewed.
                Controller.PurchaseTexture(characterIndex, GetActiveTextureIndex());
            }
            else if (editorType == EditorType.kCallSound)
            {
                Controller.PurchaseCallSound(callSoundIndex);
            }
            else if (editorType == EditorType.kTatoo)
            {
                Controller.PurchaseTatoo(characterIndex, GetActiveTatooIndex());
            }
            // Rebuilding the active category redraws the toggles with their new unlocked state; it
            // also plays the click sound just before the purchase sound.
            OnTypeTogglePressed();
            PlayPurchaseSound();
        }
        else
        {
            GameController.SharedController().uiController.ShowLowCurrencyPopup();
            PlayButtonClickSound();
        }

    }

    public void OpenMe()
    {
        gameObject.SetActive(true);
    }
}
