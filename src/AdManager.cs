using System;
using Services;

/// <summary>
/// Shows the ad network's interstitials and rewarded videos; no interstitial once ads are removed.
/// A watched video is reported to the completion that is registered at the time.
/// </summary>
public static class AdManager
{
    public static bool duringGamePlay;

    static Action rewardVideoCompletion;

    public static void ShowInterstial(bool isVideo)
    {
        if (!Controller.AreAdsRemoved())
        {
            AdNetwork.ShowInterstitial();
        }
    }

    /// <summary>
    /// False when no video is ready.
    /// </summary>
    public static bool ShowRewardedVideo()
    {
        return AdNetwork.ShowRewardedVideo(OnRewardedVideoWatched);
    }

    public static void RegisterRewardVideoCompletion(Action completion)
    {
        rewardVideoCompletion = completion;
    }

    public static void UnRegisterRewardVideoCompletion()
    {
        rewardVideoCompletion = null;
    }

    static void OnRewardedVideoWatched()
    {
        if (rewardVideoCompletion != null)
        {
            rewardVideoCompletion();
        }
    }
}
