// Stand-in for Cinema Director's Cutscene: Play runs it for its Duration in game time, advanced
// each frame, and then it finishes as its timeline would, raising CutsceneFinished. Nothing is
// shown.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public float Duration;
        public event Action CutsceneFinished;

        float runningTime;
        bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            runningTime = 0;
        }

        void Update()
        {
            if (!isPlaying)
                return;
            runningTime += Time.deltaTime;
            if (runningTime >= Duration)
            {
                isPlaying = false;
                if (CutsceneFinished != null)
                    CutsceneFinished();
            }
        }
    }
}
