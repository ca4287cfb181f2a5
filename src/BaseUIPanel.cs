/*
 * Base for UI panels, providing a click sound that is skipped when no shared GameController
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseUIPanel : MonoBehaviour {
    protected void PlayButtonClickSound()
    {
        if (GameController.SharedController()) 
            GameController.SharedController().soundManager.PlayButtonClickSound();
    }
}
