/*
 * Tints its icon according to whether PurchaseManager reports the no-ads product as owned. When
 * restoreButton is inactive, it also makes its own image fully transparent.
 */
using Dralavel;
using HyperCasual.Store.Purchase;
using UnityEngine;
using UnityEngine.Purchasing;

public class RestoreIAPButton : ImageParts
{
    [SerializeField]
    private ImageParts icon;
    [SerializeField]
    private Color activeColor;
    [SerializeField]
    private Color deactiveColor;
    [SerializeField]
    private GameObject restoreButton;

    private void Start()
    {
        var isActived = PurchaseManager.Instance.HasProduct("trafficrun-noads");
        UpdateState(isActived);
        
        if(!restoreButton.activeSelf){
            // Zero alpha hides this image; the check runs only once, in Start.
            ChangeColor(new Color(0, 0, 0, 0));
        }
    }

    void UpdateState(bool isActive){
        if(isActive){
            icon.ChangeColor(activeColor);
        } else {
            icon.ChangeColor(deactiveColor);
        }
    }
}
