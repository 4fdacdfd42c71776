/*
 * Turns touch input into normalized drag values and passes them to a PlayerProvider. Init must run
 * first, since it stores the provider and the screen side used for normalizing. Input is read
 * either in Update, only while the provider is Operational, or by the coroutine from
 * StartTouchInfoCor, which reads every frame whatever the state. Both paths feed OnTap, which
 * updates positions, press time and distances in shared fields. Notify then sends those values to
 * the provider.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

namespace Dralavel    
{
    public class PlayerOperationObserver : Observer    
    {
        // Variables
        AdaptRatio adaptRatio = AdaptRatio.Width;
        PlayerProvider provider;
        float screenWidth, screenHeight;
        TouchInfo touchInfo;
        Coroutine touchCor;

        Vector2 touchPos, prevTouchPos, baseTouchPos;
        float touchTime;
        Vector2 normalizedDistanceToDrag, normalizedDistanceToPrevTapPos;

        
        void Update()
        {
            if (provider == null)
                return;
            if (provider.MyState != ActorState.State.Operational)
                return;
            
            touchInfo = TapUtility.GetTouchInfo();
            if (touchInfo == TouchInfo.None)
                return;

            OnTap(touchInfo);
        }

        public void Init(PlayerProvider target, AdaptRatio ratio = AdaptRatio.Width)
        {
            provider = target;
            adaptRatio = ratio;
            // Both axes divide by the same side, so distances keep the screen's aspect: with a
            // width of 1080, a 540-pixel move is 0.5 on either axis.
            int aspectSource = adaptRatio == AdaptRatio.Height ? Screen.height : Screen.width;
            screenWidth = aspectSource;
            screenHeight = aspectSource;
        }
        
        public void StartTouchInfoCor()
        {
            // Stopping any earlier run keeps only one reading loop alive.
            if (touchCor != null)
                StopCoroutine(touchCor);
            touchCor = StartCoroutine(UpdateTouchInfo());
        }
        public void StopTouchInfoCor()
        {
            if (touchCor != null)
                StopCoroutine(touchCor);
        }

        IEnumerator UpdateTouchInfo()
        {
            // A finger already down when the loop starts is treated as a new Began, so the base
            // position and time reset before any drag values are computed.
            touchInfo = TapUtility.GetTouchInfo();
            if (touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Moved)
            {
                touchInfo = TouchInfo.Began;
                OnTap(touchInfo);
            }

            while (true)
            {
                // Yielding first means each reading after the initial one comes from a later
                // frame.
                yield return null;

                touchInfo = TapUtility.GetTouchInfo();
                if (touchInfo == TouchInfo.None)
                    continue;

                OnTap(touchInfo);
            }
        }

        void OnTap(TouchInfo touchInfo)
        {
            switch (touchInfo)
            {
                case TouchInfo.Began:
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x /= screenWidth;
                    touchPos.y /= screenHeight;
                    baseTouchPos = touchPos;

                    touchTime = 0f;
                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;
                    Notify();
                    break;
                case TouchInfo.Stationary:
                case TouchInfo.Moved:

                    // touchTime adds unscaled frame time from Began onward, so it counts real
                    // seconds of the press.
                    touchTime += Time.unscaledDeltaTime;
                    prevTouchPos = touchPos;
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x /= screenWidth;
                    touchPos.y /= screenHeight;

                    // The distance is doubled and each axis clamped to -1..1, so an axis value of
                    // 0.3 becomes 0.6 and 0.7 caps at 1; the drag distance is measured from the
                    // press start, and the second distance from the previous frame.
                    normalizedDistanceToDrag = TapUtility.GetDistance(baseTouchPos, touchPos) * 2f;
                    normalizedDistanceToDrag.x = Mathf.Clamp(normalizedDistanceToDrag.x, -1f, 1f);
                    normalizedDistanceToDrag.y = Mathf.Clamp(normalizedDistanceToDrag.y, -1f, 1f);
                    normalizedDistanceToPrevTapPos = TapUtility.GetDistance(prevTouchPos, touchPos) * 2f;
                    normalizedDistanceToPrevTapPos.x = Mathf.Clamp(normalizedDistanceToPrevTapPos.x, -1f, 1f);
                    normalizedDistanceToPrevTapPos.y = Mathf.Clamp(normalizedDistanceToPrevTapPos.y, -1f, 1f);
                    Notify();
                    break;
                // Ended zeroes both distances but keeps touchTime, so the provider still receives
                // the press length.
                case TouchInfo.Ended:
                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;
                    Notify();
                    break;
            }
        }

        public override void Notify()
        {
            provider.UpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
        }
    }
}
