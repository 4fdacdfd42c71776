/*
 * Eases the camera's field of view to a new value over time, using conditions[0] as the duration
 * and conditions[1] as the end value. It skips the call when already there, and stops any zoom in
 * progress before starting.
 */
using UnityEngine;

namespace Dralavel
{
    public class ZoomOut : CameraAnimationFunction
    {
        // Variables
        float startSize;
        float endSize;

        protected override void Awake()
        {
            base.Awake();
            endSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_OUT;
        }

        public override void PlayAction(params float[] conditions)
        {
            startSize = targetCamera.fieldOfView;
            endSize = conditions[1];
            if (startSize == endSize)
                return;

            StopAction();
            cor = StartCoroutine(Play(conditions[0], UpdateSize));
        }

        void UpdateSize(float rate)
        {
            targetCamera.fieldOfView = Mathf.Lerp(startSize, endSize, rate);
        }
    }
}
