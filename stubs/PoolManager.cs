// Stand-in for PoolManager (PathologicalGames): named SpawnPools that reuse despawned instances of
// their prefabs. Spawned instances get OnSpawned(pool) and despawned ones OnDespawned(pool) by message.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The live SpawnPools by name.</summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
        private readonly Dictionary<string, List<Action<SpawnPool>>> onCreated = new Dictionary<string, List<Action<SpawnPool>>>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool = Find(poolName);
                if (pool == null) throw new KeyNotFoundException("A SpawnPool named '" + poolName + "' was not found.");
                return pool;
            }
        }

        /// <summary>Runs at once if the pool exists, else once when a pool of that name is created.</summary>
        public void AddOnCreatedDelegate(string poolName, Action<SpawnPool> createdDelegate)
        {
            SpawnPool pool = Find(poolName);
            if (pool != null)
            {
                createdDelegate(pool);
                return;
            }
            List<Action<SpawnPool>> list;
            if (!onCreated.TryGetValue(poolName, out list)) onCreated[poolName] = list = new List<Action<SpawnPool>>();
            list.Add(createdDelegate);
        }

        /// <summary>A destroyed pool counts as missing.</summary>
        private SpawnPool Find(string poolName)
        {
            SpawnPool pool;
            if (poolName == null || !pools.TryGetValue(poolName, out pool)) return null;
            if (pool == null)
            {
                pools.Remove(poolName);
                return null;
            }
            return pool;
        }

        internal void Add(SpawnPool pool)
        {
            SpawnPool old = Find(pool.poolName);
            if (old != null && old != pool) Debug.LogWarning("A SpawnPool named '" + pool.poolName + "' already exists; the new one replaces it.");
            pools[pool.poolName] = pool;

            List<Action<SpawnPool>> list;
            if (!onCreated.TryGetValue(pool.poolName, out list)) return;
            onCreated.Remove(pool.poolName);
            foreach (Action<SpawnPool> d in list)
            {
                // Delegates of components that have been destroyed since (an old world) are dropped.
                UnityEngine.Object owner = d.Target as UnityEngine.Object;
                if (!ReferenceEquals(owner, null) && owner == null) continue;
                d(pool);
            }
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool current;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out current) && ReferenceEquals(current, pool)) pools.Remove(pool.poolName);
        }
    }

    /// <summary>The pool of one prefab: its spawned and despawned instances. Equal when the prefab is the same.</summary>
    public class PrefabPool
    {
        public Transform prefab;

        internal SpawnPool spawnPool;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        public override bool Equals(object obj)
        {
            PrefabPool other = obj as PrefabPool;
            return other != null && ReferenceEquals(other.prefab, prefab);
        }

        public override int GetHashCode()
        {
            return ReferenceEquals(prefab, null) ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(prefab);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        /// <summary>The prefab pools set up in the inspector; each is created in Awake.</summary>
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            foreach (PrefabPool pp in _perPrefabPoolOptions.ToArray())
            {
                if (pp != null && GetPrefabPool(pp.prefab) == null) CreatePrefabPool(pp);
            }
            PoolManager.Pools.Add(this);
        }

        void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null)
            {
                Debug.LogWarning("SpawnPool " + poolName + ": prefab '" + prefabPool.prefab.name + "' already has a PrefabPool.");
                return;
            }
            prefabPool.spawnPool = this;
            prefabPools.Add(prefabPool);
        }

        /// <summary>Spawns the pooled prefab of that name at the origin; null (with an error) when there is none.</summary>
        public Transform Spawn(string prefabName)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.prefab != null && pp.prefab.name == prefabName) return Spawn(pp.prefab);
            }
            Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "' is pooled.");
            return null;
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Reuses a despawned instance of the prefab or instantiates one under the pool, places it,
        /// activates it and sends it OnSpawned(this pool). An unpooled prefab gets a PrefabPool.
        /// </summary>
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null)
            {
                pp = new PrefabPool(prefab);
                CreatePrefabPool(pp);
            }
            pp.spawned.RemoveAll(t => t == null);
            pp.despawned.RemoveAll(t => t == null);

            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
            }
            else
            {
                inst = UnityEngine.Object.Instantiate(prefab);
                inst.SetParent(transform, false);
            }
            pp.spawned.Add(inst);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public T Spawn<T>(T prefab) where T : Component
        {
            return Spawn(prefab, Vector3.zero, Quaternion.identity);
        }

        /// <summary>Spawns the component's GameObject and returns the same component of the instance.</summary>
        public T Spawn<T>(T prefab, Vector3 pos, Quaternion rot) where T : Component
        {
            Transform inst = Spawn(prefab.transform, pos, rot);
            return inst == null ? null : inst.GetComponent<T>();
        }

        /// <summary>Sends OnDespawned(this pool), deactivates the instance and keeps it under the pool for reuse.</summary>
        public void Despawn(Transform instance)
        {
            PrefabPool pp = SpawnedBy(instance);
            if (pp == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool.");
                return;
            }
            pp.spawned.RemoveAll(t => ReferenceEquals(t, instance));
            if (instance == null) return;
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (instance.parent != transform) instance.SetParent(transform, false);
            pp.despawned.Add(instance);
        }

        /// <summary>Despawns after seconds of game time, if the instance is still out then.</summary>
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfter(instance, seconds));
        }

        private IEnumerator DespawnAfter(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && SpawnedBy(instance) != null) Despawn(instance);
        }

        /// <summary>The prefab pool the instance is out from (by reference: destroyed objects all equal null).</summary>
        private PrefabPool SpawnedBy(Transform instance)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (pp.spawned.Exists(t => ReferenceEquals(t, instance))) return pp;
            }
            return null;
        }

        private PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pp in prefabPools)
            {
                if (ReferenceEquals(pp.prefab, prefab)) return pp;
            }
            return null;
        }
    }
}
