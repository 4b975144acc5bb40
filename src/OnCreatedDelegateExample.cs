using UnityEngine;
using PathologicalGames;

public class OnCreatedDelegateExample : MonoBehaviour
{

	public string poolName = "Shapes";

	// Use this for initialization
	void Awake()
	{
		// Registered in Awake so that RunMe is called with the pool named by poolName once that
		// pool exists.
		PathologicalGames.PoolManager.Pools.AddOnCreatedDelegate(poolName, RunMe);
	}

	//Some function that we want to call after the pool is made
	public void RunMe(SpawnPool pool) {
		Debug.Log("OnCreatedDelegateExample RunMe ran for pool " + pool.poolName);
	}

}
