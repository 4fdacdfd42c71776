/*
 * Plays a VideoClip into a RawImage on the same object, with preparation and playback running in a
 * single coroutine. Every Play first calls Stop, which cancels the coroutine and the player before
 * a new one starts. An optional callback runs once the clip is prepared and playback has begun.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(VideoPlayer))]
    public class UIVideoPlayer : MonoBehaviour
    {
        RawImage image;
        VideoPlayer videoPlayer;

        private Coroutine currentCoroutine;
        /// <summary>
        /// Cached and reused for every preparation poll, one tenth of a second apart.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(.1f);
        private void Awake()
        {
            image = GetComponent<RawImage>();
            videoPlayer = GetComponent<VideoPlayer>();
        }

        private void Start()
        {
            // White leaves the video texture untinted.
            image.color = Color.white;
        }

        public void Play()
        {
            this.Stop();
            this.currentCoroutine = StartCoroutine(PlayVideo());
        }

        public void Play(VideoClip clip, Action onPlayStart = null)
        {
            this.Stop();

            videoPlayer.clip = clip;
            this.currentCoroutine = StartCoroutine(PlayVideo(onPlayStart));
        }

        public void Stop()
        {
            if (this.currentCoroutine != null)
            {
                StopCoroutine(this.currentCoroutine);
            }

            videoPlayer.Stop();
        }

        IEnumerator PlayVideo(Action onPlayStart = null)
        {
            videoPlayer.Prepare();

            while (!videoPlayer.isPrepared)
            {
                yield return waitTime;
            }

            // The player's texture is read only once preparation has completed.
            image.texture = videoPlayer.texture;
            videoPlayer.Play();

            // Reached only after preparation; if Stop runs before then it cancels the coroutine,
            // so the callback never fires.
            onPlayStart?.Invoke();

            while (videoPlayer.isPlaying)
            {
                yield return null;
            }
        }
    }
}
