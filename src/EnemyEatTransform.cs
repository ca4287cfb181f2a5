using UnityEngine;

/// <summary>
/// Where a dead enemy is eaten: while it can be eaten, a player touching it gets the eat button
/// for it. While one player eats it, it cannot be offered to another.
/// </summary>
public class EnemyEatTransform : MonoBehaviour
{
    bool canBeEaten;

    public void SetCanBeEaten(bool canBeEaten)
    {
        this.canBeEaten = canBeEaten;
    }

    void OnTriggerStay(Collider other)
    {
        Offer(other.gameObject);
    }

    void OnCollisionStay(Collision other)
    {
        Offer(other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        Withdraw(other.gameObject);
    }

    void OnCollisionExit(Collision other)
    {
        Withdraw(other.gameObject);
    }

    void Offer(GameObject other)
    {
        KTPlayer player = other.GetComponent<KTPlayer>();
        Enemy enemy = GetComponentInParent<Enemy>();
        if (canBeEaten && player && player.eatingEnemy != enemy && player.State != Constants.PlayerState.kPlayerDead)
        {
            player.eatingEnemy = enemy;
            GameController.SharedController().uiController.ShowEatButton(true);
        }
    }

    void Withdraw(GameObject other)
    {
        KTPlayer player = other.GetComponent<KTPlayer>();
        if (player && player.eatingEnemy == GetComponentInParent<Enemy>())
        {
            player.eatingEnemy = null;
            GameController.SharedController().uiController.ShowEatButton(false);
        }
    }
}
