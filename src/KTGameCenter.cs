using System;

/// <summary>
/// The leaderboard service's events: sign-in, score submitted and own score fetched.
/// </summary>
public class KTGameCenter
{
    static KTGameCenter sharedCenter;

    public event Action<string> GCUserAuthenticated;
    public event Action<string, string> GCScoreSubmitted;
    public event Action<string, int, string> GCMyScoreFetched;

    public static KTGameCenter SharedCenter()
    {
        if (sharedCenter == null)
        {
            sharedCenter = new KTGameCenter();
        }
        return sharedCenter;
    }
}
