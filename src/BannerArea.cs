using UnityEngine;
using HyperCasual;
using HyperCasual.Store.Purchase;
using Dralavel;

public class BannerArea : ImageParts
{
    private void Start()
    {
        if (transform is RectTransform rectTransform)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, CalcBannerHeight());
        }

        // Uses the same product id string as AdsButton; both must match for the banner to hide.
        if (SettingsObject<PurchaseManager>.Instance.HasProduct("trafficrun-noads"))
        {
            Hide();
        }
    }

    private float CalcBannerHeight()
    {
        // Density buckets of 160 dpi, rounded and at least 1, so screens under about 80 dpi (or a
        // dpi of 0) keep the 1x heights.
        int scaleFactor = Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160));

        // Heights 32, 50 and 90 are scaled by the density factor for small, medium and large
        // screens.
        if(Screen.height <= 400 * scaleFactor)
        {
            return 32 * scaleFactor;
        }
        else if(Screen.height <= 720 * scaleFactor)
        {
            return 50 * scaleFactor;
        }
        else
        {
            return 90 * scaleFactor;
        }
    }
}
