/*
 * Shows stage progress as a floored percentage plus a localized suffix; ProgressRate 0.537 gives
 * 53.
 */
using UnityEngine;
using Dralavel;

public class CurrentProgressText : TextParts
{
    protected override void OnActivate()
    {
        base.OnActivate();

        int value = Mathf.FloorToInt(((ThisStageManager)SingletonMonoBehaviour<StageManager>.Instance).ProgressRate * 100);

        UpdateText(value + LanguageTranslater.Loc("continue.completed"));
    }
}
