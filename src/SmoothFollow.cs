using UnityEngine;

/// <summary>
/// Eases towards its target at a fixed offset and looks at lookAtTransform.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public Transform lookAtTransform;
    public Vector3 offset = new Vector3(0f, 10f, -10f);
    public float damping = 3f;

    void LateUpdate()
    {
        if (target)
        {
            transform.position = Vector3.Lerp(transform.position, target.position + offset, damping * Time.deltaTime);
        }
        if (lookAtTransform)
        {
            transform.LookAt(lookAtTransform);
        }
    }
}
