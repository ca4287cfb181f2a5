// Stand-in for the platform share sheet: it reports every share as done, on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class ShareSheet
    {
        static readonly List<Action> reports = new List<Action>();

        static ShareSheet()
        {
            Engine.AddFrameHook(() =>
            {
                Action[] due = reports.ToArray();
                reports.Clear();
                foreach (Action report in due)
                    report();
            });
            Engine.AddResetHook(reports.Clear);
        }

        public static void Share(string text, byte[] image, int width, int height, Action<bool> onDone)
        {
            Debug.Log("Share sheet: shared \"" + text + "\"");
            if (onDone != null)
                reports.Add(() => onDone(true));
        }
    }
}
