/*
 * Plays this object's AudioSource at the SFX volume when the player collides with it. Its
 * Rigidbody turns kinematic while no camera renders the object, so physics acts only while it is
 * visible.
 */
using UnityEngine;

public class Trunk : MonoBehaviour 
{
    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.CompareTag("Player") && GetComponent<AudioSource>())
        {
            GetComponent<AudioSource>().volume = Controller.GetSFXValue();
            GetComponent<AudioSource>().Play();
        }
    }

    private void OnBecameInvisible()
    {
        ToggleRigidbodyKinematic(true);
    }

    private void OnBecameVisible()
    {
        ToggleRigidbodyKinematic(false);
    }

    void ToggleRigidbodyKinematic(bool isKinematic)
    {
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().isKinematic = isKinematic;
        }
    }
}
