/*
 * Singleton front for the camera on this object. It converts between viewport, world and screen
 * positions, reports where the screen edges lie in world space, and passes effect requests on to
 * the CameraAction beside it. It also holds the current TargetTracker, which a tracker registers
 * through UpdateTracker. UpdateIsTracking needs that registration first, because Tracker starts
 * unset.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(CameraAction))]
    [RequireComponent(typeof(Camera))]
    public class CameraProvider : SingletonMonoBehaviour<CameraProvider>
    {
        CameraAction action;
        Camera mainCamera;
        public TargetTracker Tracker { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // RequireComponent guarantees both components exist on this object, so these lookups
            // find them.
            action = GetComponent<CameraAction>();
            mainCamera = GetComponent<Camera>();
        }

        public Vector2 GetWorldPos(Vector2 viewPoint)
        {
            // The Vector3 result is narrowed to a Vector2, which drops the depth.
            return mainCamera.ViewportToWorldPoint(viewPoint);
        }

        public Vector3 GetScreenPos(Vector3 worldPos)
        {
            return mainCamera.WorldToScreenPoint(worldPos);
        }

        public Vector3 GetViewportPos(Vector3 worldPos)
        {
            return mainCamera.WorldToViewportPoint(worldPos);
        }

        /// <summary>
        /// Viewport (0,0) is the bottom-left corner and (1,1) the top-right, so these four methods
        /// each read one coordinate of a corner; the Vector2 converts with a z of 0, the distance
        /// from the camera that ViewportToWorldPoint then uses.
        /// </summary>
        public float GetBottomFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.zero).y;
        }
        public float GetLeftFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.zero).x;
        }
        public float GetRightFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.one).x;
        }
        public float GetTopFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.one).y;
        }

        public Vector2 GetCenterPos()
        {
            return mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.5f));
        }

        public bool CheckUpFrameOut(float y, float margin)
        {
            float topFrameY = GetTopFramePos();
            // Example: with the top edge at y 5 and a margin of 1, y 6.5 counts as out of frame,
            // while y 6 does not.
            return y > topFrameY + margin;
        }

        public void PlayAction(CameraFunctionType functionType)
        {
            action.PlayAction(functionType);
        }

        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            action.PlayAction(functionType, conditions);
        }

        public void StopAction(CameraFunctionType functionType)
        {
            action.StopAction(functionType);
        }

        public void UpdateIsTracking(bool isTrack)
        {
            Tracker.UpdateIsTrack(isTrack);
        }

        public void UpdateTracker(TargetTracker newTracker)
        {
            Tracker = newTracker;
        }
    }
}
