/// <summary>
/// The multiplier for points collected in play.
/// </summary>
public static class PointsMultiplayerController
{
    public static int GetMultiplayer()
    {
        return 1;
    }
}
