/*
 * A level-select button that shows its level number, reports clicks with that number, and fills
 * star images from a star count saved in PlayerPrefs. The count for a level is stored under the
 * key prefix joined with the level number, and it defaults to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Button))]
public class BattleButton : MonoBehaviour
{
    public Text levelText;
    public StarGroup[] stars;

    private const string battleModeKey = "battleModeKey";
    private int levelNumber;

    public static int GetStars(int levelNumber)
    {
        return PlayerPrefs.GetInt(battleModeKey + levelNumber, 0);
    }

    public static void SetStars(int levelNumber, int stars)
    {
        PlayerPrefs.SetInt(battleModeKey + levelNumber, stars);
        PlayerPrefs.Save();
    }

    public void Init(int levelNumber, Action<int> OnClick)
    {
        levelText.text = levelNumber.ToString();
        GetComponent<Button>().onClick.AddListener(() => { OnClick(levelNumber); });
        this.levelNumber = levelNumber;

        UpdateStars();
    }

    public void UpdateStars()
    {
        var numStars = GetStars(levelNumber);
        for (int i = 0; i < stars.Length; i++)
        {
            // With 2 saved stars and three groups, indices 0 and 1 show their filled star and
            // index 2 hides it.
            if (i + 1 <= numStars)
                stars[i].filledStar.gameObject.SetActive(true);
            else
                stars[i].filledStar.gameObject.SetActive(false);
        }
    }

    public int LevelNumber { get { return levelNumber; } }
}

[System.Serializable]
public class StarGroup
{
    public Image emptyStar;
    public Image filledStar;
}
