/*
 * Animates the camera's field of view from its current value to a target: conditions[0] is the
 * duration and conditions[1] the final value. An equal target does nothing, and a running zoom is
 * stopped before the new one starts.
 */
using UnityEngine;

namespace Dralavel
{
    public class ZoomIn : CameraAnimationFunction
    {
        // Variables
        float startSize;
        float endSize;

        protected override void Awake()
        {
            base.Awake();
            startSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_IN;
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
