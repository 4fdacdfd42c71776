/*
 * Sweeps a shine image across its parent by moving the image's horizontal anchors from -0.5 to 1.7
 * of the parent width in a coroutine. ResetPos stops any sweep and parks the image at -0.5.
 * ShowKagayaki sizes this element first, with its width scaled by fillRate, and then starts the
 * sweep.
 */
using UnityEngine;
using Dralavel;

public class KagayakiEffect : uGUIParts
{
    private ImageParts kagayakiImage;
    private RectTransform kagayakiRectTrans;

    private Coroutine kagayakiCor;
    
    protected override void Awake()
    {
        base.Awake();
        kagayakiImage = GetComponentInChildren<ImageParts>();
        kagayakiRectTrans = kagayakiImage.GetComponent<RectTransform>();
    }

    /// <summary>
    /// リセット位置で待機状態にします。
    /// </summary>
    public void ResetPos()
    {
        if (kagayakiCor != null) StopCoroutine(kagayakiCor);
        float resetPosX = -0.5f;
        kagayakiRectTrans.anchorMin = new Vector2(resetPosX, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(resetPosX, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// returnRateに応じたサイズ変更
    /// 通知の後に使います
    /// </summary>
    public void ShowKagayaki(Vector2 size, float fillRate, float duration = 1.2f)
    {
        //サイズ調整
        size.x *= fillRate;
        ChangeSize(size);

        //移動
        ChangeKagayaki(duration, null);
    }

    private void UpdateKagayaki(AnimationCurve animationCurve, float currentRate)
    {
        // ShowKagayaki passes no curve, so the rate moves the anchors linearly.
        if (animationCurve != null) currentRate = animationCurve.Evaluate(currentRate);
        // The two anchors are set equal, pinning the image to one point. Rate 0.5 puts it at 0.6
        // of the parent width.
        float newPosX = Mathf.Lerp(-.5f, 1.7f, currentRate);
        kagayakiRectTrans.anchorMin = new Vector2(newPosX, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(newPosX, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    private void ChangeKagayaki(float duration, AnimationCurve curve)
    {
        // Zero or negative durations become 0.001 seconds. Stopping the old coroutine keeps two
        // sweeps from moving the anchors at once.
        if (duration <= 0) duration = 0.001f;
        if (kagayakiCor != null) StopCoroutine(kagayakiCor);
        kagayakiCor = StartCoroutine(DoCoroutine(duration, curve, UpdateKagayaki));
    }
}
