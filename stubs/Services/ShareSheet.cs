// Stand-in for the platform share sheet: it reports every share as done, on the next frame.
using System;
using UnityEngine;

namespace Services
{
    public static class ShareSheet
    {
        public static void Share(string text, byte[] image, int width, int height, Action<bool> onDone)
        {
            Debug.Log("Share sheet: shared \"" + text + "\"");
            if (onDone != null)
                Engine.NextFrame(() => onDone(true));
        }
    }
}
