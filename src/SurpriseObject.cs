/*
 * A pickup that carries a SurpriseData. Init stores the data and activates the object, and
 * OnEnable then registers a minimap icon and drops the object onto terrain below it. Collect acts
 * only once: it removes the icon, particles and collider, plays a sound and applies the effect
 * chosen by data.type. The effects change hunger, grant a magic item, spawn a free-points Nymph,
 * or spawn a random enemy.
 */
using UnityEngine;

public class SurpriseObject : MonoBehaviour
{
    /// <summary>
    /// Guards Collect so that later touches do nothing.
    /// </summary>
    bool isCollected;
    SurpriseData data;

    private void OnEnable()
    {
        // Without data the object is left where it is and gets no minimap icon, so an object
        // enabled before Init is not placed.
        if(data != null)
        {
            if(GetComponent<MiniMapItemPlacer>())
            {
                GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
            }

            RaycastHit hitInfo;
            Ray ray = new Ray(transform.position, Vector3.down);

            // Casts straight down from the current position. Only a hit tagged Terrain moves the
            // object; any other hit, or a miss, leaves it where it is.
            if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
            {
                if (hitInfo.transform.CompareTag("Terrain"))
                {
                    // Raises the object by half its box height above the hit point. With a
                    // collider centred on the pivot the box sits on the ground, so a height of 1
                    // puts its centre 0.5 above the hit.
                    transform.position = hitInfo.point + new Vector3(0, GetComponent<BoxCollider>().size.y / 2, 0);
                }
            }
        }
    }

    public void Collect()
    {
        if(!isCollected)
        {
            isCollected = true;

            if (GetComponent<MiniMapItemPlacer>())
            {
                GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
            }

            if (GetComponent<ParticleSystem>())
            {
                // Only the ParticleSystem component is destroyed, not the object.
                Destroy(GetComponent<ParticleSystem>());
            }

            GameController.SharedController().soundManager.PlayTouchQuestionMarkSound();
            // Turning the collider off stops further contacts once the item is collected.
            GetComponent<BoxCollider>().enabled = false;

            // Requires that Init has run, because data is dereferenced here.
            switch(data.type)
            {
                case SurpriseItemType.kFillHunger:
                    GameController.SharedController().uiController.RefillHunger();
                    GameController.SharedController().ShowAchNotification("饥饿度满了!", 10);
                    break;
                case SurpriseItemType.kDepleteHunger:
                    GameController.SharedController().uiController.DepleteHunger();
                    GameController.SharedController().ShowAchNotification("饥饿度耗尽!", 10);
                    break;
                case SurpriseItemType.kFreePoints:
                    // The spawned Nymph goes under the same parent at this position and keeps the
                    // prefab's local scale; data.val becomes the points it carries.
                    Nymph nymph = Instantiate(data.nymph, transform.parent);
                    nymph.transform.localScale = data.nymph.transform.localScale;
                    nymph.transform.position = transform.position;
                    nymph.freePoints = data.val;
                    break;
                case SurpriseItemType.kEnemyGiant:
                    // The int overload of Random.Range excludes its upper bound, so any entry in
                    // enemies can be picked; the array must not be empty.
                    Enemy enemyPrefab = data.enemies[Random.Range(0, data.enemies.Length)];
                    Enemy enemy = Instantiate(enemyPrefab, transform.parent);
                    enemy.transform.localScale = enemyPrefab.transform.localScale;
                    enemy.transform.position = transform.position;
                    enemy.isColliderTriggerEnemy = true;
                    enemy.canColliderTriggerEnemyBeAttacked = true;
                    GameController.SharedController().ShowAchNotification("领主的攻击!", 10);
                    break;
                case SurpriseItemType.kMagicFireball:
                    // Each magic type grants its item through the UI controller's purchase method
                    // with true, rather than spawning an object.
                    GameController.SharedController().uiController.PurchaseFireball(true);
                    GameController.SharedController().ShowAchNotification("你获得了魔法=>火球", 10);
                    break;
                case SurpriseItemType.kMagicIceball:
                    GameController.SharedController().uiController.PurchaseIceBall(true);
                    GameController.SharedController().ShowAchNotification("你获得了魔法=>冰球", 10);
                    break;
                case SurpriseItemType.kMagicInvincibility:
                    GameController.SharedController().uiController.PurchaseInvicibility(true);
                    GameController.SharedController().ShowAchNotification("你获得了魔法=>无敌!", 10);
                    break;
                case SurpriseItemType.kMagicThunderbolt:
                    GameController.SharedController().uiController.PurchaseLightening(true);
                    GameController.SharedController().ShowAchNotification("你获得了魔法=>闪电", 10);
                    break;
                // Types without a case still play the sound and do the cleanup, but have no
                // further effect.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Activating the object triggers OnEnable, which now sees data and places the object. If the
    /// object is already active, OnEnable does not run again.
    /// </summary>
    public void Init(SurpriseData data)
    {
        this.data = data;
        gameObject.SetActive(true);   
    }
}
