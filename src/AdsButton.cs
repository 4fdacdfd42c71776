/*
 * Button part for the no-ads purchase. EnableNoAds returns true, so Start deactivates the part at
 * once. CanActivate, which also needs a current level above 0, stays false.
 */
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.Store.Purchase;
using Dralavel;
using UnityEngine;

public class AdsButton : ImageParts
{
    [SerializeField]
    private ImageParts button = default!;

    [SerializeField]
    private PurchaseButton noAdsPurchaseButton = default!;

    private bool isEnable;

    public bool EnableNoAds
    {
        get
        {
            return true;
        }
    }

    private string unityProductIdForNoAds = "trafficrun-noads";

    private void Start()
    {
        isEnable = EnableNoAds;

        if (isEnable)
        {
            Deactivate();
        }
    }

    protected override bool CanActivate()
    {
        return !isEnable && 0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
    }

    public void OnPurchaseComplete()
    {
        // A completed purchase removes the banner as well as hiding this button.
        SettingsObject<AdManager>.Instance.DestroyBanner();
        Deactivate();
    }

    public void OnTapButton()
    {
        Vector2 pos = Vector2.up * 15;
        // Pressed animation: the inner button moves from 15 units up to 5 units up (15 minus 10)
        // over 0.125 s.
        button.MovePosition(pos, pos + Vector2.down * 10, 0.125f);
    }
}
