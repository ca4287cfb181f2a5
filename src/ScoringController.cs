/*
 * Keeps a local score history in KTPlayerPrefs and displays it. SubmitScore records the last
 * score, best score, running total, average and game-over count, and reports the score to the
 * Social leaderboard. UpdateScores runs on each enable: it fills the text fields and flashes the
 * new-record label when the last score equals the best. IncreaseVictories counts wins separately.
 * Awake signs the local user in through Unity's Social API with Google Play Games logging turned
 * off, and OnDisable kills the flashing sequence.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class ScoringController : MonoBehaviour
{
    #region Public Variables

    public Text lastScoreText, bestScoreText, totalVictoriesText, newScoreText;

    public const int playerKillScore = 200;
    public const int enemyKillScore = 100;

    #endregion

    #region Private Variables

    private const int maxOldScores = 30;
    private const string averageScoreKey = "KTAverageScore";
    private const string bestScoreKey = "KTBestScore";
    private const string lastScoreKey = "KTLastScore";
    private const string gameOverCountKey = "KTGameOverCount";
    private const string allScoresKey = "KTAllScores";
    private const string totalVictoriesKey = "KTTotalVictories";

    private const string topScoreLeaderboardId = "LEADERBOARD_ID_PLACEHOLDER";

    /// <summary>
    /// The looping fade on newScoreText, kept so OnDisable can kill it.
    /// </summary>
    private Sequence newTextSeq;

    #endregion

    #region Public Functions

    /// <summary>
    /// -1 means no count has been read; the count is only shown once it is zero or more.
    /// </summary>
    int myVictories = -1;

    public static void SetIds(string appleId)
    {

    }

    void Awake()
    {
        PlayGamesPlatform.DebugLogEnabled = false;
        Social.localUser.Authenticate((bool success) => {
            Debug.Log( "user signed in success " + success );
        });
    }

    void OnEnable()
    {
        UpdateScores();
    }

    void OnDisable()
    {
        if (newTextSeq != null)
        {
            newTextSeq.Kill();
            newTextSeq = null;
        }
    }

    void OnDestroy()
    {
        // Remove from all possible events.
        KTGameCenter.SharedCenter().GCUserAuthenticated -= GCAuthentication;
        KTGameCenter.SharedCenter().GCScoreSubmitted -= ScoreSubmitted;
        KTGameCenter.SharedCenter().GCMyScoreFetched -= ScoreFetched;
    }

    /// This function gets called when authentication had been completed.
    void GCAuthentication(string status)
    {
        print("delegate call back status= " + status);
    }

    /// This function gets called when score submission has been completed.
    void ScoreSubmitted(string leaderboardId, string error)
    {
    }

    /// This function gets called the score has been fetched from the GC.
    void ScoreFetched(string leaderboardId, int score, string error)
    {
        print("scoreFetched error= " + error);

        // Only an empty error string counts as success; the fetched score then replaces the
        // victory count on screen.
        if (error == string.Empty)
        {
            myVictories = score;
            if(myVictories >= 0)
            {
                totalVictoriesText.text = myVictories.ToString();
            }
        }
    }

    void UpdateScores()
    {
        myVictories = KTPlayerPrefs.GetInt(totalVictoriesKey);

        int best = KTPlayerPrefs.GetInt(bestScoreKey);
        int last = KTPlayerPrefs.GetInt(lastScoreKey);

        bestScoreText.text = best.ToString();
        lastScoreText.text = last.ToString();
        // The placeholder stays only if the stored victory count is negative; otherwise the last
        // step of this method overwrites it.
        totalVictoriesText.text = "...";

        // A positive last score equal to the best means the latest game set or tied the record,
        // for example last 450 and best 450; a score of zero never flashes.
        if(last == best && last > 0)
        {
            newScoreText.gameObject.SetActive(true);
            FlashNewText();
        }
        else
        {
            newScoreText.gameObject.SetActive(false);
        }

        if(myVictories >= 0)
        {
            totalVictoriesText.text = myVictories.ToString();
        }
    }

    void FlashNewText()
    {
        float interval = 0.25f;

        newTextSeq = DOTween.Sequence();
        newTextSeq.Append(newScoreText.DOFade(0, interval));
        newTextSeq.Append(newScoreText.DOFade(1, interval));
        // SetLoops(-1) repeats it forever, and SetUpdate(true) runs it on unscaled time, so it
        // keeps flashing when Time.timeScale is zero.
        newTextSeq.SetLoops(-1);
        newTextSeq.SetUpdate(true);
    }

    public void IncreaseVictories()
    {
        int victories = KTPlayerPrefs.GetInt(totalVictoriesKey);
        victories++;

        KTPlayerPrefs.SetInt(totalVictoriesKey, victories);
    }

    public void SubmitScore(int score)
    {
        KTPlayerPrefs.SetInt(lastScoreKey, score);

        // Game over count
        int gameOverCount = KTPlayerPrefs.GetInt(gameOverCountKey);

        // Best score
        int best = KTPlayerPrefs.GetInt(bestScoreKey);
        // The comparison is strict, so a tie leaves the stored best unchanged.
        if (score > best)
        {
            KTPlayerPrefs.SetInt(bestScoreKey, score);
        }

        // Average score
        int averageScore = 0;
        long totalScores = KTPlayerPrefs.GetLong(allScoresKey);
        // gameOverCount is read before this game is counted, so gameOverCount + 1 includes the
        // current game. Example: a total of 900 over 3 games plus a score of 300 gives (900 + 300)
        // / 4 = 300. The division is integer and truncates.
        if (gameOverCount == 0)
        {
            averageScore = score;
        }
        else
        {
            averageScore = ( int ) ( ( totalScores + score ) / ( gameOverCount + 1 ) );
        }

        // The running total is a long so it can exceed int range; only the average is cast back to
        // int.
        KTPlayerPrefs.SetLong(allScoresKey, totalScores + score);
        KTPlayerPrefs.SetInt(averageScoreKey, averageScore);

        gameOverCount++;
        KTPlayerPrefs.SetInt(gameOverCountKey, gameOverCount);

        // Every score is reported, whether or not it beat the best; the callback only logs the
        // result.
        Social.ReportScore(score, topScoreLeaderboardId, (bool success) => {
            Debug.Log("Score submission success " + success);
        });
    }

    public void OnRankingPressed()
    {
        Social.ShowLeaderboardUI();
    }

    #endregion

    #region Private Functions

    #endregion
}
