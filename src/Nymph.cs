using UnityEngine;

/// <summary>
/// A nymph left by a surprise: touching it gives the player its free points, once.
/// </summary>
public class Nymph : MonoBehaviour
{
    public int freePoints;

    bool isTaken;

    void OnTriggerEnter(Collider other)
    {
        if (isTaken || !other.CompareTag("Player"))
        {
            return;
        }
        isTaken = true;
        Controller.UpdateCurrency(freePoints);
        GameController.SharedController().UpdateData(freePoints);
        GameController.SharedController().ShowAchNotification("你获得了 " + freePoints + " 点!", 10);
        Destroy(gameObject);
    }
}
