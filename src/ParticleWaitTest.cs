using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;

	//---------------------------------------

	IEnumerator Start()
	{
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
		

		// We save the reference values because accessing the prefab's fields     
		// after it has been unpooled could cause an error
		Transform prefab = particleSystemPrefab.transform;
		Vector3 prefabXform = prefab.position;
		Quaternion prefabRot = prefab.rotation; 

		// Loops forever. The coroutine ends only when this GameObject is deactivated or destroyed.
		while(true)
		{
			// EXAMPLES ---------------------------------

			// Example: Spawn and wait for the ParticleEmitter to finish using this
			yield return new WaitForSeconds(spawnInterval);
			// IsAlive(true) also counts child systems. Polling every 3 seconds means the next
			// example can start up to 3 seconds after the emitter has finished.
			ParticleSystem emitter = particlesPool.Spawn(particleSystemPrefab, prefabXform, prefabRot);
			
			while (emitter.IsAlive(true)) {
				yield return new WaitForSeconds(3);
			}
			
	
			// Example: Spawn and despawn
			ParticleSystem inst = particlesPool.Spawn(particleSystemPrefab, prefabXform, prefabRot);	// Spawn a new instance
			// The 2 second wait below matches this delay, so the instance is back in the pool
			// before the loop goes on.
			particlesPool.Despawn(inst.transform, 2);													// Call Despawn after a delay
			// Because Unity usually automatically destroys particle emitters, it won't take care of removing
			// Despawned instances from the SpawnPool's instances list.  Because of this the SpawnPool will
			// not truly destroy it.  SpawnPools should automatically remove instances that are Destroyed
			// before Unity automatically does it, so this is just an edge case.

			
			yield return new WaitForSeconds(2);


			// Example Spawn and don't despawn (autodespawn) 
			// Since it isn't restricted by the SpawnPool's poolSize, it could exceed it and spawn tons of
			// instances if left contiuously repeating.  When Unity automatically autodespawns the emitter 
				// the SpawnPool will automatically remove it from its instances list.
			particlesPool.Spawn(particleSystemPrefab, prefabXform, prefabRot);
		}
	}
}
