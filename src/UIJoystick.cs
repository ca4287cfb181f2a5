using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen stick: reports how far it is pushed from its centre, at most 1 in any
/// direction.
/// </summary>
public class UIJoystick : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float radius = 100f;

    public event Action<Vector2> OnJoystickStart;
    public event Action<Vector2> OnJoystickMove;
    public event Action<Vector2> OnJoystickEnd;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (OnJoystickStart != null)
        {
            OnJoystickStart(Read(eventData));
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (OnJoystickMove != null)
        {
            OnJoystickMove(Read(eventData));
        }
    }

    /// <summary>
    /// Letting go, or a null event when the game stops the stick, reports zero.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (OnJoystickEnd != null)
        {
            OnJoystickEnd(Vector2.zero);
        }
    }

    Vector2 Read(PointerEventData eventData)
    {
        Vector2 offset = (eventData.position - GetComponent<RectTransform>().anchoredPosition) / radius;
        return offset.magnitude > 1 ? offset.normalized : offset;
    }
}
