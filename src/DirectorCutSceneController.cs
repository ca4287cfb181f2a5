/*
 * Plays the CinemaDirector cutscene set up for Controller.cutSceneStoryNumber after unloading
 * unused assets, or loads the gameplay scene at once when no entry matches.
 */
using CinemaDirector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DirectorCutSceneController : MonoBehaviour {

    public CutSceneGroup[] cutScenes;

    private void Start()
    {
        Resources.UnloadUnusedAssets();
        PlayCutScene();
    }

    void PlayCutScene()
    {
        int storyNumber = Controller.cutSceneStoryNumber;
        CutSceneGroup cutSceneGroup = null;
        for (int i = 0; i < cutScenes.Length; i++)
        {
            // The first matching entry wins.
            if(storyNumber == cutScenes[i].storyNumber)
            {
                cutSceneGroup = cutScenes[i];
                break;
            }
        }

        if (cutSceneGroup != null)
        {
            cutSceneGroup.cutScene.Play();
        }
        else
        {
            SceneManager.LoadScene("GamePlayScene");
        }
    }



}

/// <summary>
/// Pairs a story number with its Cutscene in the Inspector.
/// </summary>
[System.Serializable]
public class CutSceneGroup
{
    public int storyNumber;
    public Cutscene cutScene;
}
