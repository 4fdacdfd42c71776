/*
 * Update reads the touch state every frame. A new touch stops any running snap and records where
 * the finger and the content started. Later frames move the content by the finger's offset. On
 * release, Update picks a page and starts Snap, which eases the content there and raises
 * OnFinishSnap. InitPages must set the page count first, or every page clamps to 0.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Horizontal pages of equal width. A drag moves the content with the finger; on release it
    /// snaps to the next page when dragged past flickDistance, else back to the current one.
    /// </summary>
    public class ScrollSnap : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;

        [SerializeField]
        private float pageWidth = 1080f;

        [SerializeField]
        private float flickDistance = 100f;

        [SerializeField]
        private float snapDuration = 0.2f;

        public event Action<int> OnFinishSnap;
        public event Action OnStartDrag;

        private int pageCount;
        private int currentPage;
        private bool isDragging;
        private float dragStartTouchX;
        private float dragStartContentX;
        private Coroutine snapCor;

        public void InitPages(int count)
        {
            pageCount = count;
            SetPagePosition(0);
        }

        /// <summary>
        /// Shows the page at once, without a snap event.
        /// </summary>
        public void SetPagePosition(int page)
        {
            if (snapCor != null) { StopCoroutine(snapCor); }
            // With no pages, Max gives 0, so the content sits at page 0; page 2 at width 1080 puts
            // content x at -2160.
            currentPage = Mathf.Clamp(page, 0, Mathf.Max(pageCount - 1, 0));
            SetContentX(-currentPage * pageWidth);
        }

        private void Update()
        {
            var touchInfo = TapUtility.GetTouchInfo();

            if (touchInfo == TouchInfo.Began)
            {
                // A snap left running would fight the finger for the content position.
                if (snapCor != null) { StopCoroutine(snapCor); }
                isDragging = true;
                dragStartTouchX = TapUtility.GetTouchPosition().x;
                dragStartContentX = content.anchoredPosition.x;
                if (OnStartDrag != null) { OnStartDrag(); }
            }
            else if (!isDragging)
            {
                return;
            }
            else if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary)
            {
                // The offset is not clamped, so the content can be dragged past the first or last
                // page until release.
                SetContentX(dragStartContentX + TapUtility.GetTouchPosition().x - dragStartTouchX);
            }
            else if (touchInfo == TouchInfo.Ended || touchInfo == TouchInfo.None)
            {
                isDragging = false;

                float dragDistance = TapUtility.GetTouchPosition().x - dragStartTouchX;
                int page = currentPage;
                // Dragging left by at least flickDistance goes to the next page; with 100, a drag
                // of -150 moves forward one page and one of -60 snaps back.
                if (dragDistance <= -flickDistance) { page++; }
                else if (dragDistance >= flickDistance) { page--; }
                page = Mathf.Clamp(page, 0, Mathf.Max(pageCount - 1, 0));

                snapCor = StartCoroutine(Snap(page));
            }
        }

        private IEnumerator Snap(int page)
        {
            // Set before the ease, so a drag that starts mid-snap judges its flick from the target
            // page.
            currentPage = page;
            // The ease starts from where the release left the content, not from the page position.
            float startX = content.anchoredPosition.x;
            float endX = -page * pageWidth;
            float timer = 0;

            while (timer < snapDuration)
            {
                // Unscaled time lets the snap run while the time scale is zero.
                timer += Time.unscaledDeltaTime;
                SetContentX(Mathf.Lerp(startX, endX, timer / snapDuration));
                yield return null;
            }

            // Sets the end exactly, which also covers a snapDuration of zero or less, when the
            // loop never runs.
            SetContentX(endX);
            if (OnFinishSnap != null) { OnFinishSnap(page); }
        }

        private void SetContentX(float x)
        {
            content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
        }
    }
}
