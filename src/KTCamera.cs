using System;
using UnityEngine;

/// <summary>
/// The main camera's follow. When a player is made it turns round to behind the player, then
/// reports it (onCameraRotationComplete), and from then on keeps behind and above the player.
/// </summary>
public class KTCamera : MonoBehaviour
{
    public float distance = 12f;
    public float height = 6f;
    public float rotationSpeed = 180f;
    public bool startingRotation;

    public event Action onCameraRotationComplete;

    float angle;

    public void RegisterForPlayerInitEvent()
    {
        GameController.SharedController().onInitPlayer += OnPlayerInit;
    }

    void OnPlayerInit(bool isOnlineGame)
    {
        angle = 180f;
        startingRotation = true;
    }

    void LateUpdate()
    {
        GameController controller = GameController.SharedController();
        if (!controller || !controller.player)
        {
            return;
        }
        if (startingRotation)
        {
            angle = Mathf.MoveTowards(angle, 0f, rotationSpeed * Time.deltaTime);
            if (angle == 0f)
            {
                startingRotation = false;
                if (onCameraRotationComplete != null)
                {
                    onCameraRotationComplete();
                }
            }
        }
        Place(controller.player.transform);
    }

    void Place(Transform player)
    {
        transform.position = player.position + player.rotation * Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, height, -distance);
        transform.LookAt(player.position + Vector3.up);
    }

    /// <summary>
    /// Back to the normal follow: the camera leaves its path and look-at, and goes behind the
    /// player, at once when immediate.
    /// </summary>
    public void SetNormalValues(bool immediate)
    {
        if (GetComponent<SWS.splineMove>())
        {
            GetComponent<SWS.splineMove>().Stop();
        }
        if (GetComponent<CameraLookAt>())
        {
            GetComponent<CameraLookAt>().enabled = false;
        }
        GameController controller = GameController.SharedController();
        if (immediate && controller && controller.player)
        {
            Place(controller.player.transform);
        }
    }
}
