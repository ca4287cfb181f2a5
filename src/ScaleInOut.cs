/*
 * Pulses the object's scale between 0.9 and 1.1 while it is enabled, and stops on disable.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleInOut : MonoBehaviour {

    // Use this for initialization
    void OnEnable()
    {
        StartAnimation();
    }

    void OnDisable()
    {
        StopAnimation();
    }

    void StartAnimation()
    {
        var initialScale = 0.9f;
        var secondScale = 1.1f;
        var duration = 0.25f;

        transform.localScale = Vector3.one * initialScale;
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOScale(Vector3.one * secondScale, duration));
        sequence.Append(transform.DOScale(Vector3.one * initialScale, duration));
        // A loop count of -1 repeats forever, with each cycle lasting 0.5 seconds; targeting the
        // transform lets DOKill in StopAnimation find and end it.
        sequence.SetEase(Ease.Linear).SetLoops(-1).SetTarget(transform);

    }

    void StopAnimation()
    {
        transform.DOKill();
    }
}
