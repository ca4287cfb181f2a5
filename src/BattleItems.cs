/*
 * Builds the battle level grid and decides which levels may start. On the first enable it creates
 * twelve buttons numbered 1 to 12, and later enables only refresh their stars. A click starts
 * BattlesController for that level when the level is at most one past the highest cleared level;
 * otherwise a popup is shown.
 */
using UnityEngine;

public class BattleItems : MonoBehaviour
{
    public BattleButton battleButtonPrefab;
    public Transform buttonsParentTransform;

    private void OnEnable()
    {
        // An empty parent means this is the first enable. Afterwards the existing children are
        // reused, so Init, and with it the click listener, is never added twice.
        if (buttonsParentTransform.childCount == 0)
        {
            for (int i = 0; i < 12; i++)
            {
                var button = Instantiate(battleButtonPrefab, buttonsParentTransform);
                button.transform.localScale = battleButtonPrefab.transform.localScale;
                button.Init(i + 1, OnClickBattleButton);
            }
        }
        else
        {
            for (int i = 0; i < buttonsParentTransform.childCount; i++)
            {
                buttonsParentTransform.GetChild(i).GetComponent<BattleButton>().UpdateStars();
            }
        }
    }

    private int GetMaximumUnlockedLevel()
    {
        int levelNumber = 0;
        for (int i = 0; i < buttonsParentTransform.childCount; i++)
        {
            if (buttonsParentTransform.GetChild(i).GetComponent<BattleButton>())
            {
                var button = buttonsParentTransform.GetChild(i).GetComponent<BattleButton>();
                // A level counts as cleared only with more than one saved star. Cleared levels
                // need not be contiguous, since only the highest one matters.
                if (BattleButton.GetStars(button.LevelNumber) > 1)
                {
                    if (button.LevelNumber > levelNumber)
                        levelNumber = button.LevelNumber;
                }
            }
        }
        return levelNumber;
    }

    private void OnClickBattleButton(int levelNumber)
    {
        // If levels 1 and 2 are cleared, the maximum is 2, so levels up to 3 start and level 4
        // gets the popup. With no level cleared, only level 1 starts.
        int maximumUnlockedLevelNumber = GetMaximumUnlockedLevel();
        if (maximumUnlockedLevelNumber == 0)
            maximumUnlockedLevelNumber = 1;
        else
            maximumUnlockedLevelNumber = maximumUnlockedLevelNumber + 1;

        if (levelNumber <= maximumUnlockedLevelNumber)
        {
            var battlesController = FindObjectOfType<BattlesController>();
            battlesController.Init(levelNumber);
        }
        else
            GameController.SharedController().uiController.uIHandler.menuUI.popup.Init("通过上一关即可解锁该关卡.", delegate {
                GameController.SharedController().uiController.uIHandler.menuUI.popup.Hide();
            }, true);
    }
}
