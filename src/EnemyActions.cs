using UnityEngine;

/// <summary>
/// What an enemy does, carried out the same way offline and, through NetworkEnemy's RPCs, on
/// every client of an online match.
/// </summary>
public class EnemyActions : MonoBehaviour
{
    Enemy Enemy { get { return GetComponent<Enemy>(); } }

    public void Provoked(KTPlayer player, bool isForced)
    {
        if (!Enemy.IsAlive || player == null)
        {
            return;
        }
        Enemy.target = player;
        Enemy.isForcedProvoke = isForced;
        Enemy.State = Constants.EnemyState.kEnemyRunning;
        Enemy.EnableComponents(true, true);
        Enemy.Animate("Run");
    }

    public void Attack()
    {
        if (Enemy.IsAlive)
        {
            Enemy.State = Constants.EnemyState.kEnemyAttacking;
            Enemy.Animate("Attack");
        }
    }

    public void EndAttack()
    {
        if (Enemy.State == Constants.EnemyState.kEnemyAttacking)
        {
            Enemy.State = Constants.EnemyState.kEnemyRunning;
            Enemy.Animate("Run");
        }
    }

    public void BecomeSafe()
    {
        if (Enemy.IsAlive)
        {
            Enemy.target = null;
            Enemy.State = Constants.EnemyState.kEnemyFree;
            Enemy.EnableComponents(false, false);
            Enemy.PlayIdleAnimation();
        }
    }

    /// <summary>
    /// Costs the enemy health and returns true on the blow that kills it. A kill by this client's
    /// player pays the reward and records a boss, super boss or clan; the dead enemy can then be
    /// eaten.
    /// </summary>
    public bool ApplyDamage(int damage, bool isLocalPlayer)
    {
        if (!Enemy.IsAlive)
        {
            return false;
        }
        Enemy.health -= damage;
        if (Enemy.health > 0)
        {
            return false;
        }
        Enemy.health = 0;
        // Offered before the enemy counts as dead: NetworkEnemy offers eating only on a live one.
        if (GetComponent<NetworkEnemy>())
        {
            GetComponent<NetworkEnemy>().SetCanBeEaten(true);
        }
        else if (GetComponent<EnemyEatTransform>())
        {
            GetComponent<EnemyEatTransform>().SetCanBeEaten(true);
        }
        Enemy.State = Constants.EnemyState.kEnemyDead;
        Enemy.EnableComponents(false, false);
        Enemy.Animate("Die");
        if (isLocalPlayer)
        {
            Reward();
        }
        Enemy.NotifyDeath();
        GameController.SharedController().ReduceEnemies(Enemy);
        return true;
    }

    void Reward()
    {
        GameController controller = GameController.SharedController();
        Controller.UpdateCurrency(Enemy.rewardValue);
        controller.UpdateData(Enemy.rewardValue, Enemy.enemyType);
        switch (Enemy.enemyType)
        {
            case Constants.EnemyType.kEnemyBoss:
                Controller.SetEnemyDefeated(Enemy.enemyType, Enemy.bossType);
                controller.ShowBossAlert();
                break;
            case Constants.EnemyType.kEnemySuperBoss:
                Controller.SetEnemyDefeated(Enemy.enemyType, Enemy.bossType);
                controller.ShowSuperBossAlert();
                break;
            case Constants.EnemyType.kEnemyClan:
                Controller.SetEnemyDefeated(Enemy.enemyType, Enemy.bossType);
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
        Enemy.State = isEaten ? Constants.EnemyState.kEnemyEaten : Constants.EnemyState.kEnemyDead;
        if (GetComponent<bl_MiniMapItem>())
        {
            GetComponent<bl_MiniMapItem>().DestroyItem(true);
        }
        Destroy(gameObject);
    }
}
