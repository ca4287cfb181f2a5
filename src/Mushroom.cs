/*
 * Edible pickup worth 1000. While a Player-tagged collider is inside the trigger, that player's
 * KTPlayer is told to prepare to eat it, again on every OnTriggerStay; leaving cancels the eat and
 * hides the eat button. Eat awards currency and game data, plays a sound, removes the minimap
 * entry and destroys the mushroom.
 */
using UnityEngine;
using DG.Tweening;

public class Mushroom : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // A Player-tagged collider must carry KTPlayer on the same object, or this throws.
            other.GetComponent<KTPlayer>().PrepareToEat(this);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<KTPlayer>().PrepareToEat(this);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<KTPlayer>().EatComplete(false, null, this);
            GameController.SharedController().uiController.ShowEatButton(false);
        }
    }

    public void Eat()
    {
        Controller.UpdateCurrency(1000);
        GameController.SharedController().UpdateData(1000, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);
        GameController.SharedController().soundManager.PlayMushroomSound();

        if (GetComponent<bl_MiniMapItem>())
        {
            GetComponent<bl_MiniMapItem>().DestroyItem(true);
            Destroy(GetComponent<bl_MiniMapItem>());
        }

        CheckForEatQuestCompletion();

        Destroy(gameObject);
    }

    private void CheckForEatQuestCompletion()
    {

    }
}
