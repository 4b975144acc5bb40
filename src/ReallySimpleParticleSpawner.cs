using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour {

	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1;

	// Use this for initialization
	void Start () {
		StartCoroutine(ParticleSpawner());
	}

	IEnumerator ParticleSpawner() {
		while(true) {
			// The pool is looked up by name on every pass, so a missing pool fails at that spawn
			// rather than in Start.
			PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation);		// Spawn a ParticleSystem

			yield return new WaitForSeconds(spawnInterval);											// Wait so we can see the instances
		}
	}
}
