/*
 * Runs online matchmaking and the start and end of a match through Photon callbacks. JoinLobby
 * connects if needed and sets shouldJoinLobby, so that OnConnectedToMaster continues into the
 * lobby. OnJoinedLobby then joins a random room, and a failed join creates one. Joining a room
 * spawns the local player, and on the master client the enemies; the master then sends each later
 * joiner the current enemy and character state. A single instance is reached through
 * SharedInstance, and LeaveRoom tears down chat and fires onGameEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EnergyBarToolkit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonMatchMaker : Photon.PunBehaviour
{
	public Action onGameEnd;

	public Text logText;

	private const int maxPlayers = 6;

	public MatchMakerPopup matchMakerPopup;

	/// <summary>
	/// Seconds that callers wait after requesting ownership before acting as owner.
	/// </summary>
	public const float ownershipTransferCallDelay = 0.5f;

	public static int maxPlayerKills = 8;

	public static int localPlayerAttackerId = -1;

	private static PhotonMatchMaker sharedInstance;

	/// <summary>
	/// Set while the player wants a match but the client is still connecting; OnConnectedToMaster
	/// consumes it.
	/// </summary>
	private bool shouldJoinLobby;

	/// <summary>
	/// True from the local player's spawn until LeaveRoom; it suppresses the waiting popup during a
	/// match.
	/// </summary>
	private bool isGameInProgress;

	private int myId;

	/// <summary>
	/// Filled only on the master client whose generator spawned the enemies.
	/// </summary>
	private List<NetworkEnemy> enemies = new List<NetworkEnemy>();

	private const string version = "2.0";
    
    private static string appId;

	/// <summary>
	/// Must run before this object's Start, because ConnectToServer copies appId into the server
	/// settings.
	/// </summary>
	public static void SetReskinDetails(string photonAppId, int maxKills)
	{
		appId = photonAppId;
		maxPlayerKills = maxKills;
	}

	private void Awake()
	{
		sharedInstance = this;
		// Keeps the screen on during matches.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	private void Start()
	{
		this.ConnectToServer();
		this.matchMakerPopup.onTimerEnd += this.OnTimerEnd;
		this.matchMakerPopup.onCloseButtonPressed += this.OnPopupClosePressed;
	}

	private void OnDestroy()
	{
		base.StopCoroutine("ShowRefreshButton");
		this.matchMakerPopup.onTimerEnd -= this.OnTimerEnd;
		this.matchMakerPopup.onCloseButtonPressed -= this.OnPopupClosePressed;
		this.LeaveRoom();
		this.onGameEnd = null;
		Destroy(sharedInstance);
	}

	private void OnApplicationPause(bool pause)
	{
		// The scene reloads on pause only when a room was actually left.
		if (pause && this.LeaveRoom())
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}

	private void OnTimerEnd()
	{
	}

	private void OnPopupClosePressed()
	{
		// Closing the popup cancels a pending lobby join.
		if (this.shouldJoinLobby)
		{
			this.shouldJoinLobby = false;
		}
		this.LeaveRoom();
	}

	public void ConnectToServer()
	{
		// Does nothing when already connected. Otherwise it restarts the four-second timer that
		// reveals the refresh button, which OnConnectedToMaster hides again.
		if (!PhotonNetwork.connectedAndReady)
		{
			this.HideRefreshButton();
			base.StopCoroutine("ShowRefreshButton");
			base.StartCoroutine("ShowRefreshButton");
			PhotonNetwork.PhotonServerSettings.AppID = appId;
			PhotonNetwork.ConnectUsingSettings(version);
		}
	}

	private IEnumerator ShowRefreshButton()
	{
		yield return new WaitForSecondsRealtime(4f);
		this.matchMakerPopup.ShowRefreshButton(true);
	}

	private void CheckForGameStart(bool isMe)
	{
		int playerCount = PhotonNetwork.room.PlayerCount;
		// For example, with 2 of 6 players present, 4 are missing.
		int missingPlayers = PhotonNetwork.room.MaxPlayers - playerCount;
		string text = "玩家";
		if (missingPlayers > 1)
		{
			text = "玩家";
		}
		// A join during a running match shows no waiting popup over the game.
		if (!this.isGameInProgress)
		{
			this.matchMakerPopup.Show("加入游戏。等待 " + missingPlayers + text + "!");
			this.matchMakerPopup.ShowLeaveButton(true);
			this.matchMakerPopup.ShowCloseButton(false);
		}
		// A room that reaches 6 players is closed to further joins.
		if (playerCount == maxPlayers)
		{
			PhotonNetwork.room.IsOpen = false;
		}
		this.StartGame(isMe);
	}

	private void StartGame(bool isMe)
	{
		// Runs only for the joining client; other players' joins only count toward a full room.
		if (!isMe)
		{
			return;
		}
		this.matchMakerPopup.Hide();
		this.matchMakerPopup.ShowLeaveButton(false);
		this.matchMakerPopup.ShowCloseButton(false);
		PhotonPlayer[] players = PhotonNetwork.playerList;
		// Sorting by actor ID gives every client the same order, so a player's spawn index is its
		// rank: with IDs 1, 3 and 4, the player with ID 3 gets spawnIndex 1.
		players = (from p in players
		orderby p.ID
		select p).ToArray();
		int spawnIndex = 0;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].IsLocal)
			{
				spawnIndex = i;
				break;
			}
		}
		Camera.main.GetComponent<AudioListener>().enabled = false;
		Vector3 position = GameController.SharedController().spawnPoints[spawnIndex].transform.position + new Vector3(0f, 2f, 0f);
		int id = players[spawnIndex].ID;
		int textureIndex = Controller.GetTextureIndex(0);
		int tatooIndex = Controller.GetTatooIndex(0);
		int strength = Controller.GetStrength();
		string userName = Controller.GetUserName();
		this.myId = id;
		// Instantiation data carries the local texture and tatoo indexes, strength, name and user
		// ID to every client's copy of the player.
		GameObject playerObject = PhotonNetwork.Instantiate(GameController.SharedController().CurrentSkin + "/Player", position, Quaternion.identity, 0, new object[]
		{
			textureIndex,
			tatooIndex,
			strength,
			userName,
			PhotonNetwork.player.UserId
		});
		GameController.SharedController().StartOnlineGame(true);
		GameController.SharedController().InitializeItems(playerObject.GetComponent<KTPlayer>(), true);
		GameController.SharedController().surpriseObjectController.SetupStartingMagicItem(playerObject.GetComponent<KTPlayer>());
		GameController.SharedController().uiController.chatPanel.RegisterForMessages();
		// Only the master spawns enemies, but every client sets up its food items.
		if (PhotonNetwork.isMasterClient && base.GetComponent<NetworkEnemyGenerator>())
		{
			base.GetComponent<NetworkEnemyGenerator>().GenerateEnemies();
		}
		if (base.GetComponent<NetworkFoodConfigurer>())
		{
			base.GetComponent<NetworkFoodConfigurer>().ConfigureFoodItems();
		}
		this.isGameInProgress = true;
		PhotonNetwork.player.NickName = userName;
	}

	private void JoinRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();
		this.matchMakerPopup.Show("正在寻找游戏房间...");
	}

	private void HideRefreshButton()
	{
		base.StopCoroutine("ShowRefreshButton");
		this.matchMakerPopup.ShowRefreshButton(false);
	}

	public static PhotonMatchMaker SharedInstance()
	{
		return sharedInstance;
	}

	public override void OnConnectedToMaster()
	{
		MonoBehaviour.print("Photon Connected!");
		this.HideRefreshButton();
		if (this.shouldJoinLobby)
		{
			this.shouldJoinLobby = false;
			this.matchMakerPopup.Show("正在加入大厅...");
			PhotonNetwork.JoinLobby();
		}
	}

	public override void OnJoinedLobby()
	{
		this.HideRefreshButton();
		// Continues to a room only if the popup is still open.
		if (this.matchMakerPopup.IsVisible())
		{
			this.JoinRandomRoom();
		}
	}

	public override void OnJoinedRoom()
	{
		this.HideRefreshButton();
        
		// Joins the chat room named after this room.
		ChatController.SharedController().JoinChatRoom(PhotonNetwork.room.Name);
        
		this.CheckForGameStart(true);
	}

	public override void OnLeftRoom()
	{
		ChatController.SharedController().LeaveChatRoom();
		GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
	}

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		// A failed random join creates a room only while the matchmaking popup is visible.
		if (this.matchMakerPopup.IsVisible())
		{
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = maxPlayers;
            roomOptions.PublishUserId = true;
            
			// A null name lets the server choose one. PublishUserId exposes UserId to other
			// players, and OnPhotonPlayerDisconnected uses it to remove a score.
			PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);
			this.matchMakerPopup.Show("正在创建新的房间...");
		}
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		this.CheckForGameStart(false);
		// Only the master sends snapshots, so the new player gets each enemy's and character's
		// state once.
		if (PhotonNetwork.isMasterClient)
		{
			for (int i = 0; i < this.enemies.Count; i++)
			{
				this.enemies[i].UpdateState(newPlayer);
			}
			foreach (NetworkCharacter networkCharacter in FindObjectsOfType<NetworkCharacter>())
			{
				networkCharacter.UpdateState(newPlayer);
			}
		}
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		if (this.isGameInProgress)
		{
			// During a match, a disconnect reopens the room so the free slot can be filled.
			if (PhotonNetwork.playerList.Length == 0)
			{
				PhotonNetwork.room.IsOpen = false;
			}
			else
			{
				PhotonNetwork.room.IsOpen = true;
			}
		}
		GameController.SharedController().uiController.RemovePlayerScore(otherPlayer.UserId);
	}

	public void JoinLobby()
	{
		if (PhotonNetwork.connectedAndReady)
		{
			// There are three paths. In the lobby already, it joins a room. Connected but outside
			// the lobby, it joins the lobby and OnJoinedLobby continues. Not connected, it
			// connects and OnConnectedToMaster joins the lobby.
			if (PhotonNetwork.insideLobby)
			{
				this.JoinRandomRoom();
			}
			else
			{
				this.matchMakerPopup.Show("正在加入大厅...");
				this.matchMakerPopup.ShowCloseButton(true);
				PhotonNetwork.JoinLobby();
			}
		}
		else
		{
			if (!PhotonNetwork.connecting)
			{
				this.ConnectToServer();
			}
			this.matchMakerPopup.Show("正在连接服务器...");
			this.matchMakerPopup.ShowCloseButton(true);
			this.shouldJoinLobby = true;
		}
	}

	public bool LeaveRoom()
	{
		// Returns true only when a room was left, after which the MadPanel, chat and onGameEnd are
		// handled; isGameInProgress is cleared in both cases.
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom(true);
            MadPanel madPanel = FindObjectOfType<MadPanel>();
			if (madPanel)
			{
				madPanel.enabled = false;
			}
			GameController.SharedController().uiController.chatPanel.UnRegisterForMessages();
			ChatController.SharedController().LeaveChatRoom();
			if (this.onGameEnd != null)
			{
				this.onGameEnd();
			}
			this.isGameInProgress = false;
			return true;
		}
		this.isGameInProgress = false;
		return false;
	}

	public void ShowLogText(string log)
	{
		this.logText.text += log + "\n";
	}

	public void AddEnemy(NetworkEnemy enemy)
	{
		this.enemies.Add(enemy);
	}
}
