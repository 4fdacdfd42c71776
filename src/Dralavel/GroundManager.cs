using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Puts the side piece of a floor through ObjectPutter, lined up with the floor's slope and
    /// turn. Everything put here follows the floor back to the pool when the floor is deactivated.
    /// </summary>
    public class GroundManager : SingletonMonoBehaviour<GroundManager>
    {
        [SerializeField]
        private int houseCount = 2;

        [SerializeField]
        private int treeCount = 3;

        [SerializeField]
        private int treeVariation = 3;

        // Distance of map objects from the road centre, and the signal's place beside the road.
        [SerializeField]
        private float innerDistance = 6f;

        [SerializeField]
        private Vector3 signalOffset = new Vector3(2.5f, 0f, 1.5f);

        public BaseSide PutGround(BaseFloor floor, Vector3 pos, SideType sideType, bool putTrafficSignal = false, bool isExecuteActivate = true)
        {
            var rot = Quaternion.Euler(floor.SlopeAngle, floor.HorizontalAngle, 0f);
            var sideTrans = Put(floor, GetSpawnerType(sideType), pos, isExecuteActivate);
            sideTrans.rotation = rot;

            if (sideType == SideType.MapObjGround)
            {
                PutMapObjects(floor, pos, rot);
            }

            if (putTrafficSignal)
            {
                // The signal stands at the far edge beside the road and faces the player.
                Put(floor, SpawnerType.TrafficSignal, pos + rot * signalOffset, true).rotation = rot * Quaternion.Euler(0f, 180f, 0f);
            }

            return sideTrans.GetComponent<BaseSide>();
        }

        private SpawnerType GetSpawnerType(SideType sideType)
        {
            switch (sideType)
            {
                case SideType.Waterway: return SpawnerType.Waterway;
                case SideType.SideRoad: return SpawnerType.SideRoad;
                case SideType.RailRoad: return SpawnerType.RailRoad;
                case SideType.Highway: return SpawnerType.HighwayRoad;
                case SideType.HighRoundabout: return SpawnerType.HighRoundabout;
                case SideType.SideDashRoad: return SpawnerType.SideDashCarRoad;
                case SideType.SideRoundabout: return SpawnerType.SideRoundabout;
                case SideType.SideAsteriskRoad: return SpawnerType.SideAsteriskRoad;
                default: return SpawnerType.Ground;
            }
        }

        /// <summary>
        /// Houses and trees at random spots on both sides, away from the road; a tree that lands
        /// on a road removes itself.
        /// </summary>
        private void PutMapObjects(BaseFloor floor, Vector3 pos, Quaternion rot)
        {
            float outer = Mathf.Max(innerDistance, floor.RoadLength * 0.5f - 2f);
            float halfWidth = floor.RoadWidth * 0.25f;

            for (int sign = -1; sign <= 1; sign += 2)
            {
                for (int i = 0; i < houseCount; i++)
                {
                    var offset = new Vector3(sign * Random.Range(innerDistance, outer), 0f, Random.Range(-halfWidth, halfWidth));
                    Put(floor, SpawnerType.House, pos + rot * offset, true).rotation = rot;
                }

                for (int i = 0; i < treeCount; i++)
                {
                    var offset = new Vector3(sign * Random.Range(innerDistance, outer), 0f, Random.Range(-halfWidth, halfWidth));
                    // Trees keep the random yaw they take on activation.
                    Put(floor, SpawnerType.Tree, pos + rot * offset, true).GetComponent<Tree>().ShowTree(Random.Range(0, treeVariation));
                }
            }
        }

        private Transform Put(BaseFloor floor, SpawnerType type, Vector3 pos, bool isActivate)
        {
            var trans = ObjectPutter.Instance.PutObject(type, isActivate);
            trans.position = pos;
            floor.AddFollower(trans.GetComponent<MapObject>());
            return trans;
        }
    }
}
