/*
 * Spawns the room's enemies as Photon scene objects and registers each one with PhotonMatchMaker,
 * so that players who join later can be sent its state. GenerateEnemies places one giant at each
 * giant spawn point, then normal enemies at a random half of the surprise object spots.
 */
using System;

using UnityEngine;

public class NetworkEnemyGenerator : MonoBehaviour
{
	public int maxNormalEnemies;

	public Transform[] giantSpawnPoints;

	public Transform[] giantSpawnNearerPoints;

	private void GenerateGiantEnemies()
	{
		for (int i = 0; i < this.giantSpawnPoints.Length; i++)
		{
			Vector3 position = this.giantSpawnPoints[i].position;
			// Prefabs are chosen by index: point 0 gets Giant_1 and point 1 gets Giant_2, so each
			// point needs a matching prefab.
			GameObject giant = PhotonNetwork.InstantiateSceneObject("GiantBosses/Giant_" + (i + 1), position, Quaternion.identity, 0, null);
			PhotonMatchMaker.SharedInstance().AddEnemy(giant.GetComponent<NetworkEnemy>());
		}
	}

	private void GenerateNormalEnemies()
	{
		Transform spots = GameController.SharedController().surpriseObjectController.transform;
		// Draws half the spots by integer division: 10 spots give 5 unique indexes, and 7 give 3.
		int[] randomUniqueIndexes = GameController.SharedController().surpriseObjectController.GetRandomUniqueIndexes(spots.childCount, spots.childCount / 2);
		for (int i = 0; i < randomUniqueIndexes.Length; i++)
		{
			Transform child = spots.GetChild(randomUniqueIndexes[i]);
			// Only spots that are inactive receive an enemy, so an already active spot is skipped
			// and fewer than half may spawn.
			if (!child.gameObject.activeSelf)
			{
				child.gameObject.SetActive(true);
				if (child.GetComponent<ParticleSystem>())
				{
					Destroy(child.GetComponent<ParticleSystem>());
				}
				Vector3 position = child.position;
				// Range with int arguments excludes the upper bound, so enemyNumber runs from 1 to
				// maxNormalEnemies.
				int enemyNumber = UnityEngine.Random.Range(0, this.maxNormalEnemies) + 1;
				GameObject enemy = PhotonNetwork.InstantiateSceneObject("NormalEnemies/Enemy_" + enemyNumber, position, Quaternion.identity, 0, null);
				PhotonMatchMaker.SharedInstance().AddEnemy(enemy.GetComponent<NetworkEnemy>());
			}
		}
	}

	public void GenerateEnemies()
	{
		this.GenerateGiantEnemies();
		this.GenerateNormalEnemies();
	}
}
