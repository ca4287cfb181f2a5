// Stand-in for Simple Waypoint System (SWS): splineMove walks its path container's waypoints
// with a DOTween tween that can be paused and resumed; navMove only stops.
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5;
        public Tweener tween;

        /// <summary>Moves through the waypoints in order at speed units a second.</summary>
        public void StartMove()
        {
            Stop();
            if (pathContainer == null || pathContainer.waypoints.Length == 0)
                return;
            Vector3[] points = new[] { transform.position }.Concat(pathContainer.waypoints.Select(w => w.position)).ToArray();
            float[] lengths = points.Skip(1).Select((p, i) => Vector3.Distance(points[i], p)).ToArray();
            float total = lengths.Sum();
            tween = DOTween.To(this, total / Mathf.Max(speed, 0.0001f), null, p =>
            {
                float along = p * total;
                int i = 0;
                while (i < lengths.Length - 1 && along > lengths[i])
                    along -= lengths[i++];
                transform.position = Vector3.Lerp(points[i], points[i + 1], lengths[i] == 0 ? 1 : along / lengths[i]);
            }).SetEase(Ease.Linear);
        }

        /// <summary>Pauses, and resumes by itself after seconds unless they are 0.</summary>
        public void Pause(float seconds = 0)
        {
            if (tween != null)
                tween.Pause();
            if (seconds > 0)
                Invoke("Resume", seconds);
        }

        public void Resume()
        {
            if (tween != null)
                tween.Play();
        }

        public void Stop()
        {
            if (tween != null)
                tween.Kill();
            tween = null;
        }
    }

    public class navMove : MonoBehaviour
    {
        public bool isMoving = true;

        public void Stop() { isMoving = false; }
    }
}
