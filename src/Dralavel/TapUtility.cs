using UnityEngine;

namespace Dralavel
{
    public enum TouchInfo
    {
        None,
        Began,
        Moved,
        Stationary,
        Ended
    }

    /// <summary>
    /// Which screen side normalises touch distances.
    /// </summary>
    public enum AdaptRatio
    {
        Width,
        Height
    }

    /// <summary>
    /// The first touch, or mouse button 0 when there is no touch, as one phase per frame.
    /// </summary>
    public static class TapUtility
    {
        private static Vector2 prevMousePos;

        public static TouchInfo GetTouchInfo()
        {
            if (Input.touchCount > 0)
            {
                switch (Input.GetTouch(0).phase)
                {
                    case TouchPhase.Began:      return TouchInfo.Began;
                    case TouchPhase.Moved:      return TouchInfo.Moved;
                    case TouchPhase.Stationary: return TouchInfo.Stationary;
                    default:                    return TouchInfo.Ended;
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                prevMousePos = Input.mousePosition;
                return TouchInfo.Began;
            }
            if (Input.GetMouseButtonUp(0)) { return TouchInfo.Ended; }
            if (Input.GetMouseButton(0))
            {
                Vector2 pos = Input.mousePosition;
                bool moved = pos != prevMousePos;
                prevMousePos = pos;
                return moved ? TouchInfo.Moved : TouchInfo.Stationary;
            }

            return TouchInfo.None;
        }

        /// <summary>
        /// In screen pixels.
        /// </summary>
        public static Vector2 GetTouchPosition()
        {
            if (Input.touchCount > 0) { return Input.GetTouch(0).position; }
            return Input.mousePosition;
        }

        /// <summary>
        /// The vector from a to b.
        /// </summary>
        public static Vector2 GetDistance(Vector2 a, Vector2 b)
        {
            return b - a;
        }
    }
}
