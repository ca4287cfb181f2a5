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
        // Offline enemies act on their own, so their network parts go, as the player's do.
        Destroy(enemy.GetComponent<NetworkEnemy>());
        Destroy(enemy.GetComponent<PhotonView>());
    }

    public void ReduceEnemies(Enemy enemy)
    {
        if (isGenerating)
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
