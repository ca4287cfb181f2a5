// Stand-in for Cinema Director's Cutscene: Play marks it playing. Nothing is shown.
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
