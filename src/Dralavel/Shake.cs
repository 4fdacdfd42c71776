/*
 * Camera shake that moves this object each frame by a random direction whose length fades linearly
 * to zero over the requested duration. Update removes the previous frame's offset before adding
 * the new one, so once the shake ends the position returns to where other movement left it.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Dralavel
{
    public class Shake : CameraFunction
    {
        // Variables
        Vector3 prevShake;

        float shakeSize;

        bool isShaking = false;
        float shakeFinishTime;
        float shakeDuration;

        protected override void Awake()
        {
            base.Awake();
            // Setting its own type lets a Shake added at runtime register under SHAKE.
            functionType = CameraFunctionType.SHAKE;
        }

        void Update()
        {
            PlayShake();
        }

        void PlayShake()
        {
            if (isShaking && shakeFinishTime < Time.time)
            {
                isShaking = false;
            }
            transform.position -= prevShake;
            prevShake = GetShake();
            transform.position += prevShake;
        }

        Vector3 GetShake()
        {
            if (isShaking)
            {
                // v runs from 0 at the start to 1 at the end; with size 0.7 and duration 0.5, 0.25
                // s in gives v = 0.5 and an offset 0.35 long.
                float v = 1 - Mathf.Clamp01((shakeFinishTime - Time.time) / shakeDuration);
                return shakeSize * UnityEngine.Random.onUnitSphere * (1 - v);
            }
            else
            {
                return Vector3.zero;
            }
        }

        public override void PlayAction(params float[] conditions)
        {
            // The call expects exactly a size and a duration, in that order; any other count is
            // logged and ignored.
            if (conditions.Length != 2)
            {
                Debug.Log("error. wrong the amount of this parameter");
                return;
            }
            isShaking = true;
            shakeSize = conditions[0];
            shakeDuration = conditions[1];
            shakeFinishTime = Time.time + shakeDuration;
        }
    }
}
