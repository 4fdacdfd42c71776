/*
 * Base for camera effects that animate over time. Play is a coroutine that feeds a progress value
 * from 0 to 1 to a callback each frame, optionally reshaped by a curve, and then calls
 * FinishAnimation. Subclasses keep the started coroutine in cor so that StopAction can halt it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    // animationCurveを追加するのでカメラ関数を作るときはこれを継承してください。
    public class CameraAnimationFunction : CameraFunction
    {
        // animationCurveを使用するかどうか
        [SerializeField] protected bool useAnimationCurve = false;
        [SerializeField] AnimationCurve animationCurve = null;
        protected Coroutine cor;

        // animationCurveを使用する設定なら、算出したrateをanimationCurveに適用する
        // そのほかの処理はもとの処理と一致しているので、このCurveメソッドを継承した場合、rateからなる処理を同様のロジックを使用できる
        // 必要に応じて拡張する
        /// <summary>
        /// monoを継承したクラスからなら、この時間floatをアニメーションに使用できる
        /// CurveがOn（アニメカーブ使用）なら、floatのタイム変数にアニメカーブを適用した値が対応する
        /// </summary>
        protected IEnumerator Play(float duration, Action<float> action)
        {
            float timer = 0;
            float rate = 0;
            // The loop tests the value after the curve is applied, so the curve must end at 1 or
            // higher for the loop to finish.
            while (rate < 1)
            {
                // Unscaled time keeps the animation moving even when Time.timeScale is slowed or
                // zero.
                timer += Time.unscaledDeltaTime;
                // Example: with a duration of 0.5 and 0.2 s elapsed, rate is 0.4.
                rate = Mathf.Clamp01(timer / duration);
                if (useAnimationCurve) rate = animationCurve.Evaluate(rate);
                action(rate);
                yield return null;
            }
            FinishAnimation();
        }

        public override void StopAction()
        {
            if (cor == null) return;
            StopCoroutine(cor);
        }

        protected virtual void FinishAnimation() { }
    }
}
