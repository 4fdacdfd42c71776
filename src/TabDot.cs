/*
 * Row of indicator dots, one per page: Prepare spawns maxCount dots, and UpdateState paints the
 * dot at currentIdx white and the rest gray.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TabDot : uGUIParts {

    [SerializeField] Spawner spawner = default;

    List<ImageParts> dotList;

    public void Prepare(int maxCount) {
        dotList = new List<ImageParts>();
        for (int i = 0; i < maxCount; i++) {
            var obj = spawner.Spawn();
            var img = obj.GetComponent<ImageParts>();

            var basePos = img.GetComponent<RectTransform>().anchoredPosition3D;
            // Resets z, scale and rotation of each spawned dot so it lies flat in the UI.
            basePos.z = 0;
            img.GetComponent<RectTransform>().anchoredPosition3D = basePos;
            img.transform.localScale    = Vector3.one;
            img.transform.localRotation = Quaternion.identity;
            dotList.Add(img);
        }
    }

    public void UpdateState(int currentIdx) {
        for (int i = 0; i < dotList.Count; i++) {
            // An index outside the range leaves every dot gray.
            if (i == currentIdx) {
                dotList[i].ChangeColor(Color.white);
            } else {
                dotList[i].ChangeColor(Color.gray);
            }
        }
    }
}
