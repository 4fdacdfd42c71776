using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Follows a target every frame while tracking is on: Sync sits on the target, DiffSync keeps
    /// basePos away from it.
    /// </summary>
    public class TargetTracker : MonoBehaviour
    {
        public enum TrackType
        {
            Sync,
            DiffSync
        }

        [SerializeField]
        private Transform target;

        [SerializeField]
        private TrackType trackType = TrackType.DiffSync;

        [SerializeField]
        protected Vector3 basePos;

        [SerializeField]
        protected bool playTracking = true;

        public Transform Target { get { return target; } }
        public TrackType MyTrackType { get { return trackType; } }

        /// <summary>
        /// A DiffSync tracker with a target but no offset keeps the offset it starts with.
        /// </summary>
        protected virtual void Awake()
        {
            if (target != null && trackType == TrackType.DiffSync && basePos == Vector3.zero)
            {
                basePos = transform.position - target.position;
            }
        }

        protected virtual void Update()
        {
            if (!playTracking) return;
            SyncPos();
        }

        public void UpdateIsTrack(bool isTrack)
        {
            playTracking = isTrack;
        }

        public void UpdateTarget(Transform newTarget)
        {
            target = newTarget;
        }

        public void UpdateBasePos(Vector3 pos)
        {
            basePos = pos;
        }

        protected void SyncPos()
        {
            if (target == null) return;
            transform.position = trackType == TrackType.DiffSync ? target.position + basePos : target.position;
        }
    }
}
