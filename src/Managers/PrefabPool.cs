/*
 * Holds idle clones of one PoolObject prefab on a stack, handing them out and taking them back.
 * Awake must run first: it creates the stack and instantiates preAlloc clones under parent.
 * spawnCount counts the clones handed out. With hardLimit set, both allocation and spawning stop
 * at limit. When cull is on, Poll destroys surplus idle clones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Managers {

[System.Serializable]
public class PrefabPool {
	public PoolObject  prefab;
	public int         preAlloc  = 8;
	public int         allocBlock= 1;
	public GameObject  parent;
	public bool        hardLimit = false;
	public int         limit     = 8;
	
	public  bool       cull      = false;
	public  int        cullAbove = 8;
	public  float      cullDelay = 10f;
	private float      timeOfLastCull = -float.MaxValue;
	private Stack<GameObject> pool;
	private  int spawnCount;
	
	public void Awake(){
		pool = new Stack<GameObject>(preAlloc);
		Allocate(preAlloc);
	}
	
	void Allocate(int count){
		// Clamps the batch to the room left. For example, limit 8 with 6 stored turns a request
		// for 5 into 2.
		if(hardLimit && (pool.Count + count > limit)){
			count = limit - pool.Count;
		}
		for (int i=0; i<count; i++){
			var clone    = Object.Instantiate(prefab.gameObject) as GameObject;
			clone.transform.parent = parent.transform;
			clone.name += i.ToString();
			pool.Push(clone);
		}
	}
	
	public GameObject Pop(){
		if( hardLimit && spawnCount >= limit ){
			return null;
		}
		if(pool.Count > 0) {
			spawnCount++; // only increment spawnCount when this is an allocated spawn.
			return pool.Pop();
		} 
		// The stack is empty, so it grows by allocBlock and tries again.
		Allocate(allocBlock);
		return Pop();
	}
	
	public void Push(GameObject go){
		// Once the stack already holds limit clones, the object is neither counted back nor
		// stored.
		if(hardLimit && pool.Count >= limit)  return;
		
		spawnCount = Mathf.Max(spawnCount - 1, 0);
		pool.Push(go);
	}
	
	public void Poll(){
		if(!cull || pool.Count <= cullAbove){
			return;
		}
		
		// Runs at most once per cullDelay seconds. Because timeOfLastCull starts at
		// -float.MaxValue, the first check passes.
		if(Time.time > timeOfLastCull + cullDelay){
			timeOfLastCull = Time.time;
			while (pool.Count > cullAbove){
				Object.Destroy(pool.Pop());
			}
		}
	}
	
	public GameObject Spawn(){
		GameObject go = Pop();
		if(go != null){
			go.GetComponent<PoolObject>().OnSpawn();
		}
		return go;
	}
	
	public GameObject Spawn(float timer){
		GameObject go = Pop();
		if(go != null){
			go.GetComponent<PoolObject>().OnSpawn(timer);
		}
		return go;
	}
	
	public void Despawn(GameObject go){
		PoolObject poolObj = go.GetComponent<PoolObject>();
		if(poolObj == null || poolObj.PrefabName != prefab.PrefabName){
			return;
		}
		poolObj.OnDespawn();
		Push(go);
	}
	
	public void Despawn(GameObject go, float timer){
		PoolObject poolObj = go.GetComponent<PoolObject>();
		if(poolObj == null || poolObj.PrefabName != prefab.PrefabName){
			return;
		}
		poolObj.Despawn(timer);
		Push(go);
	}
}

}
