/*
 * Asset listing the skins of one group, each with an id, a name and one model prefab per color.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create SkinTable", fileName = "SkinTable")]
public class SkinTable : ScriptableObject {

    [SerializeField] public GroupType groupType = default;

    [SerializeField] [OneLine.OneLine] public List<SkinInfo> skinList = default;

    public int SkinCount { get { return skinList.Count; } }

    public SkinInfo GetInfo(int id) {
        // Returns null when no entry has that id; on duplicate ids the first match wins.
        return skinList.FirstOrDefault(n => n.id == id);
    }

    public GameObject GetSkin(int id, int colorId = 0) {
        var data = GetInfo(id);
        if (data == null)  return null;

        // Color ids past the end fall back to the last color; for example, colorId 5 with three
        // skins gives index 2.
        return data.skins[Mathf.Min(colorId, data.skins.Count -1)];
    }
}

[System.Serializable]
public class SkinInfo {
    public int id;
    public string name;
    public List<GameObject> skins;
}
