using UnityEngine;

/// <summary>
/// The player's network part. It applies the instantiation data (texture, tattoo, strength, name,
/// user id), shows the player's health on its NetworkHealth bar, keeps the match score and kill
/// count on every client, and ends the match when a player reaches PhotonMatchMaker.maxPlayerKills.
/// </summary>
public class NetworkCharacter : Photon.MonoBehaviour
{
    string userId;
    string playerName;
    int strength;
    int score;
    int kills;
    int shownHealth = -1;

    UIController UIController { get { return GameController.SharedController().uiController; } }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        object[] data = photonView.instantiationData;
        Renderer[] renderers = GetComponent<KTPlayer>().BodyRenderers();
        KTPlayer.SetSkin(renderers, (int)data[0]);
        KTPlayer.SetTatoo(renderers, (int)data[1]);
        strength = (int)data[2];
        playerName = (string)data[3];
        userId = (string)data[4];
        GetComponent<NetworkHealth>().Init(strength);
        UIController.SetPlayerScore(userId, playerName, score);
        if (photonView.isMine)
        {
            // The HUD's meters are hooked for this match, with health from the strength sent.
            UIController.uIHandler.gameUI.Init();
            UIController.InitializeHealth(strength);
        }
    }

    /// <summary>
    /// The owner sends its health to every client whenever it changes.
    /// </summary>
    void Update()
    {
        if (!photonView || !photonView.isMine || !PhotonNetwork.inRoom)
        {
            return;
        }
        int health = (int)UIController.uIHandler.gameUI.healthSlider.CurrentValue;
        if (health != shownHealth)
        {
            photonView.RPC("SetHealth", PhotonTargets.All, health);
        }
    }

    [PunRPC]
    void SetHealth(int health)
    {
        shownHealth = health;
        GetComponent<NetworkHealth>().SetCurrentValue(health);
    }

    /// <summary>
    /// A kill by this player: the new score and kill count go to every client.
    /// </summary>
    public void UpdateScore(int points)
    {
        photonView.RPC("SetScore", PhotonTargets.All, score + points, kills + 1);
    }

    [PunRPC]
    void SetScore(int newScore, int newKills)
    {
        bool reachedKills = kills < PhotonMatchMaker.maxPlayerKills && newKills >= PhotonMatchMaker.maxPlayerKills;
        score = newScore;
        kills = newKills;
        UIController.SetPlayerScore(userId, playerName, score);
        if (photonView.isMine)
        {
            UIController.uIHandler.gameUI.UpdateScore(score);
        }
        if (reachedKills)
        {
            EndMatch();
        }
    }

    /// <summary>
    /// This client submits its own score, and counts a victory when its player won.
    /// </summary>
    void EndMatch()
    {
        GameController controller = GameController.SharedController();
        NetworkCharacter local = controller.player.GetComponent<NetworkCharacter>();
        controller.scoringController.SubmitScore(local.score);
        if (local == this)
        {
            controller.scoringController.IncreaseVictories();
        }
        controller.ShowOnlineGameWon();
    }

    /// <summary>
    /// A player who joined late gets this player's score and health.
    /// </summary>
    public void UpdateState(PhotonPlayer photonPlayer)
    {
        photonView.RPC("SetScore", photonPlayer, score, kills);
        photonView.RPC("SetHealth", photonPlayer, shownHealth);
    }

    public void Respawned()
    {
        photonView.RPC("ResetHealth", PhotonTargets.All);
    }

    [PunRPC]
    void ResetHealth()
    {
        NetworkHealth networkHealth = GetComponent<NetworkHealth>();
        networkHealth.energyBar.gameObject.SetActive(true);
        networkHealth.SetDefaultColor();
        networkHealth.Init(strength);
    }
}
