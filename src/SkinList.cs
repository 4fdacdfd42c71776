/*
 * Coordinates the skin shop screen: the group list of car items, a preview show room, the color
 * buttons and a new-color button. Selecting an item runs UpdateCurrentSkin, which cancels the
 * previous item, marks the new one and refreshes the color controls; the show room then loads its
 * model. OnDecide saves the chosen skin and color and swaps the player's model. Unlock counts and
 * random unlocks are passed straight through to the group list.
 */
using DG.Tweening;
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

public class SkinList : MonoBehaviour {

    [SerializeField] SkinGroupList skinGroupList = default;

    [SerializeField] ShowRoom showRoom = default;
    [SerializeField] ColorButtonSpawner colorButtonSpawner = default;
    [SerializeField] NewColorButton newColorButton = default;

    CarItem currentSelectItem = default;

    public void Prepare(SkinInfo info) {
        skinGroupList.Prepare(info);
        // The color buttons recolor the show room's model directly through its ChangeColor.
        colorButtonSpawner.Prepare(showRoom.ChangeColor);
        newColorButton.Deactivate();
    }

    public void Show() {
        skinGroupList.Show();
    }

    public void OnSelect(CarItem item) {
        if (!UpdateCurrentSkin(item)) return;

        currentSelectItem = item;

        showRoom.UpdateModel(item.MySkinInfo);
    }

    public bool UpdateCurrentSkin(CarItem item) {
        if (currentSelectItem != null) {
            // Reselecting an item with the same skin id returns false, so OnSelect leaves the show
            // room unchanged.
            if (currentSelectItem.MySkinInfo.id == item.MySkinInfo.id) return false;
        }

        if (currentSelectItem != null) {
            currentSelectItem.OnCancel();
        }

        currentSelectItem = item;

        currentSelectItem.OnSelect();

        colorButtonSpawner.OnSelect(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData);
        newColorButton.UpdateState(currentSelectItem.MySkinSaveData);
        return true;
    }

    public void OnDecide() {
        if (currentSelectItem == null) return;

        // The player model is changed only when the skin data manager accepts the new group, skin
        // id and color id.
        if (!SkinDataManager.Instance.UpdateCurrentSkin(new SkinData(currentSelectItem.MyGroupType, currentSelectItem.MySkinInfo.id, colorButtonSpawner.CurrentColorId))) return;

        ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerModel>().ChangeModel();
    }

    public void ShowNewSkin(SkinInfo targetSkinInfo) {
        showRoom.ShowNewSkin(targetSkinInfo);
    }

    public void StartRandomUnlock() {
        skinGroupList.StartRandomUnlock();
    }

    public bool CanRandomUnlock() {
        return skinGroupList.CanRandomUnlock();
    }

    public int GetTotalUnlockedAmount() {
        return skinGroupList.GetTotalUnlockedAmount();
    }

    public int GetTotalItemAmount() {
        return skinGroupList.GetTotalItemAmount();
    }

    public void ShowNewColor() {
        // Needs a selected item; a result of -1 or below means no color was unlocked, and nothing
        // is shown.
        int newColorId = currentSelectItem.UnlockNewColor();
        if (newColorId <= -1) return;

        // OnUnlockNewColor is the callback that refreshes the color buttons with the unlocked id.
        showRoom.ChangeNewColor(newColorId, OnUnlockNewColor);
    }

    public void UnlockNewColorByAds() {
        skinGroupList.UnlockNewColorByAds();
        ShowNewColor();

        // The button is hidden after the ad unlock whether or not a new color came out.
        newColorButton.Deactivate();
    }

    void OnUnlockNewColor(int colorId) {
        colorButtonSpawner.OnUnlockNewColor(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData, colorId);
        newColorButton.UpdateState(currentSelectItem.MySkinSaveData);
    }

    public void CancelCurrentItem() {
        if (currentSelectItem == null) return;
        currentSelectItem.OnCancel();
    }
}
