/*
 * Shows the coin balance. Each activation reads MoneyManager.CurrentAmount, and the handler added
 * once in Awake rewrites the text on every onUpdateAmountAction.
 */
using Dralavel;
using UnityEngine;

public class CurrentCoinText : TextParts
{
    protected override void Awake()
    {
        base.Awake();

        SingletonMonoBehaviour<MoneyManager>.Instance.onUpdateAmountAction += (amount) => UpdateAmount(amount);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        long current = SingletonMonoBehaviour<MoneyManager>.Instance.CurrentAmount;
        UpdateText(current.ToString());
    }

    private void UpdateAmount(long current)
    {
        UpdateText(current.ToString());
    }
}
