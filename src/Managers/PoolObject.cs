using System.Collections;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Marks a pooled prefab. PrefabName is the pool key (set on the prefab, copied to its clones);
    /// PrefabPool calls the hooks below when it hands the object out or takes it back.
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        [SerializeField]
        private string prefabName;

        /// <summary>
        /// Bumped on every spawn and despawn, so a timer started earlier does nothing once the
        /// object has moved on (despawned by hand, or handed out again).
        /// </summary>
        private int cycle;

        public string PrefabName
        {
            get { return prefabName; }
            set { prefabName = value; }
        }

        public void OnSpawn()
        {
            cycle++;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Spawns, then gives the object back through Manager.Pool after timer seconds.
        /// </summary>
        public void OnSpawn(float timer)
        {
            OnSpawn();
            StartCoroutine(DespawnAfter(timer, cycle, true));
        }

        public void OnDespawn()
        {
            cycle++;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// PrefabPool.Despawn(go, timer) takes the object back at once; it stays active until
        /// timer seconds have passed, then is deactivated.
        /// </summary>
        public void Despawn(float timer)
        {
            StartCoroutine(DespawnAfter(timer, cycle, false));
        }

        IEnumerator DespawnAfter(float timer, int startCycle, bool throughPool)
        {
            yield return new WaitForSeconds(timer);

            if (startCycle != cycle)
            {
                yield break;
            }
            if (throughPool)
            {
                Manager.Pool.Despawn(gameObject);
            }
            else
            {
                OnDespawn();
            }
        }
    }
}
