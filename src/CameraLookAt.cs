using UnityEngine;

/// <summary>
/// While enabled, keeps the camera turned to its target, or to the player when it has none.
/// </summary>
public class CameraLookAt : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        GameController controller = GameController.SharedController();
        Transform lookAt = target ? target : controller && controller.player ? controller.player.transform : null;
        if (lookAt)
        {
            transform.LookAt(lookAt);
        }
    }
}
