/*
 * Loops a UI element linearly between its starting anchored position and pointB, half a second
 * each way, and keeps the object hidden except for four-second spells after Activate is called.
 */
using UnityEngine;
using DG.Tweening;

public class BackAndForth : MonoBehaviour
{
    /// <summary>
    /// Target anchored position; DOAnchorPos takes a Vector2, so only x and y are used.
    /// </summary>
    public Vector3 pointB;

    void Start ()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 pointA = rectTransform.anchoredPosition;
        float interval = 0.5f;

        Sequence seq = DOTween.Sequence();
        // pointA is read before the tween is built, so each loop returns to the position the
        // element had at Start.
        seq.Append(rectTransform.DOAnchorPos(pointB, interval, false)).Append(rectTransform.DOAnchorPos(pointA, interval, false)).SetEase(Ease.Linear).SetLoops(-1);

        Deactivate();
    }

    void Activate()
    {
        enabled = true;
        gameObject.SetActive(true);
        Invoke("Deactivate", 4f); //hide 4 seconds after activated
    }

    void Deactivate()
    {
        enabled = false;
        gameObject.SetActive(false);
    }
}
