// Stand-in for Google Play Games: the flag the scripts set. Sign-in goes through Unity's
// Social stand-in, which refuses it.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
    }
}
