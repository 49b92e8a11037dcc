using UnityEngine;
using System.Collections.Generic;

namespace Managers {

public class  SpawnPool : MonoBehaviour {
	public List<PrefabPool>  prefabPoolCollection;
	void  Start (){
		if (prefabPoolCollection == null) {
			Manager.Debug.Display("SpawnPool - No prefabs defined...", Extensions.MessageType.Warning);
			return;
		}

		foreach (PrefabPool pool in prefabPoolCollection) {
			
			if(pool == null || pool.prefab == null){
				continue;
			}
			Manager.Pool.AddPrefabPool(pool, gameObject);
		}
	}
	
	/// <summary>
	/// Drives culling: each configured pool gets one Poll per frame; entries Start skipped are
	/// skipped here too.
	/// </summary>
	void  Update (){
		if (prefabPoolCollection == null) {
			return;
		}

		foreach (PrefabPool pool in prefabPoolCollection) {
			if(pool == null || pool.prefab == null){
				continue;
			}
			pool.Poll();
		}
	}
}

}
