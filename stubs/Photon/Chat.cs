// Stand-in for Photon Chat: only the types ChatController names. The game's chat is inert, so
// nothing here connects or sends.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { Uninitialized, ConnectingToNameServer, ConnectedToNameServer, Authenticating, Authenticated, Disconnecting, Disconnected, ConnectingToFrontEnd, ConnectedToFrontEnd }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
    }
}
