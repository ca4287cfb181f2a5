using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        // Restores normal time first in case a previous scene left it paused.
        Time.timeScale = 1;
        LoadGame();
    }

    void LoadGame()
    {
        // Free unused resources before the scene is loaded
        Resources.UnloadUnusedAssets();

        // Pause game time
        Time.timeScale = 0;

        // Load the scene
        SceneManager.LoadScene("GamePlayScene");
    }
}
