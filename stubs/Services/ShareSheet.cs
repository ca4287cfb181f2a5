// Stand-in for the platform share sheet: it reports every share as done, on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services
{
    public static class ShareSheet
    {
        static readonly List<KeyValuePair<int, Action>> reports = new List<KeyValuePair<int, Action>>();

        static ShareSheet()
        {
            Engine.AddFrameHook(() =>
            {
                foreach (KeyValuePair<int, Action> report in reports.Where(r => r.Key < Time.frameCount).ToList())
                {
                    reports.Remove(report);
                    report.Value();
                }
            });
            Engine.AddResetHook(reports.Clear);
        }

        public static void Share(string text, byte[] image, int width, int height, Action<bool> onDone)
        {
            Debug.Log("Share sheet: shared \"" + text + "\"");
            if (onDone != null)
                reports.Add(new KeyValuePair<int, Action>(Time.frameCount, () => onDone(true)));
        }
    }
}
