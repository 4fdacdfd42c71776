/*
 * A garage list button for one car skin. Prepare resets its transform, builds a 3D preview of the
 * skin's first model, darkened if locked, and picks the locked or unlocked sign from
 * SkinDataManager. A tap plays a short shrink and then calls the select callback for unlocked
 * items only. Unlock and UnlockNewColor write to SkinDataManager first and change local state only
 * on success. UnlockNewColor needs MySkinSaveData, which OnSelect loads.
 */
using UnityEngine;
using Dralavel;

public class CarItem : ButtonParts
{
    [SerializeField] private Sprite selectedSign;
    [SerializeField] private Sprite unlockedSign;
    [SerializeField] private Sprite lockedSign;

    [SerializeField] protected Transform modelTrans;
    protected Transform targetSkinTrans;

    private string myKey;

    public GroupType MyGroupType { get; private set; }
    public SkinInfo MySkinInfo { get; private set; }
    public SkinDataManager.SkinSaveData MySkinSaveData { get; private set; }
    public bool IsUnlocked { get; private set; }

    private System.Action<CarItem> onSelectAction;

    public void Prepare(SkinInfo skinInfo, GroupType type, System.Action<CarItem> onSelect)
    {
        MySkinInfo = skinInfo;
        MyGroupType = type;
        // The key joins the group's numeric value and the skin name: group 2 and name "Red" give
        // "2_Red". The same key is used for the unlock check, Unlock and the save data load.
        myKey = (int)type + "_" + MySkinInfo.name;
        IsUnlocked = SingletonMonoBehaviour<SkinDataManager>.Instance.IsUnlocked(myKey, MySkinInfo.name);

        ChangeScale(Vector3.one);
        Rotate(Vector3.zero);

        // Only z is zeroed, so x and y keep their layout values.
        var pos = GetComponent<RectTransform>().anchoredPosition3D;
        pos.z = 0f;
        GetComponent<RectTransform>().anchoredPosition3D = pos;
        
        ShowSkin();
        UpdateState();

        // Only the first callback is kept, so preparing the item again with another callback
        // leaves the original in place.
        if(onSelectAction.IsNullOrEmpty()) onSelectAction = onSelect;
    }

    protected virtual void ShowSkin()
    {
        // Destroying the old preview keeps a single model under modelTrans when the item is
        // prepared again.
        if (targetSkinTrans != null) Destroy(targetSkinTrans.gameObject);

        //車の角度調整
        Vector3 angle = new Vector3(16.0f, 140f, -16.0f);

        targetSkinTrans = Instantiate(MySkinInfo.skins[0]).transform;
        targetSkinTrans.SetParent(modelTrans);
        targetSkinTrans.localPosition = Vector3.zero;
        // Skin4 models get a slightly larger scale, 83 against 80.
        if(MyGroupType == GroupType.Skin4)
        {
            targetSkinTrans.localScale = Vector3.one * 83f;
        }
        else
        {
            targetSkinTrans.localScale = Vector3.one * 80f;
        }
        targetSkinTrans.localRotation = Quaternion.Euler(angle);
        targetSkinTrans.GetComponent<CarSkin>().BecomeReplica();
    }

    protected virtual void UpdateState()
    {
        // Locked previews are darkened with BecomeShadow. Unlocked ones keep the look of the fresh
        // copy.
        if (!IsUnlocked)
        {
            targetSkinTrans.GetComponent<CarSkin>().BecomeShadow();
            ChangeImage(lockedSign);
        }
        else
        {
            ChangeImage(unlockedSign);
        }
    }

    protected override void PlayAnimation()
    {
        // The button shrinks to 95% over 0.125 seconds, and OnClick runs only from the completion
        // callback.
        buttonImage.ChangeScale(
            Vector3.one,
            Vector3.one * 0.95f,
            0.125f,
            () => { OnClick(); }
        );
    }

    protected override void OnClick()
    {
        // Taps on locked items never reach the select callback.
        if (!IsUnlocked) return;
        onSelectAction(this);
    }

    public void OnCancel()
    {
        if (!IsUnlocked) ChangeImage(lockedSign);
        else ChangeImage(unlockedSign);
    }

    public void OnSelect()
    {
        ChangeImage(selectedSign);
        SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();

        // The save data is loaded on first selection and then cached. UnlockNewColor depends on it
        // being set.
        if (MySkinSaveData == null) MySkinSaveData = SingletonMonoBehaviour<SkinDataManager>.Instance.LoadSkinSaveData(MyGroupType, MySkinInfo.id, myKey, MySkinInfo.name);
    }

    public virtual bool Unlock()
    {
        if (IsUnlocked) return false;
        // A failed save leaves the item locked, with no local change.
        if (!SingletonMonoBehaviour<SkinDataManager>.Instance.Unlock(myKey, MySkinInfo.name)) return false;

        IsUnlocked = true;
        // OnSelect shows the selected sign, vibrates and loads the save data for the new skin.
        OnSelect();
        buttonImage.ChangeScale(Vector3.one, Vector3.one * 1.3f, 0.6f);
        targetSkinTrans.GetComponent<CarSkin>().BecomeNormal();

        return true;
    }

    /// <summary>
    /// 新規の色を有効にします
    /// colorIdを返します
    /// 返り値が負の値の場合は取得失敗です
    /// </summary>
    public int UnlockNewColor()
    {
        int colorId = 0;
        bool newUnlock = false;
        // The first locked slot wins: unlockList [true, true, false, false] gives colorId 2.
        for(int i = 0; i < MySkinSaveData.unlockList.Count; i++)
        {
            if (!MySkinSaveData.unlockList[i])
            {
                newUnlock = true;
                colorId = i;
                break;
            }
        }

        // -1 means every color is already unlocked. -2 below means the manager returned no save
        // data.
        if (!newUnlock) return -1;

        //追加だけDBに保存
        var newSaveData = SingletonMonoBehaviour<SkinDataManager>.Instance.UnlockNewColor(MyGroupType, MySkinInfo.id, MySkinInfo.name, colorId);
        if (newSaveData == null) return -2;

        //更新
        MySkinSaveData = newSaveData;

        return colorId;
    }
}
