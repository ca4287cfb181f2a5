/*
 * Places surprise pickups. In offline mode Init gives a random half of this object's child
 * SurpriseObjects one randomly picked SurpriseData entry each. SetupStartingMagicItem spawns up to
 * two magic pickups on the ground to the left and right of a player. SurpriseData holds the item
 * type plus the prefabs and value that some types need.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SurpriseData
{
    public SurpriseItemType type;
    /// <summary>
    /// enemies, nymph and val are only read by the enemy and free-points types in
    /// SurpriseObject.Collect.
    /// </summary>
    public Enemy[] enemies;
    public Nymph nymph;
    public int val;

    public SurpriseData(SurpriseItemType type)
    {
        this.type = type;
    }
}

public class SurpriseObjectController : MonoBehaviour
{
    public SurpriseObject surpriseObjPrefab;
    public SurpriseData[] surprisesData;

    public void Init()
    {
        if(Controller.gameModeType == GameModeType.kOffline)
        {
            // Half the children, rounded down: 7 children give 3 distinct indexes.
            int[] randomIndexes = GetRandomUniqueIndexes(transform.childCount, transform.childCount / 2);

            foreach (int index in randomIndexes)
            {
                // The same data entry may go to several children.
                SurpriseData data = surprisesData[Random.Range(0, surprisesData.Length)];
                transform.GetChild(index).GetComponent<SurpriseObject>().Init(data);
            }
        }
    }

    public int[] GetRandomUniqueIndexes(int maxRandomNumber, int maxArrayCount)
    {
        List<int> numbers = new List<int>();

        // Redraws until it has maxArrayCount distinct values in [0, maxRandomNumber);
        // maxArrayCount must not exceed maxRandomNumber, or the loop cannot finish.
        while (numbers.Count < maxArrayCount)
        {
            int rand = Random.Range(0, maxRandomNumber);
            while (numbers.Contains(rand))
            {
                rand = Random.Range(0, maxRandomNumber);
            }

            numbers.Add(rand);
        }

        return numbers.ToArray();
    }

    public void SetupStartingMagicItem(KTPlayer player)
    {
        // The offsets are in the player's local space, so they move, rotate and scale with the
        // player: 80 units to each side, 120 up and 10 forward.
        Vector3 playerLeftPosition = player.transform.TransformPoint(new Vector3(-80, 120, 10));
        Vector3 playerRightPosition = player.transform.TransformPoint(new Vector3(80, 120, 10));

        RaycastHit hitInfo;
        if (Physics.Raycast(playerLeftPosition, Vector3.down, out hitInfo))
        {
            playerLeftPosition = hitInfo.point;
        }
        else
        {
            // Vector3.zero marks a miss, so a real hit exactly at the world origin is also treated
            // as no ground.
            playerLeftPosition = Vector3.zero;
        }

        if (Physics.Raycast(playerRightPosition, Vector3.down, out hitInfo))
        {
            playerRightPosition = hitInfo.point;
        }
        else
        {
            playerRightPosition = Vector3.zero;
        }

        if (playerLeftPosition != Vector3.zero)
        {
            // Spawned half a unit above the hit point.
            SurpriseObject surpriseObj = Instantiate(surpriseObjPrefab, playerLeftPosition + new Vector3(0, 0.5f, 0), Quaternion.identity);
            AssignRandomMagicItem(surpriseObj);
        }

        if (playerRightPosition != Vector3.zero)
        {
            SurpriseObject surpriseObj = Instantiate(surpriseObjPrefab, playerRightPosition + new Vector3(0, 0.5f, 0), Quaternion.identity);
            AssignRandomMagicItem(surpriseObj);
        }
    }

    void AssignRandomMagicItem(SurpriseObject obj)
    {
        SurpriseItemType type = SurpriseItemType.kMagicFireball;
        // The values 0 to 19 split into four bands of five, so each magic type has a 25% chance;
        // for example, 12 picks invincibility.
        int rand = Random.Range(0, 20);

        if (rand < 5)
        {
            type = SurpriseItemType.kMagicFireball;
        }
        else if (rand < 10)
        {
            type = SurpriseItemType.kMagicIceball;
        }
        else if(rand < 15)
        {
            type = SurpriseItemType.kMagicInvincibility;
        }
        else
        {
            type = SurpriseItemType.kMagicThunderbolt;
        }

        SurpriseData data = new SurpriseData(type);
        obj.Init(data);
    }
}
