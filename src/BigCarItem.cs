/*
 * Overrides the car item's preview: it replaces any earlier model with a fresh copy of the first
 * skin, tilted to the same fixed angle but scaled by 90 instead of 80 or 83.
 */
using Dralavel;
using UnityEngine;

public class BigCarItem : CarItem
{
    protected override void ShowSkin()
    {
        if(targetSkinTrans != null) Destroy(targetSkinTrans.gameObject);

        //車の角度調整
        Vector3 angle = new Vector3(16.0f, 140f, -16.0f);

        targetSkinTrans = Instantiate(MySkinInfo.skins[0]).transform;
        targetSkinTrans.SetParent(modelTrans);
        targetSkinTrans.localPosition = Vector3.zero;
        targetSkinTrans.localScale = Vector3.one * 90f;
        targetSkinTrans.localRotation = Quaternion.Euler(angle);
        targetSkinTrans.GetComponent<CarSkin>().BecomeReplica();
    }
}
