/*
 * Keeps one chat component alive across scenes and filters profanity out of text. Awake makes the
 * first instance shared and destroys later copies, and SharedController finds or creates it on
 * demand. Listeners such as ChatUIPanel subscribe to OnReceivedMessages for arrays of sender and
 * message pairs. Pause, destroy and quit all route to DisconnectChat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public struct ChatMessageGroup
{
    public string sender;
    public string message;

    public ChatMessageGroup(string sender, string message)
    {
        this.sender = sender;
        this.message = message;
    }
}

public class ChatController : MonoBehaviour, IChatClientListener
{
    public System.Action<ChatMessageGroup[]> OnReceivedMessages;

    private ChatClient chatClient;
    private static ChatController sharedInstance;
    private string channelName;
    private string username;

    // Chat censor engine
    private readonly string[] commonSwearWords = new[] { "arse", "ass", "asshole", "bastard", "bitch", "bloody", "bollocks", "fucker", "Christ on a bike", "Christ on a cracker", "crap", "cunt", "damn", "fuck", "goddamn", "godsdamn", "hell", "holy shit", "holyshit", "Jesus", "Jesus Christ", "Jesus H. Christ", "Jesus Harold Christ", "Jesus wept", "Jesus, Mary and Joseph", "Judas Priest", "motherfucker", "nigga", "nigger", "shit", "shit ass", "shitass", "son of a bitch", "son of a motherless goat", "son of a whore", "whore", "sweet Jesus", "twat" };
    private const string CensoredText = "****";
    /// <summary>
    /// Each list entry fills the first group and an optional trailing s catches plain plurals; the
    /// word boundaries leave 'class' and 'hello' untouched by 'ass' and 'hell'.
    /// </summary>
    private const string patternTemplate = @"\b({0})(s?)\b";
    private const RegexOptions regexOptions = RegexOptions.IgnoreCase;

    void Awake()
    {
        // The first instance to wake is kept across scene loads; any later one destroys its whole
        // GameObject, not only this component.
        if (sharedInstance == null)
        {
            sharedInstance = this;
            DontDestroyOnLoad(sharedInstance.gameObject);
        }
        else if (sharedInstance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            DisconnectChat();
        }
    }

    void OnDestroy()
    {
        DisconnectChat();
    }

    void OnApplicationQuit()
    {
        DisconnectChat();
    }

    #region Static Method

    /// <summary>
    /// Uses the stored instance, else one found in the scene, which is renamed ChatController, else
    /// a new GameObject; AddComponent runs Awake at once, which also registers it and keeps it
    /// across scene loads.
    /// </summary>
    public static ChatController SharedController()
    {
        if (!sharedInstance)
        {
            sharedInstance = FindObjectOfType(typeof(ChatController)) as ChatController;

            if (!sharedInstance)
            {
                GameObject obj = new GameObject("ChatController");
                sharedInstance = obj.AddComponent<ChatController>();
            }
            else
            {
                sharedInstance.gameObject.name = "ChatController";
            }
        }

        return sharedInstance;
    }

    #endregion

    #region Public Methods

    public void Init(string version, string username)
    {
        if (chatClient == null)
        {
        }
    }

    public void JoinChatRoom(string channelName)
    {
    }

    public void LeaveChatRoom()
    {
    }

    public void SendChatMessage(string username, string message)
    {
    }

    private string AdjustUsername(string username)
    {
        // Trim throws on a null name; a blank name becomes 'user' plus TickCount modulo 99, so
        // TickCount 12345 gives 'user69'. A non-blank name comes back as given, untrimmed.
        if (string.IsNullOrEmpty(username.Trim()))
        {
            username = "user" + (System.Environment.TickCount % 99);
        }
        
        return username;
    }

    #endregion

    #region Private Methods

    private string GetGenericUsername()
    {
        // Stores the result in the field, so a generated name is kept on later calls.
        username = AdjustUsername(username);
        return username;
    }

    private void DisconnectChat()
    {
    }

    #endregion

    public bool IsChatAvailable()
    {
        return false;
    }

    public string FilterMessage(string message)
    {
        IEnumerable<Regex> matchers = commonSwearWords
        .Select(swearWord => new Regex(
        string.Format(patternTemplate, swearWord),
        regexOptions));

        // Replacements run in list order, each on the previous result, so an entry can be consumed
        // by an earlier one: 'son of a bitch' becomes 'son of a ****' at 'bitch', after which the
        // longer entry no longer matches.
        return matchers.Aggregate(message, (current, matcher) =>
        matcher.Replace(current, CensoredText));
    }

    #region IChatListener

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        print("Chat Debug Return level = " + level + " message = " + message);
    }

    public void OnDisconnected()
    {
    }

    public void OnConnected()
    {
        print("Photon Chat Connected!");
    }

    public void OnChatStateChange(ChatState state)
    {
        print("Chat state = " + state);
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public void OnUnsubscribed(string[] channels)
    {
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
    }

    #endregion
}
