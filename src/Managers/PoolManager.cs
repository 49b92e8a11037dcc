	/*
	 * Keeps one static table of prefab pools, keyed by PrefabName, and sends spawn and despawn
	 * calls to the matching PrefabPool. AddPrefabPool sets the clones' parent and runs the pool's
	 * Awake before registering it. Every PoolManager instance shares the table, and it is emptied
	 * on each level load. Objects with no registered pool fall back to Instantiate or Destroy,
	 * while Spawn by name returns null.
	 */
	using UnityEngine;
using System.Collections.Generic;

namespace Managers {
	
public class PoolManager : MonoBehaviour {
	
	static Dictionary<string, PrefabPool> pools = new Dictionary<string, PrefabPool>();

	void OnLevelWasLoaded(){
		// After this, PoolExists is false for every name until pools are added again, so
		// Spawn(name) returns null and Despawn destroys.
		pools.Clear();
	}
	
	/// <summary>
	/// The GameObject must carry a PoolObject; Dictionary.Add throws ArgumentException if a pool
	/// with the same PrefabName is already registered. Its clones are kept under this manager.
	/// </summary>
	public void AddPrefabPool(GameObject go){
		PrefabPool pp    = new PrefabPool();
		pp.prefab        = go.GetComponent<PoolObject>();
		pp.parent        = gameObject;
		pp.Awake();
		pools.Add(pp.prefab.PrefabName, pp);
	}
	
	/// <summary>
	/// Takes a pool that is already configured and parents its clones under go instead of this
	/// manager.
	/// </summary>
	public void AddPrefabPool(PrefabPool pp, GameObject go){
		pp.parent = go;
		pp.Awake();
		pools.Add(pp.prefab.PrefabName, pp);
	}
	
	public static bool PoolExists(string name){
		return (pools.ContainsKey(name));
	}
	
	public static bool PoolExists(GameObject go){
		PoolObject p = go.GetComponent<PoolObject>();
		return (p != null && pools.ContainsKey(p.PrefabName));
	}
	
	public GameObject Spawn(string name){
		PrefabPool pp;
		if (pools.TryGetValue(name, out pp)){
        return pp.Spawn();
		}
		return null;
    }
	
	public GameObject Spawn(string name, float timer){
		PrefabPool pp;
		if (pools.TryGetValue(name, out pp)){
        return pp.Spawn(timer);
		}
		return null;
    }
	
	public GameObject Spawn(GameObject go){
		PoolObject pObj = go.GetComponent<PoolObject>();
		
		if(pObj != null && PoolExists(pObj.PrefabName)){
			return pools[pObj.PrefabName].Spawn();
		}
		return (Instantiate(go) as GameObject);
		
	}
	
	public void Despawn(GameObject go){
		
		if (go == null) {
			return;
		}
		
		PoolObject pObj = go.GetComponent<PoolObject>();
		
		if(pObj == null || !PoolExists(pObj.PrefabName)){
			Destroy(go);
		} else {
			pools[pObj.PrefabName].Despawn(go);
		}
	}
	
	public void Despawn(GameObject go, float timer){
		
		if (go == null) {
			return;
		}
		
		PoolObject pObj = go.GetComponent<PoolObject>();
		
		if(pObj == null || !PoolExists(pObj.PrefabName)){
			Destroy(go);
		} else {
			pools[pObj.PrefabName].Despawn(go, timer);
		}
	}

}


}
