/*
 * Acts as a shop button for one magic type and also provides the static store for spell counts and
 * unlocks, which GameUI uses. Both values live in PlayerPrefs under a key prefix followed by the
 * enum value's name, and every write is saved immediately. A purchase spends currency, adds
 * purchaseCount charges and refreshes the craft screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSpellButton : MonoBehaviour
{
    public CraftItemsUI craftItemsUI;
    public MagicType magicType;
    public int purchaseCount = 1;
    public Text priceText;
    public Text countText;
    public Text unlockLevelText;
    public int unlockLevel;
    public int purchasePrice;
    /// <summary>
    /// A key is the prefix plus the magic type's name, for example "purchasedMagicSpell" +
    /// kFireball gives "purchasedMagicSpellkFireball".
    /// </summary>
    const string magicSpellKey = "purchasedMagicSpell";
    const string magicSpellUnlockKey = "magicSpellUnlock";

    bool IsUnlocked()
    {
        // A spell is unlocked when the player's level reaches unlockLevel, or when any nonzero
        // unlock flag is stored for its type.
        return Controller.GetLevel() >= unlockLevel || PlayerPrefs.GetInt(magicSpellUnlockKey + magicType, 0) != 0;
    }

    void OnEnable()
    {
        // A locked spell shows its level requirement and hides the count. An unlocked spell hides
        // the requirement and shows the count only when it is above zero.
        if (IsUnlocked())
        {
            unlockLevelText.transform.parent.gameObject.SetActive(false);
            UpdateCount();
        }
        else
        {
            unlockLevelText.text = "级别 " + unlockLevel;
            unlockLevelText.transform.parent.gameObject.SetActive(true);
            countText.transform.parent.gameObject.SetActive(false);
        }

        priceText.text = purchasePrice + "点";
    }

    void UpdateCount()
    {
        int count = GetMagicSpellCount(magicType);
        if (count > 0)
        {
            countText.text = count.ToString();
            countText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            countText.transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnPurchasePressed()
    {
        // A locked spell or too little currency only shows a popup with a click sound, and nothing
        // is spent.
        if (IsUnlocked())
        {
            if (Controller.GetCurrency() >= purchasePrice)
            {
                GameController.SharedController().soundManager.PlayMagicPurchaseSound();
                Controller.UpdateCurrency(-purchasePrice);
                PurchaseMagicSpell(magicType, purchaseCount);
                UpdateCount();
                craftItemsUI.UpdateUI();
            }
            else// 点数が足りません
            {
                GameController.SharedController().soundManager.PlayButtonClickSound();
                craftItemsUI.menuUI.popup.Init("没有足够的点数购买此物品", () => {
                    craftItemsUI.menuUI.popup.Hide();
                }, true);
            }
        }
        else
        {
            GameController.SharedController().soundManager.PlayButtonClickSound();
            craftItemsUI.menuUI.popup.Init("你必须达到" + unlockLevel + " 级才能购买此物品.", () => {
                craftItemsUI.menuUI.popup.Hide();
            }, true);
        }
    }

    public static void Unlock(MagicType magicType)
    {
        // IsUnlocked treats any nonzero stored value as unlocked.
        PlayerPrefs.SetInt(magicSpellUnlockKey + magicType, 1212);
        PlayerPrefs.Save();
    }

    public static void PurchaseMagicSpell(MagicType magicType, int count)
    {
        UpdateMagicSpellCount(magicType, count);
    }

    public static int GetMagicSpellCount(MagicType magicType)
    {
        return PlayerPrefs.GetInt(magicSpellKey + magicType, 0);
    }

    public static void UpdateMagicSpellCount(MagicType magicType, int count)
    {
        // The result is clamped at zero: a stored count of 0 plus -1 stays 0, and a count of 2
        // plus 3 becomes 5.
        int total = GetMagicSpellCount(magicType) + count;

        if (total < 0)
        {
            total = 0;
        }

        PlayerPrefs.SetInt(magicSpellKey + magicType, total);
        PlayerPrefs.Save();
    }
}
