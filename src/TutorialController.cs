/*
 * Shows each tutorial message at most once. A request waits a quarter second, looks up the message
 * by name in tutorialData, and if a message exists and was never shown, creates a TutorialView
 * under the main canvas and records the name in KTPlayerPrefs. It can also pause the game until
 * the view's button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialData
{
    public string key = string.Empty;
    public string value = string.Empty;
}

public class TutorialController : MonoBehaviour
{
    public TutorialView tutorialViewPrefab;
    public Transform mainCanvasTransform;

    public TutorialData[] tutorialData;

    private void Start()
    {
    }

    private bool IsTutorialShown(string name)
    {
        // The name itself is the preferences key, and any non-zero stored value means the tutorial
        // was shown.
        return KTPlayerPrefs.GetInt(name) != 0;
    }

    private void markTutorialShown(string name)
    {
        KTPlayerPrefs.SetInt(name, 1212);
    }

    /// <summary>
    /// Returns the value of the first entry whose key matches, or an empty string when none does,
    /// which CheckTutorial treats as no tutorial.
    /// </summary>
    private string GetValueForKey(string key)
    {
        string value = string.Empty;

        for (int i = 0; i < tutorialData.Length; i++)
        {
            if (tutorialData[i].key.Equals(key))
            {
                value = tutorialData[i].value;
                break;
            }
        }

        return value;
    }

    IEnumerator CheckTutorial(string name, bool shouldPauseGame)
    {

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.25f));

        string message = GetValueForKey(name);

        // The saved flag is checked after the wait, so a repeat request made during the wait still
        // finds the tutorial marked once the first request has shown it.
        if (!IsTutorialShown(name) && !string.IsNullOrEmpty(message))
        {
            if (shouldPauseGame && GameController.SharedController())
            {
                GameController.SharedController().PauseGame(true);
            }

            TutorialView view = Instantiate(tutorialViewPrefab);
            view.transform.parent = mainCanvasTransform;
            view.Init(message, "Okay");
            // Marked as shown when it is displayed, not when it is dismissed.
            markTutorialShown(name);

            // Assigned after Init; this works because TutorialView reads onButtonAction only when
            // the button is clicked.
            view.onButtonAction = () =>
            {
                if (shouldPauseGame && GameController.SharedController())
                {
                    GameController.SharedController().PauseGame(false);
                }
            };
        }
    }

    public void CheckForTutorial(string name, bool shouldPauseGame)
    {
        StartCoroutine(CheckTutorial(name, shouldPauseGame));
    }
}
