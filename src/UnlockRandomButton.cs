/*
 * Button for buying a random skin unlock, priced by how many times it has been paid for. The use
 * count is loaded from encrypted player prefs, starting at 1, and the price is 100 per use capped
 * at 600, or a fixed 1800 for the special group. UpdateState enables the button with a repeating
 * pulse and glow when the player can afford it, and otherwise disables it behind a guard image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using HyperCasual;

public class UnlockRandomButton : ButtonParts {

    [SerializeField] TextParts priceText = default;
    [SerializeField] int price = 100;
    [SerializeField] KagayakiEffect kagayakiEffect = default;
    [SerializeField] ImageParts guardImage = default;

    int basePrice = 100;
    readonly int specialPrice = 1800;

    int useCount;
    const string key = "CountOfRandomUnlock";

    public int CurrentPrice { get; private set; }

    Coroutine appealCor;

    protected override void Awake() {
        base.Awake();
        useCount = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(key, 1);

        // For example, useCount 3 gives 300, and 7 or more gives 600.
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);
    }

    protected override void OnActivate() {
        base.OnActivate();
        priceText.UpdateText(CurrentPrice.ToString());

        UpdateState();
    }

    public void UpdateState() {
        if (CanUse()) {
            // Any running pulse is stopped before a new one starts, so pulses do not stack.
            Stop();
            appealCor = StartCoroutine(Appeal());
            UpdateRaycastTarget(true);
            guardImage.Hide();
        } else {
            Stop();
            ChangeScale(Vector3.one);
            UpdateRaycastTarget(false);
            guardImage.Show();
        }
    }

    bool CanUse() {
        // CanUse checks the money balance and CanUseOnView checks the displayed amount;
        // UpdateState uses only the former.
        return MoneyManager.Instance.IsEnoughMoney(CurrentPrice);
    }

    public bool CanUseOnView() {
        return MoneyManager.Instance.IsEnoughMoneyOnView(CurrentPrice);
    }

    public void UpdatePrice(GroupType groupType) {
        if (groupType == GroupType.Special) {
            CurrentPrice = specialPrice;
        } else {
            CurrentPrice = Mathf.Min(basePrice * useCount, 600);
        }

        priceText.UpdateText(CurrentPrice.ToString());
        UpdateState();
    }

    public void OnPaid() {
        useCount += 1;
        // The price is recomputed here, but the label is not refreshed until UpdatePrice or the
        // next activation.
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(key, useCount);
        CurrentPrice = Mathf.Min(basePrice * useCount, 600);
    }

    public void Stop() {
        if (appealCor != null) StopCoroutine(appealCor);
    }

    IEnumerator Appeal() {
        yield return new WaitForSeconds(1.5f);

        // The pulse repeats every 3 s after an initial 1.5 s wait, until the button is no longer
        // active.
        while(IsActive) {
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(400, 120), 1.0f, 1.2f);
            yield return new WaitForSeconds(3.0f);
        }
    }
}
