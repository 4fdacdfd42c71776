/*
 * Skin group that fills pre-placed car items in order from the table, instead of creating items,
 * and collects them as its item list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialSkinGroup : SkinGroup {

    [SerializeField] List<CarItem> prepareItemList = default;

    public override void Prepare(SkinTable table, Action<CarItem> onSelect) {

        carItemList = new List<CarItem>();

        //中央寄せ
        var basePos = GetComponent<RectTransform>().anchoredPosition3D;
        // Resets z, scale and rotation so the group sits flat in its canvas.
        basePos.z = 0;
        GetComponent<RectTransform>().anchoredPosition3D = basePos;
        this.transform.localScale    = Vector3.one;
        this.transform.localRotation = Quaternion.identity;

        // Needs at least SkinCount entries in prepareItemList; item i gets table entry i.
        int max = table.SkinCount;
        for (int i = 0; i < max; i++) {
            var data = table.skinList[i];
            prepareItemList[i].Prepare(data, table.groupType, onSelect);
            carItemList.Add(prepareItemList[i]);
        }
    }
}
