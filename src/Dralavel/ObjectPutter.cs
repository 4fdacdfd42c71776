using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Puts pooled copies of one prefab per SpawnerType. An instance whose GameObject is inactive
    /// is free; a put instance is active, and a MapObject has already run OnActivate.
    /// </summary>
    public class ObjectPutter : SingletonMonoBehaviour<ObjectPutter>
    {
        [System.Serializable]
        public class PutInfo
        {
            public SpawnerType type;
            public GameObject prefab;
        }

        [SerializeField]
        private List<PutInfo> prefabList = new List<PutInfo>();

        private readonly Dictionary<SpawnerType, List<Transform>> pool = new Dictionary<SpawnerType, List<Transform>>();

        public Transform PutObject(SpawnerType type)
        {
            return PutObject(type, true);
        }

        /// <summary>
        /// With isActivate false the object is shown but its OnActivate does not run.
        /// </summary>
        internal Transform PutObject(SpawnerType type, bool isActivate)
        {
            List<Transform> list;
            if (!pool.TryGetValue(type, out list))
            {
                list = new List<Transform>();
                pool.Add(type, list);
            }
            list.RemoveAll(n => n == null);

            var trans = list.Find(n => !n.gameObject.activeSelf);
            if (trans == null)
            {
                var info = prefabList.Find(n => n.type == type);
                if (info == null || info.prefab == null)
                {
                    Debug.LogError("ObjectPutter has no prefab for " + type);
                    return null;
                }
                trans = Instantiate(info.prefab).transform;
                trans.SetParent(transform, true);
                var created = trans.GetComponent<MapObject>();
                if (created != null) created.MySpawnerType = type;
                list.Add(trans);
            }

            var mapObj = trans.GetComponent<MapObject>();
            if (mapObj != null && isActivate) mapObj.Activate();
            else trans.gameObject.SetActive(true);

            return trans;
        }
    }
}
