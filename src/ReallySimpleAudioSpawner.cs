using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour {

	public AudioSource prefab;
	public AudioSource musicPrefab;

	private SpawnPool pool;

	public float spawnInterval = 2;


	// Use this for initialization
	void Start () {
		// Expects a SpawnPool on this same GameObject. Both coroutines spawn from it.
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());

		//Music Example 
		if (musicPrefab != null) StartCoroutine(MusicSpawner());
	}


	/// <summary>
	/// Runs once. The first clip is despawned directly, and the next two are despawned by stopping
	/// the clip.
	/// </summary>
	IEnumerator MusicSpawner() {
		//----------------------
		// Example 1 
		//----------------------
		AudioSource music = pool.Spawn(musicPrefab);				// Spawn it. 
		yield return new WaitForSeconds(2);							// Wait 2 seconds
		pool.Despawn(music.transform);								// Despawn the clip
		

		yield return new WaitForSeconds(1);							// Wait 1 second

		//----------------------
		// Example 2 - Stopping the clip instead of despawning it
		//----------------------
		music = pool.Spawn(musicPrefab);							// Spawn it again
		yield return new WaitForSeconds(2);							// Wait 2 seconds
		music.Stop();												// Stop it, which despawns it because it has a "Despawn On Finished Clip" comp
		



		yield return new WaitForSeconds(1);							// Wait 1 second
		
		//----------------------
		// Example 3 - Spawning and stopping once more
		//----------------------
		music = pool.Spawn(musicPrefab);							// Spawn it again.
		yield return new WaitForSeconds(2);							// Wait 2 seconds

		music.Stop();												// Stop it, which despawns it because it has a "Despawn On Finished Clip" comp.
	}


	IEnumerator Spawner() {
		// Spawns one instance every spawnInterval seconds and never despawns it here, so instances
		// pile up unless the prefab despawns itself.
		while(true) {
			AudioSource inst = pool.Spawn(prefab, transform.position, transform.rotation);			// Spawn an AudioSource inst of prefab
			inst.pitch = Random.Range(0.7f, 1.4f);													// Use Random.Range to adjust the pitch just because we can
			
			// AUTO DESPAWNING:
			// You could add a "Despawn After Finished Clip" comp to the prefab so that it 
			// can be automatically despawned when complete.

			yield return new WaitForSeconds(spawnInterval);											// Wait so we can see the instances
		}
	}
}
