using UnityEngine;

namespace UI
{
    /// <summary>
    /// The ads manager's log.
    /// </summary>
    public class MyAdsManager
    {
        public static readonly MyAdsManager Instance = new MyAdsManager();

        public void LogError(string text)
        {
            Debug.LogError(text);
        }
    }
}
