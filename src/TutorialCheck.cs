/*
 * On each enable, requests the tutorial keyed by this object's name when a GameController exists.
 */
using UnityEngine;

public class TutorialCheck : MonoBehaviour
{
    public bool shouldPauseGame;

    private void OnEnable()
    {
        if(GameController.SharedController())
        {
            GameController.SharedController().tutorialController.CheckForTutorial(transform.name, shouldPauseGame);
        }
    }
}
