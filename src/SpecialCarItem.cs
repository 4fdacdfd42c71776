/*
 * Car item variant that shows its skin at scale 130 and shows a back light only while unlocked.
 */
using UnityEngine;
using Dralavel;
using DG.Tweening;

public class SpecialCarItem : CarItem {

    [SerializeField] ImageParts backLight = default;

    protected override void ShowSkin() {
        base.ShowSkin();

        targetSkinTrans.localScale = Vector3.one * 130;
    }

    protected override void UpdateState() {
        base.UpdateState();

        if (!IsUnlocked) {
            backLight.Hide();
            return;        
        }

        backLight.Show();
    }

    public override bool Unlock() {
        bool isEnoughMoney = base.Unlock();
        // The back light is shown only when the base unlock succeeds; the base result is returned
        // unchanged.
        if (!isEnoughMoney) return isEnoughMoney;

        backLight.Show();
        return isEnoughMoney;
    }
}
