using UnityEngine;

/// <summary>
/// What an enemy does, carried out the same way offline and, through NetworkEnemy's RPCs, on
/// every client of an online match.
/// </summary>
public class EnemyActions : MonoBehaviour
{
    Enemy enemy { get { return GetComponent<Enemy>(); } }

    public void Provoked(KTPlayer player, bool isForced)
    {
        if (!enemy.IsAlive || player == null)
        {
            return;
        }
        enemy.target = player;
        enemy.isForcedProvoke = isForced;
        enemy.State = Constants.EnemyState.kEnemyRunning;
        enemy.EnableComponents(true, true);
        enemy.Animate("Run");
    }

    public void Attack()
    {
        if (enemy.IsAlive)
        {
            enemy.State = Constants.EnemyState.kEnemyAttacking;
            enemy.Animate("Attack");
        }
    }

    public void EndAttack()
    {
        if (enemy.State == Constants.EnemyState.kEnemyAttacking)
        {
            enemy.State = Constants.EnemyState.kEnemyRunning;
            enemy.Animate("Run");
        }
    }

    public void BecomeSafe()
    {
        if (enemy.IsAlive)
        {
            enemy.target = null;
            enemy.State = Constants.EnemyState.kEnemyFree;
            enemy.EnableComponents(false, false);
            enemy.PlayIdleAnimation();
        }
    }

    /// <summary>
    /// Costs the enemy health and returns true on the blow that kills it. A kill by this client's
    /// player pays the reward and records a boss, super boss or clan; the dead enemy can then be
    /// eaten.
    /// </summary>
    public bool ApplyDamage(int damage, bool isLocalPlayer)
    {
        if (!enemy.IsAlive)
        {
            return false;
        }
        enemy.health -= damage;
        if (enemy.health > 0)
        {
            return false;
        }
        enemy.health = 0;
        // Offered before the enemy counts as dead: NetworkEnemy offers eating only on a live one.
        if (GetComponent<NetworkEnemy>())
        {
            GetComponent<NetworkEnemy>().SetCanBeEaten(true);
        }
        else if (GetComponent<EnemyEatTransform>())
        {
            GetComponent<EnemyEatTransform>().SetCanBeEaten(true);
        }
        enemy.State = Constants.EnemyState.kEnemyDead;
        enemy.EnableComponents(false, false);
        enemy.Animate("Die");
        if (isLocalPlayer)
        {
            Reward();
        }
        enemy.NotifyDeath();
        GameController.SharedController().ReduceEnemies(enemy);
        return true;
    }

    void Reward()
    {
        GameController controller = GameController.SharedController();
        Controller.UpdateCurrency(enemy.rewardValue);
        controller.UpdateData(enemy.rewardValue, enemy.enemyType);
        switch (enemy.enemyType)
        {
            case Constants.EnemyType.kEnemyBoss:
                Controller.SetEnemyDefeated(enemy.enemyType, enemy.bossType);
                controller.ShowBossAlert();
                break;
            case Constants.EnemyType.kEnemySuperBoss:
                Controller.SetEnemyDefeated(enemy.enemyType, enemy.bossType);
                controller.ShowSuperBossAlert();
                break;
            case Constants.EnemyType.kEnemyClan:
                Controller.SetEnemyDefeated(enemy.enemyType, enemy.bossType);
                controller.ShowEnemyClanAlert();
                break;
            default:
                return;
        }
        if (Controller.AreAllBossesDefeated() && Controller.AreAllSuperBossesDefeated() && Controller.AreAllEnemyClansDefeated())
        {
            controller.ShowGameWonAlert();
        }
    }

    /// <summary>
    /// Eaten or gone: its map icon goes and so does the enemy.
    /// </summary>
    public void Remove(bool isEaten)
    {
        enemy.State = isEaten ? Constants.EnemyState.kEnemyEaten : Constants.EnemyState.kEnemyDead;
        if (GetComponent<bl_MiniMapItem>())
        {
            GetComponent<bl_MiniMapItem>().DestroyItem(true);
        }
        Destroy(gameObject);
    }
}
