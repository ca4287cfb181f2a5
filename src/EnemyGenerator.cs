using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the offline world stocked: Init puts maxEnemies enemies at the spawn points, and each one
/// that dies is replaced after respawnDelay seconds until generation stops.
/// </summary>
public class EnemyGenerator : MonoBehaviour
{
    public Enemy[] enemyPrefabs;
    public Transform[] spawnPoints;
    public int maxEnemies = 6;
    public float respawnDelay = 10f;

    readonly List<Enemy> generated = new List<Enemy>();
    bool isGenerating;
    int nextSpawnPoint;

    public void Init()
    {
        isGenerating = true;
        for (int i = 0; i < maxEnemies; i++)
        {
            Generate();
        }
    }

    void Generate()
    {
        if (!isGenerating)
        {
            return;
        }
        Enemy prefab = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];
        Transform point = spawnPoints[nextSpawnPoint++ % spawnPoints.Length];
        Enemy enemy = Instantiate(prefab, point.position, point.rotation);
        generated.Add(enemy);
        // Offline enemies act on their own, so their network parts go, as the player's do.
        Destroy(enemy.GetComponent<NetworkEnemy>());
        Destroy(enemy.GetComponent<PhotonView>());
    }

    /// <summary>
    /// Only an enemy of this generator's is replaced; bosses, clans and giants are not.
    /// </summary>
    public void ReduceEnemies(Enemy enemy)
    {
        if (isGenerating && generated.Remove(enemy))
        {
            Invoke("Generate", respawnDelay);
        }
    }

    public void StopGeneration()
    {
        isGenerating = false;
        CancelInvoke("Generate");
    }
}
