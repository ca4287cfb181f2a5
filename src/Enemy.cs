using System;
using UnityEngine;

/// <summary>
/// An enemy of the world. It stays idle until provoked - attacked, approached or told to - then
/// runs to the player and attacks; when the player gets away it becomes safe. Every offline
/// enemy, and the owner's copy of an online one, decides (isControllable). Each decision goes out
/// through its event when something listens - NetworkEnemy turns them into RPCs - and otherwise
/// EnemyActions carries it out at once, so one set of actions serves both.
/// </summary>
public class Enemy : MonoBehaviour
{
    public Constants.EnemyType enemyType = Constants.EnemyType.kEnemyNormal;
    public Constants.EnemyBossType bossType;
    public int health = 100;
    public int rewardValue = 500;
    public int damage = 10;
    public float speed = 8f;
    public float provokeRange = 20f;
    public float safeRange = 40f;
    public float attackRange = 3f;
    public float attackInterval = 1f;
    public bool isControllable = true;
    public bool isColliderTriggerEnemy;
    public bool canColliderTriggerEnemyBeAttacked;

    public event Action<KTPlayer, bool> onProvoked;
    public event Action onAttack;
    public event Action onBecomeSafe;
    public event Action onEndAttack;
    public event Action<int, int> onApplyDamage;
    public event Action<bool> onRemove;
    public event Action<Enemy> onDeath;

    [HideInInspector]
    public KTPlayer target;
    [HideInInspector]
    public bool isForcedProvoke;

    bool canMove;
    bool canAttack;
    float hitTimer;
    float lastProvokeRequest = float.NegativeInfinity;

    public Constants.EnemyState State { get; set; }

    public bool IsAlive { get { return State != Constants.EnemyState.kEnemyDead && State != Constants.EnemyState.kEnemyEaten; } }

    EnemyActions Actions { get { return GetComponent<EnemyActions>() ? GetComponent<EnemyActions>() : gameObject.AddComponent<EnemyActions>(); } }

    /// <summary>
    /// The distance on the ground, leaving height out.
    /// </summary>
    public static float Distance(Transform a, Transform b)
    {
        return Distance(a.position, b.position);
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 offset = a - b;
        offset.y = 0;
        return offset.magnitude;
    }

    #region Unity methods

    /// <summary>
    /// A trigger enemy's colliders become triggers, and the enemy comes down onto the terrain.
    /// </summary>
    void Start()
    {
        if (isColliderTriggerEnemy)
        {
            foreach (Collider c in GetComponents<Collider>())
            {
                c.isTrigger = true;
            }
        }
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position, Vector3.down, out hitInfo) && hitInfo.transform.CompareTag("Terrain"))
        {
            transform.position = hitInfo.point;
        }
    }

    /// <summary>
    /// Hits land on the client whose player is the target; the decisions are the owner's. A
    /// paused game holds the enemy still.
    /// </summary>
    void Update()
    {
        if (Time.deltaTime == 0)
        {
            return;
        }
        GameController controller = GameController.SharedController();
        KTPlayer localPlayer = controller ? controller.player : null;
        if (State == Constants.EnemyState.kEnemyAttacking && target && target == localPlayer)
        {
            HitTarget();
        }
        if (isControllable && IsAlive)
        {
            Decide(localPlayer);
        }
    }

    #endregion

    void HitTarget()
    {
        hitTimer -= Time.deltaTime;
        if (hitTimer > 0)
        {
            return;
        }
        hitTimer = attackInterval;
        if (!target.isInvincible && target.State != Constants.PlayerState.kPlayerDead)
        {
            GameController.SharedController().uiController.uIHandler.gameUI.ReduceHealth(damage);
        }
    }

    void Decide(KTPlayer localPlayer)
    {
        switch (State)
        {
            case Constants.EnemyState.kEnemyIdle:
            case Constants.EnemyState.kEnemyFree:
                if (localPlayer && localPlayer.State != Constants.PlayerState.kPlayerDead && Distance(transform, localPlayer.transform) <= provokeRange)
                {
                    Provoked(localPlayer, false);
                }
                break;
            case Constants.EnemyState.kEnemyRunning:
                if (!target || target.State == Constants.PlayerState.kPlayerDead || (!isForcedProvoke && Distance(transform, target.transform) > safeRange))
                {
                    Send(onBecomeSafe, Actions.BecomeSafe);
                }
                else if (canAttack && Distance(transform, target.transform) <= attackRange)
                {
                    hitTimer = 0;
                    Send(onAttack, Actions.Attack);
                }
                else if (canMove)
                {
                    Vector3 goal = new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z);
                    transform.LookAt(goal);
                    transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
                }
                break;
            case Constants.EnemyState.kEnemyAttacking:
                if (!target || target.State == Constants.PlayerState.kPlayerDead)
                {
                    Send(onBecomeSafe, Actions.BecomeSafe);
                }
                else if (Distance(transform, target.transform) > attackRange)
                {
                    Send(onEndAttack, Actions.EndAttack);
                }
                break;
        }
    }

    static void Send(Action networked, Action local)
    {
        if (networked != null)
        {
            networked();
        }
        else
        {
            local();
        }
    }

    #region Public methods

    public void Provoked(KTPlayer player, bool isForced)
    {
        if (!IsAlive)
        {
            return;
        }
        if (onProvoked == null)
        {
            Actions.Provoked(player, isForced);
        }
        else if (Time.time - lastProvokeRequest >= 1f)
        {
            // Online the provocation waits for an ownership transfer, so it is asked once a second.
            lastProvokeRequest = Time.time;
            onProvoked(player, isForced);
        }
    }

    /// <summary>
    /// A blow or spell of a player: it provokes the enemy and costs it health.
    /// </summary>
    public void TakeHit(int damage, KTPlayer attacker)
    {
        if (!IsAlive || (isColliderTriggerEnemy && !canColliderTriggerEnemyBeAttacked))
        {
            return;
        }
        if (State == Constants.EnemyState.kEnemyIdle || State == Constants.EnemyState.kEnemyFree)
        {
            Provoked(attacker, false);
        }
        if (onApplyDamage != null)
        {
            PhotonView view = attacker.GetComponent<PhotonView>();
            onApplyDamage(damage, view ? view.viewID : -1);
        }
        else
        {
            Actions.ApplyDamage(damage, true);
        }
    }

    public void Remove(bool isEaten)
    {
        if (onRemove != null)
        {
            onRemove(isEaten);
        }
        else
        {
            Actions.Remove(isEaten);
        }
    }

    public void NotifyDeath()
    {
        if (onDeath != null)
        {
            onDeath(this);
        }
    }

    public void EnableComponents(bool enableMovement, bool enableAttack)
    {
        canMove = enableMovement;
        canAttack = enableAttack;
    }

    public void PlayIdleAnimation()
    {
        Animate("Idle");
    }

    public void Animate(string trigger)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator)
        {
            animator.SetTrigger(trigger);
        }
    }

    #endregion
}
