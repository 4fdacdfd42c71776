using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Pools copies of one prefab under this object. A copy is free when its object is inactive,
    /// or when its UI part has been deactivated.
    /// </summary>
    public class Spawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject spawnPrefab;

        protected List<GameObject> spawnList = new List<GameObject>();

        /// <summary>
        /// Returns a free copy, or a new one, active and with its UI part activated.
        /// </summary>
        public GameObject Spawn()
        {
            spawnList.RemoveAll(n => n == null);

            var obj = spawnList.FirstOrDefault(IsFree);
            if (obj == null)
            {
                obj = Instantiate(spawnPrefab, transform);
                spawnList.Add(obj);
            }

            obj.SetActive(true);
            var parts = obj.GetComponent<uGUIParts>();
            if (parts != null) { parts.Activate(); }

            return obj;
        }

        public IEnumerable<GameObject> GetCurrentActiveObjList()
        {
            return spawnList.Where(n => n != null && !IsFree(n));
        }

        private static bool IsFree(GameObject obj)
        {
            if (!obj.activeSelf) { return true; }
            var parts = obj.GetComponent<uGUIParts>();
            return parts != null && !parts.IsActive;
        }
    }
}
