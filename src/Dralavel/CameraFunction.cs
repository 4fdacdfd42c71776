/*
 * Base for camera effects. It holds the effect's type, which CameraAction uses as its dictionary
 * key, and the camera to act on, which Awake sets to the main camera when none is assigned.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

namespace Dralavel
{
    public class CameraFunction : MonoBehaviour
    {
        [SerializeField] protected CameraFunctionType functionType;
        public CameraFunctionType FunctionType { get { return functionType; } }
        [SerializeField] protected Camera targetCamera;

        protected virtual void Awake()
        {
            if (targetCamera == null)
            {
                targetCamera = Camera.main;
            }
        }
        /// <summary>
        /// Both overloads are empty, so a subclass only responds to the overload it overrides.
        /// </summary>
        public virtual void PlayAction() { }
        public virtual void PlayAction(params float[] conditions) { }

        public virtual void StopAction() { }
    }
}
