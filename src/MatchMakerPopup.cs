/*
 * Shows matchmaking status with refresh and close buttons and a start countdown. The countdown
 * runs only while timerText is active, in unscaled time so a zero timescale does not stop it;
 * reaching zero stops the timer and raises onTimerEnd. Refresh reconnects through PhotonMatchMaker
 * and Close raises its callback before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchMakerPopup : MonoBehaviour
{
    public System.Action onTimerEnd;
    public System.Action onCloseButtonPressed;
    public Text statusText;
    public Text timerText;
    public Button refreshButton;
    public Button closeButton;

    const int timerMaxCount = 15;
    float time;


    void Update()
    {
        if (timerText.gameObject.activeSelf)
        {
            time -= Time.unscaledDeltaTime;

            // The cast applies before division and modulo: 74.6 seconds shows '1:14', and a
            // remainder under one second shows '0:00' until time reaches zero.
            int mins = (int)time / 60;
            int secs = (int)time % 60;
            timerText.text = "Starting Game in " + mins + ":" + secs.ToString("00");

            if (time <= 0)
            {
                StopTimer();

                if (onTimerEnd != null)
                {
                    onTimerEnd();
                }
            }
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    public void Show(string msg)
    {
        statusText.text = msg;
        gameObject.SetActive(true);

        ShowLeaveButton(false);
        timerText.gameObject.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void ShowLeaveButton(bool show)
    {
    }

    public void ShowRefreshButton(bool show)
    {
        refreshButton.gameObject.SetActive(show);
    }

    public void ShowCloseButton(bool show)
    {
        closeButton.gameObject.SetActive(show);
    }

    public void StartTimer()
    {
        // Ignored while already running, so repeated calls do not restart the 15-second count.
        if (!timerText.gameObject.activeSelf)
        {
            time = timerMaxCount;
            timerText.gameObject.SetActive(true);
        }
    }

    public void StopTimer()
    {
        timerText.gameObject.SetActive(false);
        time = 0;
    }

    #region Event Handlers

    public void OnRefreshPressed()
    {
        PhotonMatchMaker.SharedInstance().ConnectToServer();
    }

    public void OnClosePressed()
    {
        if (onCloseButtonPressed != null)
        {
            onCloseButtonPressed();
        }

        Hide();
    }

    #endregion
}
