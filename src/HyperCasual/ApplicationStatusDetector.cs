using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Dralavel;

namespace HyperCasual
{
    /// <summary>
    /// Reports the app going to the background and coming back, and screen rotations. Made on first
    /// use and kept across scenes.
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        public UnityEvent OnSuspend = new UnityEvent();
        /// <summary>
        /// Carries how long the app was in the background.
        /// </summary>
        public UnityEvent<TimeSpan> OnResume = new UnityEvent<TimeSpan>();
        public UnityEvent<ScreenOrientation> OnChangeOrientation = new UnityEvent<ScreenOrientation>();

        bool isSuspended;
        DateTime suspendedAt;
        ScreenOrientation orientation;

        public static new ApplicationStatusDetector Instance
        {
            get
            {
                var instance = SingletonMonoBehaviour<ApplicationStatusDetector>.Instance;
                if (instance != null) return instance;

                var go = new GameObject(nameof(ApplicationStatusDetector));
                DontDestroyOnLoad(go);
                return go.AddComponent<ApplicationStatusDetector>();
            }
        }

        /// <summary>
        /// True when the screen turns with the device.
        /// </summary>
        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        /// <summary>
        /// Runs action after the given seconds of real time, so a paused game (time scale 0) does
        /// not hold it back.
        /// </summary>
        public void DoAfterSeconds(float seconds, Action action)
        {
            StartCoroutine(DoAfterSecondsRoutine(seconds, action));
        }

        IEnumerator DoAfterSecondsRoutine(float seconds, Action action)
        {
            yield return new WaitForSecondsRealtime(seconds);
            action();
        }

        protected override void Awake()
        {
            base.Awake();
            orientation = Screen.orientation;
        }

        void Update()
        {
            if (Screen.orientation != orientation)
            {
                orientation = Screen.orientation;
                OnChangeOrientation.Invoke(orientation);
            }
        }

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                isSuspended = true;
                suspendedAt = DateTime.Now;
                OnSuspend.Invoke();
            }
            else if (isSuspended)
            {
                // Unity also sends an unpause at start; only a real suspend is reported as a resume.
                isSuspended = false;
                OnResume.Invoke(DateTime.Now - suspendedAt);
            }
        }
    }
}
