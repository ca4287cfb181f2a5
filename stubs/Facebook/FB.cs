// Stand-in for the Facebook SDK's FB: Init succeeds at once and app activations are counted.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static int activations { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            activations++;
            UnityEngine.Debug.Log("Facebook: app activated");
        }
    }
}
