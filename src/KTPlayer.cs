using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's animal. It moves by the joystick through GameController.onMove (x turns, y runs),
/// attacks, jumps, double runs on stamina, eats and drinks, carries food, casts the spells, calls
/// its family and dies.
/// </summary>
public class KTPlayer : MonoBehaviour
{
    public PlayerSpawnPoint[] spawnPoints;
    public bool isInvincible;
    public Enemy eatingEnemy;
    /// <summary>familyMembers[i] is character slot i + 1 (mate, family, family_2).</summary>
    public List<Parent> familyMembers = new List<Parent>();
    public Parent cub;

    public float turnSpeed = 3f;
    public float doubleRunFactor = 2f;
    public float attackRange = 8f;
    public int attackDamage = 25;
    public float invincibilityDuration = 10f;
    public float helpRange = 30f;
    public float drinkRate = 0.3f;
    public float eatHealValue = 30f;
    public Vector3 carryOffset = new Vector3(0, 1, 2);
    public AudioClip runClip;

    Constants.PlayerState state = Constants.PlayerState.kPlayerIdle;
    Vector2 move;
    bool isDoubleRunning;
    bool isDrinking;
    Mushroom preparedMushroom;
    Food nearbyFood;
    Food carriedFood;
    Transform carriedFoodParent;
    Water nearbyWater;
    Parent playmate;
    AudioSource runSource;
    Animator animator;

    public Constants.PlayerState State { get { return state; } set { state = value; } }

    GameUI GameUI { get { return GameController.SharedController().uiController.uIHandler.gameUI; } }

    bool IsDead { get { return state == Constants.PlayerState.kPlayerDead; } }

    #region Unity methods

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        GameController.SharedController().onMove += OnMove;
        ShowFamily();
    }

    void OnDestroy()
    {
        if (GameController.SharedController())
        {
            GameController.SharedController().onMove -= OnMove;
        }
    }

    /// <summary>
    /// Runs forward by the joystick's y and turns by its x, while idle or running.
    /// </summary>
    void Update()
    {
        if (isDrinking)
        {
            GameUI.thirstSlider.IncrementSliderValue(drinkRate * Time.deltaTime);
        }
        if (state != Constants.PlayerState.kPlayerIdle && state != Constants.PlayerState.kPlayerRunning)
        {
            return;
        }
        if (move == Vector2.zero)
        {
            if (state == Constants.PlayerState.kPlayerRunning)
            {
                BecomeIdle();
            }
            return;
        }
        float speed = move.y;
        if (isDoubleRunning)
        {
            // Stamina drains while double running; an empty bar ends it.
            if (GameUI.DepleteStaminaBar())
            {
                speed *= doubleRunFactor;
            }
            else
            {
                EndDoubleRun();
            }
        }
        transform.Rotate(0, move.x * turnSpeed * Time.deltaTime, 0);
        transform.position += transform.forward * speed * Time.deltaTime;
        if (state != Constants.PlayerState.kPlayerRunning)
        {
            state = Constants.PlayerState.kPlayerRunning;
            Animate("Run");
            if (runSource)
            {
                runSource.Play();
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Touch(other.gameObject);
    }

    void OnCollisionEnter(Collision other)
    {
        Touch(other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        Untouch(other.gameObject);
    }

    void OnCollisionExit(Collision other)
    {
        Untouch(other.gameObject);
    }

    #endregion

    #region Contacts

    /// <summary>
    /// Water offers a drink, food offers eating and pick-up, a surprise is collected, a wise
    /// object gives its tip and a parent becomes the playmate that may join the family.
    /// </summary>
    void Touch(GameObject other)
    {
        if (IsDead)
        {
            return;
        }
        Water water = other.GetComponent<Water>();
        if (water)
        {
            nearbyWater = water;
            GameUI.ShowDrinkButton(true);
        }
        Food food = other.GetComponent<Food>();
        if (food && food != carriedFood)
        {
            nearbyFood = food;
            GameUI.ShowEatButton(true);
            GameUI.ShowPickUpButton(carriedFood == null);
        }
        if (other.GetComponent<SurpriseObject>())
        {
            other.GetComponent<SurpriseObject>().Collect();
        }
        if (other.GetComponent<WiseObject>())
        {
            other.GetComponent<WiseObject>().PresentTip();
        }
        if (other.GetComponent<Parent>())
        {
            playmate = other.GetComponent<Parent>();
        }
    }

    void Untouch(GameObject other)
    {
        if (nearbyWater && other == nearbyWater.gameObject)
        {
            // Hiding the drink button also ends the drink.
            GameUI.ShowDrinkButton(false);
            nearbyWater = null;
        }
        if (nearbyFood && other == nearbyFood.gameObject)
        {
            nearbyFood = null;
            GameUI.ShowEatButton(false);
            GameUI.ShowPickUpButton(false);
        }
    }

    #endregion

    #region Actions

    public void Attack()
    {
        if (IsDead)
        {
            return;
        }
        Animate("Attack");
        HarmEnemies(transform.position + transform.forward * attackRange * 0.5f, attackRange * 0.5f, attackDamage);
    }

    public void Jump()
    {
        if (!IsDead)
        {
            Animate("Jump");
        }
    }

    public void StartDoubleRun()
    {
        isDoubleRunning = !IsDead;
    }

    public void EndDoubleRun()
    {
        isDoubleRunning = false;
    }

    /// <summary>
    /// Holding eat or drink: the player stops; near water, drinking refills thirst until EndDrink.
    /// </summary>
    public void StartDrink(bool isEating)
    {
        if (state != Constants.PlayerState.kPlayerIdle && state != Constants.PlayerState.kPlayerRunning)
        {
            return;
        }
        state = isEating ? Constants.PlayerState.kPlayerEating : Constants.PlayerState.kPlayerDrinking;
        StopRunningSound();
        Animate(isEating ? "Eat" : "Drink");
        if (!isEating && nearbyWater)
        {
            isDrinking = true;
            nearbyWater.StartDrink();
        }
    }

    public void EndDrink()
    {
        if (isDrinking)
        {
            isDrinking = false;
            nearbyWater.EndDrink();
        }
        if (state == Constants.PlayerState.kPlayerEating || state == Constants.PlayerState.kPlayerDrinking)
        {
            BecomeIdle();
        }
    }

    /// <summary>
    /// Offers the eat button for a mushroom; it is shown again only if something hid it.
    /// </summary>
    public void PrepareToEat(Mushroom mushroom)
    {
        if (IsDead)
        {
            return;
        }
        if (preparedMushroom != mushroom || !GameUI.eatButton.gameObject.activeSelf)
        {
            preparedMushroom = mushroom;
            GameUI.ShowEatButton(true);
        }
    }

    /// <summary>
    /// A full eat bar eats what is offered: a mushroom, a dead enemy (hunger refilled and some
    /// health back) or food (hunger refilled). Not complete: leaving the mushroom cancels it.
    /// </summary>
    public void EatComplete(bool isComplete, Food food, Mushroom mushroom)
    {
        if (!isComplete)
        {
            if (preparedMushroom == mushroom)
            {
                preparedMushroom = null;
            }
            return;
        }
        GameController controller = GameController.SharedController();
        if (preparedMushroom)
        {
            preparedMushroom.Eat();
            preparedMushroom = null;
        }
        else if (eatingEnemy)
        {
            Enemy enemy = eatingEnemy;
            eatingEnemy = null;
            enemy.Remove(true);
            controller.uiController.RefillHunger();
            controller.HealPlayer(eatHealValue);
        }
        else if (food || nearbyFood)
        {
            Food eaten = food ? food : nearbyFood;
            nearbyFood = null;
            eaten.EatFood();
            if (!eaten.GetComponent<NetworkFood>())
            {
                Destroy(eaten.gameObject);
            }
            controller.uiController.RefillHunger();
            GameUI.ShowPickUpButton(false);
        }
        GameUI.ShowEatButton(false);
    }

    public void SetEatingEnemyBeEaten(bool canBeEaten)
    {
        if (eatingEnemy.GetComponent<NetworkEnemy>())
        {
            eatingEnemy.GetComponent<NetworkEnemy>().SetCanBeEaten(canBeEaten);
        }
        else if (eatingEnemy.GetComponent<EnemyEatTransform>())
        {
            eatingEnemy.GetComponent<EnemyEatTransform>().SetCanBeEaten(canBeEaten);
        }
    }

    public void CheckForOwnershipForOnlineGame()
    {
        if (eatingEnemy && eatingEnemy.GetComponent<NetworkEnemy>())
        {
            eatingEnemy.GetComponent<NetworkEnemy>().CheckAndRequestOwnership();
        }
    }

    /// <summary>
    /// The food touched is carried in front of the player.
    /// </summary>
    public void PickedUpFood()
    {
        if (!nearbyFood)
        {
            return;
        }
        carriedFood = nearbyFood;
        nearbyFood = null;
        carriedFoodParent = carriedFood.transform.parent;
        carriedFood.RequestOwnership();
        carriedFood.Pick();
        carriedFood.transform.SetParent(transform, false);
        carriedFood.transform.localPosition = carryOffset;
    }

    public void DroppedFood()
    {
        if (!carriedFood)
        {
            return;
        }
        carriedFood.transform.SetParent(carriedFoodParent, true);
        carriedFood.Drop();
        carriedFood = null;
    }

    public void Howl()
    {
        Animate("Howl");
    }

    /// <summary>
    /// Online, the player is asked to respawn a little later.
    /// </summary>
    public void Die(int attackerId)
    {
        state = Constants.PlayerState.kPlayerDead;
        move = Vector2.zero;
        isDoubleRunning = false;
        isDrinking = false;
        StopRunningSound();
        Animate("Die");
        if (Controller.gameModeType == GameModeType.kOnlineContest)
        {
            Invoke("AskForRespawn", 2f);
        }
    }

    void AskForRespawn()
    {
        GameController.SharedController().AskForRespawn();
    }

    /// <summary>
    /// Back at a spawn point with full meters and health.
    /// </summary>
    public void OnlineRespawn()
    {
        BecomeIdle();
        if (spawnPoints != null && spawnPoints.Length > 0)
        {
            transform.position = spawnPoints[Random.Range(0, spawnPoints.Length)].transform.position + new Vector3(0f, 2f, 0f);
        }
        GameController.SharedController().uiController.InitializeHealth(Controller.GetStrength());
        GameUI.thirstSlider.Init(1);
        GameUI.hungerSlider.Init(1);
        if (GetComponent<NetworkCharacter>())
        {
            GetComponent<NetworkCharacter>().Respawned();
        }
    }

    public void BecomeIdle()
    {
        state = Constants.PlayerState.kPlayerIdle;
        move = Vector2.zero;
        StopRunningSound();
        Animate("Idle");
    }

    public void JumpAndPlay()
    {
        state = Constants.PlayerState.kPlayerPlaying;
        move = Vector2.zero;
        StopRunningSound();
        Animate("JumpAndPlay");
    }

    /// <summary>
    /// The play with a parent is over: its slot joins the family, and that slot's member comes to
    /// the player and can be called.
    /// </summary>
    public void StopJumpAndPlay()
    {
        BecomeIdle();
        if (playmate && !Controller.IsFamilyFriend(playmate.parentIndex))
        {
            Controller.AddFamilyMember(playmate.parentIndex);
            ShowFamily();
            GameController.SharedController().ShowFamilyAlert();
        }
        playmate = null;
    }

    public void StartHighFly()
    {
        Animate("Fly");
    }

    public void EndHighFly()
    {
        Animate("Land");
    }

    public void StopRunningSound()
    {
        if (runSource)
        {
            runSource.Stop();
        }
    }

    /// <summary>
    /// The running sound, at the effects volume.
    /// </summary>
    public IEnumerator SetupStartingSound()
    {
        yield return null;
        runSource = gameObject.AddComponent<AudioSource>();
        runSource.playOnAwake = false;
        runSource.loop = true;
        runSource.clip = runClip;
        runSource.volume = Controller.GetSFXValue();
    }

    void OnMove(Vector2 value)
    {
        move = value;
    }

    void Animate(string trigger)
    {
        if (animator)
        {
            animator.SetTrigger(trigger);
        }
    }

    #endregion

    #region Family

    /// <summary>
    /// Each slot's member is with the player, in its chosen look, once that slot is family, and
    /// hidden before; with any family the call button shows.
    /// </summary>
    void ShowFamily()
    {
        for (int i = 0; i < familyMembers.Count; i++)
        {
            familyMembers[i].gameObject.SetActive(Controller.IsFamilyFriend(i + 1));
            familyMembers[i].UpdateTexture();
            familyMembers[i].UpdateTatoo();
        }
        if (familyMembers.Any(member => member.gameObject.activeSelf))
        {
            GameUI.EnableCallButton();
        }
    }

    /// <summary>
    /// With no family present, kHelpNoFamily; with no live enemy near, kHelpNoEnemy; else the
    /// family comes to the player's side.
    /// </summary>
    public Constants.HelpState CallFamilyMembers()
    {
        List<Parent> present = familyMembers.Where(member => member.gameObject.activeSelf).ToList();
        if (present.Count == 0)
        {
            return Constants.HelpState.kHelpNoFamily;
        }
        bool isEnemyNear = FindObjectsOfType<Enemy>().Any(e => e.IsAlive && Enemy.Distance(e.transform, transform) <= helpRange);
        if (!isEnemyNear)
        {
            return Constants.HelpState.kHelpNoEnemy;
        }
        for (int i = 0; i < present.Count; i++)
        {
            present[i].transform.position = transform.TransformPoint(new Vector3(3f * (i + 1), 0f, -2f));
        }
        return Constants.HelpState.kHelpOn;
    }

    #endregion

    #region Magic

    public void ApplyInvincibility()
    {
        isInvincible = true;
        CancelInvoke("EndInvincibility");
        Invoke("EndInvincibility", invincibilityDuration);
    }

    void EndInvincibility()
    {
        isInvincible = false;
    }

    public void ThrowIceBall()
    {
        HarmEnemies(transform.TransformPoint(Vector3.forward * 10f), 10f, 30);
    }

    public void ThrowFireball()
    {
        HarmEnemies(transform.TransformPoint(Vector3.forward * 10f), 10f, 50);
    }

    public void ApplyThunderbolt()
    {
        HarmEnemies(transform.position, 30f, 60);
    }

    public void ApplyPoison()
    {
        HarmEnemies(transform.position, 20f, 40);
    }

    public void ApplyPlasma()
    {
        HarmEnemies(transform.TransformPoint(Vector3.forward * 15f), 15f, 70);
    }

    public void ApplySuper()
    {
        HarmEnemies(transform.position, 40f, 100);
    }

    public void ApplyHealth()
    {
        GameController.SharedController().RefillEnergy();
    }

    void HarmEnemies(Vector3 center, float radius, int damage)
    {
        foreach (Enemy enemy in FindObjectsOfType<Enemy>())
        {
            if (Enemy.Distance(enemy.transform.position, center) <= radius)
            {
                enemy.TakeHit(damage, this);
            }
        }
    }

    #endregion

    #region Looks

    public void UpdateMaterial(int character)
    {
        SetSkin(BodyRenderers(), Controller.GetTextureIndex(character));
    }

    public void UpdateTatoo(int character)
    {
        SetTatoo(BodyRenderers(), Controller.GetTatooIndex(character));
    }

    /// <summary>
    /// The player's own renderers: the family members beside it wear their own looks.
    /// </summary>
    public Renderer[] BodyRenderers()
    {
        Renderer[] members = familyMembers.SelectMany(member => member.myRenderer).ToArray();
        return GetComponentsInChildren<SkinnedMeshRenderer>(true).Where(r => !members.Contains(r)).ToArray();
    }

    /// <summary>
    /// Puts the skin texture of that index on each renderer's first material.
    /// </summary>
    public static void SetSkin(Renderer[] renderers, int textureIndex)
    {
        Texture texture = Resources.Load<Texture>("SkinTextures/SkinTexture_" + textureIndex);
        foreach (Renderer r in renderers)
        {
            r.material.mainTexture = texture;
        }
    }

    /// <summary>
    /// Puts the tattoo of that index on each renderer's second material.
    /// </summary>
    public static void SetTatoo(Renderer[] renderers, int tatooIndex)
    {
        Texture texture = Resources.Load<Texture>("TatooTextures/Tatoo_" + tatooIndex);
        foreach (Renderer r in renderers)
        {
            if (r.materials.Length > 1)
            {
                r.materials[1].mainTexture = texture;
            }
        }
    }

    #endregion
}
