// Stand-in for the Facebook SDK's FB: Init succeeds at once and an app activation is logged.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            UnityEngine.Debug.Log("Facebook: app activated");
        }
    }
}
