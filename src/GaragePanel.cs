/*
 * Garage UI panel that forwards preparation and display to the skin list, coin text and random
 * unlock button. A random unlock spends the button's current price and starts only when money
 * suffices and the skin list allows it. A rewarded video grants 100 coins with an effect and
 * refreshes the button.
 */
using UnityEngine;
using Dralavel;
using HyperCasual.Ads;

public class GaragePanel : MonoBehaviour
{
    [SerializeField] private CurrentCoinText currentCoinText;
    [SerializeField] private SkinList skinList;
    [SerializeField] private UnlockRandomButton unlockRandomButton;
    [SerializeField] private GetCoinEffect coinEffect;

    public void Prepare(SkinInfo info)
    {
        skinList.Prepare(info);
    }

    public void Show()
    {
        skinList.Show();
        currentCoinText.Activate();
        unlockRandomButton.Activate();
    }

    public void Hide()
    {
        currentCoinText.Deactivate();
        unlockRandomButton.Deactivate();
    }

    public void OnTapRandomUnlock()
    {
        // Both checks run before SpendMoney, so a tap that cannot unlock costs nothing.
        if (!SingletonMonoBehaviour<MoneyManager>.Instance.IsEnoughMoney(unlockRandomButton.CurrentPrice)) return;
        if (!skinList.CanRandomUnlock()) return;

        SingletonMonoBehaviour<MoneyManager>.Instance.SpendMoney(unlockRandomButton.CurrentPrice);
        skinList.StartRandomUnlock();
        // Stopping the button after starting the unlock leaves the skin list to run the selection.
        unlockRandomButton.Stop();
    }

    public void OnTapMovie()
    {
        //動画広告を使う
        AdManager.Instance.ShowRewardBasedVideoWithKey(SingletonMonoBehaviour<DralavelAdManager>.Instance.GetAddCoinKey, OnMovieRewarded, (err) => { });
    }

    public int GetTotalUnlockedAmount()
    {
        return skinList.GetTotalUnlockedAmount();
    }

    public int GetTotalItemAmount()
    {
        return skinList.GetTotalItemAmount();
    }

    private void OnMovieRewarded(AdReward reward)
    {
        Debug.Log("@@@@OnTapMovie");
        coinEffect.PlayEffect();
        SingletonMonoBehaviour<MoneyManager>.Instance.Earn(100);
        unlockRandomButton.UpdateState();
    }
}
