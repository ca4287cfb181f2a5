/*
 * Makes an object carriable and edible. Awake caches whichever of Rigidbody, BoxCollider and
 * SphereCollider exist, and Pick and Drop touch only those: Pick disables the colliders and makes
 * the body kinematic, Drop snaps to the ground and restores them. EatFood strips the minimap entry
 * and hands removal to NetworkFood. onFoodEaten fires from OnDestroy, so any destruction raises
 * it, not only eating.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public System.Action onFoodEaten;

    private BoxCollider myBoxCollider;
    private SphereCollider mySphereCollider;
    private Rigidbody myRigidbody;

    // Use this for initialization
    void Awake()
    {
        if (GetComponent<Rigidbody>())
        {
            myRigidbody = GetComponent<Rigidbody>();
        }

        if (GetComponent<BoxCollider>())
        {
            myBoxCollider = GetComponent<BoxCollider>();
        }

        if (GetComponent<SphereCollider>())
        {
            mySphereCollider = GetComponent<SphereCollider>();
        }
    }

    void OnDestroy()
    {
        if (onFoodEaten != null)
        {
            onFoodEaten();
        }
    }

    public void Pick()
    {
        if (mySphereCollider)
        {
            mySphereCollider.enabled = false;
        }

        if (myBoxCollider)
        {
            myBoxCollider.enabled = false;
        }

        if (myRigidbody)
        {
            myRigidbody.isKinematic = true;
        }
    }

    /// <summary>
    /// Snaps the item to the first surface below a point 10 units above it, then restores physics;
    /// with no hit the position stays as it is.
    /// </summary>
    public void Drop()
    {
        RaycastHit hitInfo;
        Vector3 initial = transform.position + new Vector3(0, 10, 0);
        // The ray is cast before the colliders come back, so after Pick it cannot stop on this
        // object's own collider.
        if (Physics.Raycast(initial, Vector3.down, out hitInfo, Mathf.Infinity))
        {
            transform.position = hitInfo.point;
        }

        if (mySphereCollider)
        {
            mySphereCollider.enabled = true;
        }

        if (myBoxCollider)
        {
            myBoxCollider.enabled = true;
        }

        if (myRigidbody)
        {
            myRigidbody.isKinematic = false;
        }
    }

    public void EatFood()
    {
        bl_MiniMapItem miniMapItem = GetComponent<bl_MiniMapItem>();
        if (miniMapItem)
        {
            miniMapItem.DestroyItem(true);
            Destroy(miniMapItem);
        }

        if (GetComponent<NetworkFood>())
        {
            GetComponent<NetworkFood>().DestroySelf();
        }
    }

    public void RequestOwnership()
    {
        // Without a NetworkFood component the request does nothing.
        if (GetComponent<NetworkFood>())
        {
            GetComponent<NetworkFood>().RequestOwnership();
        }
    }
}
