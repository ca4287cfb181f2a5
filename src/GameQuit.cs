/*
 * Drives a quit-confirmation popup. Opening it pauses offline games, No closes it and unpauses,
 * and Yes unpauses, leaves the room in online mode, shows an interstitial ad and reloads the
 * active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameQuit : MonoBehaviour
{
    public GameObject exitPopup;
	
	void Start () 
	{
		
	}
	
	void HidePopup()
    {
		exitPopup.SetActive(false);
        GameController.SharedController().PauseGame(false);
	}
	
	public void ShowPopup()
    {
        exitPopup.SetActive(true);

        if (Controller.gameModeType == GameModeType.kOffline)
        {
            GameController.SharedController().PauseGame(true);
        }
    }
	
	public void NoPressed()
    {
		HidePopup();
	}
	
	public void YesPressed()
    {
        GameController.SharedController().PauseGame(false);

        if (Controller.gameModeType == GameModeType.kOnline)
        {
            PhotonMatchMaker.SharedInstance().LeaveRoom();
        }

        AdManager.ShowInterstial(false);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
