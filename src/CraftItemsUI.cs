/*
 * Shows the player's currency with thousands separators, refreshed on each enable and whenever
 * UpdateUI is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftItemsUI : MonoBehaviour {
    public MenuUI menuUI;
    public Text totalAdventurePointsText;

    void OnEnable() {
        UpdateUI();
    }
    public void UpdateUI() {

        totalAdventurePointsText.text = Controller.GetCurrency().ToString("n0");
    }
}
