// Stand-in for the ad network: an interstitial or rewarded video is "shown" at once and the log
// says so. Watching a rewarded video is reported to the caller; it grants nothing itself.
using System;
using UnityEngine;

namespace Services
{
    public static class AdNetwork
    {
        /// <summary>Whether a rewarded video is ready; a test sets it false to see the other answer.</summary>
        public static bool hasRewardedVideo = true;

        public static int interstitialsShown { get; private set; }

        static AdNetwork()
        {
            Engine.AddResetHook(() =>
            {
                hasRewardedVideo = true;
                interstitialsShown = 0;
            });
        }

        public static void ShowInterstitial()
        {
            interstitialsShown++;
            Debug.Log("Ad network: interstitial shown");
        }

        /// <summary>Returns false when no video is ready; else shows it and calls onWatched.</summary>
        public static bool ShowRewardedVideo(Action onWatched)
        {
            if (!hasRewardedVideo)
                return false;
            Debug.Log("Ad network: rewarded video shown");
            if (onWatched != null)
                onWatched();
            return true;
        }
    }
}
