using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
    #region member variables
    public Image[] starSprites;                 // The star images on the button (max: 3)
    public Image lockSprite;                    // The image for the lock
    public Text numberLabel;                   // The exact number label on the button
    #endregion

    #region unity methods
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// The stars argument and starSprites are not applied here; only the number and lock state
    /// change.
    /// </summary>
    public void Init(int levelNumber, bool isUnlocked, int stars)
    {
        numberLabel.text = levelNumber.ToString();

        // The lock is shown exactly when the level is locked.
        lockSprite.gameObject.SetActive(!isUnlocked);
    }
    #endregion 
}
