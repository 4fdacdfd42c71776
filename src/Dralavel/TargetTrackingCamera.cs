/*
 * Camera that follows the player target and can end the run when the player falls too low in the
 * view. Start registers it with CameraProvider and hooks game and player events: a goal stops
 * tracking and approach, player deactivation stops tracking after a short delay, and activation
 * above level 0 turns approach on. Each Update either calls the base SyncPos or, while approaching
 * near the target with an Operational player, eases toward the target. If the target then drops
 * into the lowest tenth of the viewport, the camera shakes, tells the player, eases in for about a
 * second and calls GameOver.
 */
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    public class TargetTrackingCamera : TargetTracker
    {
        // Serialize fields
        [SerializeField] bool canUseApproach = true;

        // Variables
        Vector3 diffPos;
        
        PlayerProvider playerProvider;

        bool isGameOver = false;
        bool isApproach;

        // Functions
        public void UpdateUseApproach(bool canUse)
        {
            canUseApproach = canUse;
        }

        protected override void Awake()
        {
            base.Awake();
            // diffPos is the camera's starting offset from the target; IsFar compares the current
            // z gap against it.
            diffPos = transform.position - Target.position;
        }

        void Start()
        {
            SingletonMonoBehaviour<CameraProvider>.Instance.UpdateTracker(this);

            // On goal, tracking and approach stop. Approach stays off until the activation
            // handler turns it back on above level 0.
            SingletonMonoBehaviour<GameManager>.Instance.OnGoal += () =>
            {
                UpdateIsTrack(false);
                canUseApproach = false;
            };
            
            playerProvider = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;

            playerProvider.onDeactivateAction += (opponent,rate)=> {
                // Tracking stops 0.05 s later rather than at once, so the camera keeps following
                // for a few more frames.
                StartCoroutine(LateAction());
                isApproach = false;
            };

            playerProvider.onActivateAction += ()=> 
            {
                if (0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel)
                {
                    isApproach = true;
                    canUseApproach = true;
                }
            };
        }

        public void Reactivate()
        {
            Vector3 pos = Target.position;
            if (MyTrackType == TrackType.DiffSync)
                pos += basePos;
            // The camera is placed 3 units back on z from the target, and basePos is added only in
            // DiffSync mode.
            pos.z -= 3.0f;
            transform.position = pos;

            isApproach = true;
            isGameOver = false;
            UpdateIsTrack(true);
        }

        protected override void Update()
        {
            if (!playTracking)
                return;

            if (isGameOver)
                return;

            // Example for IsFar: with a starting z gap of -10, a current gap of -10.3 gives -0.3,
            // which counts as far, so SyncPos runs instead of the approach.
            if (canUseApproach && isApproach && !IsFar())
            {
                // A non-Operational player skips both the approach and the frame-out check for
                // this frame.
                if(playerProvider.MyState != ActorState.State.Operational)
                    {return;}

                UpdateApproach();

                if (IsFrameOut())
                {
                    GameOver();
                    return;
                }
            }
            else
            {
                SyncPos();
            }
        }
        
        IEnumerator LateAction()
        {
            yield return new WaitForSeconds(0.05f);
            UpdateIsTrack(false);
        }

        float GetDistance()
        {
            return transform.position.z - Target.position.z;
        }

        bool IsFar()
        {
            return (transform.position.z - Target.position.z - diffPos.z) <= -0.2f;
        }
        
        bool IsFrameOut()
        {
            return SingletonMonoBehaviour<CameraProvider>.Instance.GetViewportPos(Target.position).y < 0.1f;
        }

        void UpdateApproach()
        {
            Vector3 pos = Target.position;
            pos.y += basePos.y;
            // The lerp factor is deltaTime / 16, so at 60 fps each frame closes only 1/960 of the
            // remaining distance, which makes a slow drift toward the target.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime / 16);
        }

        void GameOver()
        {
            // Setting isGameOver first stops Update from moving the camera while the closing
            // approach runs.
            isGameOver = true;
            SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.7f, 0.5f);
            playerProvider.OnFrameOut();
            StartCoroutine(Approach());
        }

        IEnumerator Approach()
        {
            float timer = 0;
            // The loop runs for about one second of scaled time, lerping by the full deltaTime
            // each frame, which is 16 times faster than UpdateApproach.
            while (timer < 1)
            {
                timer += Time.deltaTime;
                Vector3 pos = Target.position;
                pos.y += basePos.y;
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime);
                yield return null;
            }
            // The game-over call happens only after the closing approach has finished.
            SingletonMonoBehaviour<GameManager>.Instance.GameOver();
        }
    }
}
