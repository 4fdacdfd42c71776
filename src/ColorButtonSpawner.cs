/*
 * Builds one ColorChangeButton per color slot of the selected skin, tinted with the first key of
 * each skin model's theme color and dimmed for locked slots. Buttons come from the Spawner pool
 * and are deactivated between selections rather than destroyed. Taps go through OnChangeColor to
 * the callback given in Prepare. CurrentColorId follows the last chosen or newly unlocked color.
 */
using Dralavel;
using System.Linq;
using UnityEngine;

public class ColorButtonSpawner : Spawner
{
    public int CurrentColorId { get; private set; }
    private System.Action<int> onChangeColorAction;

    public void Prepare(System.Action<int> changeColorAction)
    {
        CurrentColorId = 0;
        onChangeColorAction = changeColorAction;
    }

    public void OnSelect(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData)
    {
        HideButtons();
        CurrentColorId = 0;

        var unlockList = skinSaveData.unlockList;
        // With no unlocked slot, no buttons are shown.
        if(unlockList.Count(n => n == true) < 1) return;

        var colorList = info.skins;

        // unlockList and info.skins are indexed together, so each slot needs a skin model at the
        // same index.
        for (int i = 0; i < unlockList.Count; i++)
        {
            Color color = Color.gray;
            bool canUse = unlockList[i];
            if (canUse) { color = colorList[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color; }
            else        { color = colorList[i].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color * (0.3f); color.a = 1f; }

            var newButton = Spawn().GetComponent<ColorChangeButton>();
            newButton.Prepare(i, color, canUse);
            newButton.Activate();

            // Pooled buttons keep their handler across reuse. Adding it only when empty stops one
            // tap from firing it twice.
            if (newButton.onTapAction.IsNullOrEmpty()) newButton.onTapAction += OnChangeColor;
        }
    }

    /// <summary>
    /// Destroyすると面倒なので非アクティブに。
    /// </summary>
    private void HideButtons()
    {
        if (spawnList.Count <= 0) return;

        var pool = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();
        for (int i = 0; i < pool.Count; i++)
        {
            pool[i].Deactivate();
        }
    }

    private void OnChangeColor(int colorId)
    {
        if (!onChangeColorAction.IsNullOrEmpty())
        {
            onChangeColorAction(colorId);
            // CurrentColorId changes only when a callback is registered.
            CurrentColorId = colorId;
        }
    }

    /// <summary>
    /// 新色ゲット時に残りの色を探して存在するかどうか。
    /// </summary>
    public void OnUnlockNewColor(SkinInfo info, SkinDataManager.SkinSaveData skinSaveData, int colorId)
    {
        // Turns the active button with the new color id into a full-color usable one. If no active
        // button matches, nothing changes.
        if (spawnList.Count <= 0) return;

        var pool = GetCurrentActiveObjList().Select(n => n.GetComponent<ColorChangeButton>()).ToList();
        var source = info.skins[colorId].GetComponent<CarSkin>().ThemaColor.colorKeys[0].color;
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].MyColorId == colorId)
            {
                CurrentColorId = colorId;
                pool[i].Prepare(colorId, source, true);
                pool[i].Activate();
                return;
            }
        }
    }
}
