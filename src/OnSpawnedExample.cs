/*
 * Logs the object's name and the pool's name when a SpawnPool sends OnSpawned or OnDespawned to
 * this object as it is spawned or despawned.
 */
using UnityEngine;

public class OnSpawnedExample : MonoBehaviour {

	void OnSpawned(PathologicalGames.SpawnPool pool) {
		Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.", this.name, pool.poolName));
	}

	void OnDespawned(PathologicalGames.SpawnPool pool) {
		Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.", this.name, pool.poolName));
	}

}
