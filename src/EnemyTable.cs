/*
 * Asset that maps each spawner type to a list of colour textures for that enemy. Lookups take the
 * first entry whose type matches and return null when none does, so duplicate types after the
 * first are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;

[CreateAssetMenu(menuName = "traffic-run/Create EnemyTable", fileName = "EnemyTable")]
public class EnemyTable : ScriptableObject
{
    [System.Serializable]
    public class EnemyInfo
    {
        [SerializeField]
        public SpawnerType type = default;
        [SerializeField]
        public List<Texture> colorVariationList = default;

        public int MaxColorVariationCount { get => colorVariationList.Count; }
        public bool HasColorVariation { get => 0 < colorVariationList.Count; }

        public Texture GetRandomTexture()
        {
            // Random.Range with int bounds excludes the upper bound, so any list index can come
            // out. Callers check HasColorVariation first, since an empty list has nothing to pick.
            return colorVariationList[Random.Range(0, MaxColorVariationCount)];
        }
    }

    [SerializeField]
    private List<EnemyInfo> infoList = default;

    public bool HasEnemyInfo(SpawnerType type)
    {
        return infoList.FirstOrDefault(n => n.type == type) != null;
    }

    public EnemyInfo GetEnemyInfo(SpawnerType type)
    {
        return infoList.FirstOrDefault(n => n.type == type);
    }

}
