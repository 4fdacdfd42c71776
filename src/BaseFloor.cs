/*
 * Base for one segment of the track. Init stores the link to the previous floor and the
 * level-table data. Place then positions and rotates the segment so it continues from the previous
 * floor's EndPos, and the floor's gimmick prepares last. Callers pass the player's transform to
 * UpdateForward, which steers toward topPos, and to IsReached, which uses prevDiff as state across
 * calls. Obstacles come from the object putter and are tied to this floor; a box overlap finds
 * them again so they are deactivated with it. Subclasses override Place, UpdateCenterColor and the
 * empty hooks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static LevelTable;
using UnityEngine;
using Dralavel;

public abstract class BaseFloor : MapObject
{

    /// <summary>
    /// Length runs along world x in obstacle boxes and GetMaxPos. Width is the extent along the
    /// floor's forward and sets the spacing between consecutive floors.
    /// </summary>
    protected float roadLength;
    protected float roadWidth;
    protected int slopeAngle; // x軸の傾き
	protected int horizontalAngle; // y軸の傾き
	protected Floor myFloorInfo;
	[SerializeField]
	[ReadOnly]
	int floorId;
	[SerializeField]
	[ReadOnly]
	int totalFloorId;
	/// <summary>
	/// Smallest distance IsReached has seen so far. Init resets it to 99999, so the first check
	/// records a real value.
	/// </summary>
	[HideInInspector]
	public float prevDiff;

	/// <summary>
	/// Point half a road width ahead of EndPos, recomputed at the end of Place.
	/// </summary>
	Vector3 topPos;
	public Vector3 TopPos{get{return topPos;}}

	public float RoadLength{get{return roadLength;}}
	public float RoadWidth{get{return roadWidth;}}
	public int SlopeAngle{get{return slopeAngle;}}
	public int HorizontalAngle{get{return horizontalAngle;}}
	public Floor MyFloorInfo{ get { return myFloorInfo; } }

    public BaseFloor PrevFloor { get; private set; }
    public BaseFloor NextFloor { get; private set; }
    /// <summary>
    /// World position left by Place, which the next floor uses as its anchor.
    /// </summary>
    public Vector3 EndPos { get; protected set; }

	public int FloorId {
		get {
			return floorId;
		}
		set {
			floorId = value;
		}
	}

	public int TotalFloorId {
		get {
			return totalFloorId;
		}
		set {
			totalFloorId = value;
		}
	}

	public bool IsPassed{ get; private set; }

    /// <summary>
    /// Stores the same data as Init but skips placement, ids, prevDiff and the gimmick. EndPos
    /// becomes the current world position, so it suits a floor that is already positioned.
    /// </summary>
    public void SetParameter(BaseFloor prevFloor, Floor floorInfo, float _roadLength, float _roadWidth)
    {
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
		myFloorInfo = floorInfo;
		slopeAngle = floorInfo.slopeAngle;
		horizontalAngle = floorInfo.horizontalAngle;
        EndPos = MyWorldPos;
    }

	/// <summary>
	/// Order matters: every field must be set before Place, since Place reads PrevFloor, both
	/// angles and roadWidth. The gimmick's Prepare runs after placement, so it sees the final
	/// position. NextFloor is cleared so a floor initialized again does not keep its old link.
	/// </summary>
	public virtual void Init(BaseFloor prevFloor, Floor floorInfo, float _roadLength, float _roadWidth, int floorNum, int totalFloorNum){
        if (NextFloor != null)
        {
            NextFloor = null;
        }
        prevDiff = 99999f;
        PrevFloor = prevFloor;
        roadLength = _roadLength;
        roadWidth = _roadWidth;
		myFloorInfo = floorInfo;
		slopeAngle = floorInfo.slopeAngle;
		horizontalAngle = floorInfo.horizontalAngle;
		FloorId = floorNum;
		TotalFloorId = totalFloorNum;
		IsPassed = false;
		Place (floorInfo);
		if (floorInfo.myGimmick != null) {
			floorInfo.myGimmick.Prepare (this);
		}
	}

	/// <summary>
	/// Without a previous floor, the segment sits three road widths behind the origin. Otherwise
	/// the new center is the previous EndPos plus half a width along each floor's sloped forward,
	/// so the two edges meet. For example, with width 10 and both slopes 0, the center lands 10
	/// units ahead.
	/// </summary>
	protected virtual void Place (Floor floorInfo)
    {
		float haba = roadWidth / 2f;
		Vector3 floorPos = Vector3.zero;
		if (PrevFloor == null) {
			floorPos = Vector3.back * roadWidth * 3f;
		} else {
			Vector3 prevUnit = Quaternion.Euler (PrevFloor.SlopeAngle, 0f, 0f) * Vector3.forward * haba;
			Vector3 newUnit = Quaternion.Euler (slopeAngle, 0f, 0f) * Vector3.forward * haba;
			floorPos = PrevFloor.EndPos + prevUnit + newUnit;
		}
		MoveWorldPos (floorPos);
		UpdateLocalRotation (Vector3.right * slopeAngle);
		// When either floor turns, the slope-only placement is redone. The floor faces the
		// previous forward one width past EndPos, swings about a corner by the angle difference,
		// then tilts about the midpoint of its back edge by the slope difference.
		if (PrevFloor != null) {
			if (horizontalAngle != 0 || PrevFloor.HorizontalAngle != 0) {
				Vector3 prevForward = PrevFloor.Forward;
				transform.forward = prevForward;
				MoveWorldPos (PrevFloor.EndPos + Forward * roadWidth);
				int angleDiff = horizontalAngle - PrevFloor.HorizontalAngle;
                if (angleDiff != 0){
					// The pivot is half a width times sqrt 2 from the center. At 135 degrees that
					// is the back-right corner, for a positive (clockwise) difference; at 225
					// degrees it is the back-left corner, for a negative one.
					Vector3 rotatePos = MyWorldPos + Quaternion.Euler (0f, 135 + (0 < angleDiff ? 0 : 90), 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f);
					transform.RotateAround (rotatePos, Vector3.up, angleDiff);
				}
				MyTrans.RotateAround (MyWorldPos - Forward * haba, MyTrans.right, slopeAngle - PrevFloor.SlopeAngle);
				if (angleDiff != 0) {
					PutFiller (0 < angleDiff);
				}
			}
		}
		// The step offset is applied after all rotations, along the floor's own up.
		transform.Translate (Vector3.up * floorInfo.step);
        EndPos = MyWorldPos;
		topPos = EndPos + Forward * roadWidth * 0.5f;
    }

	public virtual void SetNextFloor(BaseFloor nextFloor){
        NextFloor = nextFloor;
    }

	/// <summary>
	/// Returns the player's next forward, easing from its current forward at rate interval*4. A
	/// downward aim at topPos gets the player's current pitch instead. If the aim is nearly
	/// perpendicular to this floor (|dot| &lt; 0.3), the target is the floor forward. Otherwise the
	/// target is 15% of the way from the floor forward toward the aim.
	/// </summary>
	public virtual Vector3 UpdateForward (float interval, Transform playerTrans)
    {
		Vector3 toTopDic = (topPos - playerTrans.position).normalized;
		if (toTopDic.y < 0f) {
			toTopDic.y = playerTrans.forward.y;
		}
		Vector3 forward = Forward;
		if (Mathf.Abs (Vector3.Dot (toTopDic, forward)) < 0.3f) {
			return Vector3.Lerp (playerTrans.forward, forward, interval * 4f);
		}
		Vector3 shouldForward = Vector3.Lerp (transform.forward, toTopDic, 0.15f);
		return Vector3.Lerp (playerTrans.forward, shouldForward, interval * 4f);
    }

	/// <summary>
	/// Returns true only once the distance to a point half a width ahead of the next floor's center
	/// stops shrinking, and the player's z is also past that center's z minus half a width. This
	/// floor's own center is used when there is no next floor. With width 10 and the next floor at
	/// z 20, the player must pass z 15.
	/// </summary>
	public virtual bool IsReached (Transform playerTrans)
    {
        Vector3 nextPos = Vector3.zero;
        if (NextFloor == null)
        {
            nextPos = MyWorldPos;
        }
        else
        {
            nextPos = NextFloor.MyWorldPos;
        }
		float newDiff = (nextPos - (-Forward * roadWidth * 0.5f) - playerTrans.position).magnitude;
        // While the distance keeps falling it is recorded and the check fails. An unchanged
        // distance also fails.
        if (newDiff < prevDiff)
        {
            prevDiff = newDiff;
            return false;
        }
        if (newDiff == prevDiff)
        {
            return false;
        }
        float dist = nextPos.z - roadWidth * 0.5f - playerTrans.position.z;
        if(0 <= dist){
            return false;
        }
        return true;
    }

	public virtual void Passed(){
		IsPassed = true;
	}

	public virtual void Reached(Transform playerTrans){
	}

	public virtual void OnCrash(){
	}

	/// <summary>
	/// Removes the floor's traffic along with it; trains are left out by GetObstaclesOnRoad.
	/// </summary>
	protected override void OnDeactivate ()
    {
        var obstacles = GetObstaclesOnRoad();
        foreach(var obs in obstacles){
            obs.Deactivate();
        }
    }

    protected virtual MapObject[] GetObstaclesOnRoad(){
        Vector3 pos = MyWorldPos;
        // The box's half extents are half the length, 3 up, and 0.1 short of half the width. Every
        // hit must carry a MapModel.
        Vector3 halfSize = new Vector3(roadLength / 2f, 3f, roadWidth / 2f - 0.1f);
        int layerMask = LayerMask.GetMask("Obstacle");
        return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, pos, halfSize, layerMask).Select(n => n.GetComponent<MapModel>().MapObj)
                                                                             .Where(n => n.GetComponent<Train>() == null).ToArray();
    }

	/// <summary>
	/// Spawn point at the right or left end of the floor along world x, 0.02 above it. With
	/// isShift, the right end moves a quarter width backward along the slope and the left end a
	/// quarter width forward. Without it, both stay on the center line.
	/// </summary>
	protected virtual Vector3 GetMaxPos (bool isRight, bool isShift = true)
    {
		Vector3 fixPos = MyWorldPos + Vector3.up * 0.02f;
		if (isRight) {
			fixPos += Vector3.right * roadLength * 0.5f;
			if (isShift) {
				fixPos += Quaternion.Euler (slopeAngle, 0f, 0f) * Vector3.back * roadWidth * 0.25f;
			}
		} else {
			fixPos += Vector3.left * roadLength * 0.5f;
			if (isShift) {
				fixPos += Quaternion.Euler (slopeAngle, 0f, 0f) * Vector3.forward * roadWidth * 0.25f;
			}
		}
		return fixPos;
    }

	/// <summary>
	/// Right-lane obstacles face -90 degrees yaw, left-lane ones +90. roadLength goes in where the
	/// other overload passes an explicit distance, and the gimmick, if any, gets a chance to adjust
	/// the obstacle.
	/// </summary>
	protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f){
		Obstacle obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
		Vector3 angle = Vector3.up * 90f;
		if(isRightLane){
			angle *= -1;
		}
		obstacle.MoveWorldPos(spawnPos);
		obstacle.UpdateWorldRotation(angle);
		obstacle.Init (this, roadLength, speedRate);
		if (myFloorInfo.myGimmick != null) {
			myFloorInfo.myGimmick.OnSpawnObstacle (obstacle);
		}
	}

	protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane,float distance,  float speedRate = 1f){
		Obstacle obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
		Vector3 angle = Vector3.up * 90f;
		if(isRightLane){
			angle *= -1;
		}
		obstacle.MoveWorldPos(spawnPos);
		obstacle.UpdateWorldRotation(angle);
		obstacle.Init (this, distance, speedRate);
		if (myFloorInfo.myGimmick != null) {
			myFloorInfo.myGimmick.OnSpawnObstacle (obstacle);
		}
	}


	/// <summary>
	/// Waits three frames, then deactivates every hit on the Obstacle layer, triggers included. The
	/// query box is 1.2 widths wide, 20 tall and 600 long, turned by rotateAngle about y.
	/// </summary>
	protected IEnumerator ClearObstacle(float width, int rotateAngle){
		yield return null;
		yield return null;
		yield return null;
		Collider[] colliers = Physics.OverlapBox (transform.position, new Vector3 (width * 0.6f,10f, 300f), Quaternion.Euler(Vector3.up * rotateAngle), LayerMask.GetMask ("Obstacle"), QueryTriggerInteraction.Collide);
		if (colliers == null || colliers.Length == 0) {
			yield break;
		}
		int max = colliers.Length;
		for (int i = 0; i < max; ++i) {
			colliers [i].GetComponent<MapModel> ().MapObj.Deactivate ();
		}
	}

	protected virtual void UpdateCenterColor(){
	}

	/// <summary>
	/// Builds a mesh filling the gap between the previous floor's front edge and this floor's back
	/// edge at a turn. Corner points are taken relative to basePos, the previous floor's front
	/// corner on the turning side, and the mesh is placed there. Each side runs through three
	/// points whose middle one is the chord midpoint pushed sideways by 1% of the width.
	/// </summary>
	protected virtual void PutFiller(bool isClockwise){
		Vector3 basePos = PrevFloor.EndPos + Quaternion.Euler (0f, (isClockwise ? 45 : -45), 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f);
		Vector3 bottomPrevPos = PrevFloor.EndPos + Quaternion.Euler (0f, 45f, 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f) - basePos;
		Vector3 topPrevPos = PrevFloor.EndPos + Quaternion.Euler (0f, -45f, 0f) * PrevFloor.Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f) - basePos;
		Vector3 bottomNowPos = MyWorldPos + Quaternion.Euler (0f, 135f, 0f) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f) - basePos;
		Vector3 topNowPos = MyWorldPos + Quaternion.Euler (0f, 225f, 0f) * Forward * (roadWidth * 0.5f) * Mathf.Sqrt (2f) - basePos;
		List<Vector3> bottomList = new List<Vector3>();
		List<Vector3> topList = new List<Vector3>();
		if (isClockwise) {
			bottomList.Add (topPrevPos);
			bottomList.Add ((topPrevPos + topNowPos) * 0.5f + Quaternion.Euler (0f, -90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
			bottomList.Add (topNowPos);
			topList.Add (bottomPrevPos);
			topList.Add ((bottomPrevPos + bottomNowPos) * 0.5f + Quaternion.Euler (0f, -90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
			topList.Add (bottomNowPos);
		} else {
			bottomList.Add (bottomPrevPos);
			bottomList.Add ((bottomPrevPos + bottomNowPos) * 0.5f + Quaternion.Euler (0f, 90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
			bottomList.Add (bottomNowPos);
			topList.Add (topPrevPos);
			topList.Add ((topPrevPos + topNowPos) * 0.5f + Quaternion.Euler (0f, 90f, 0f) * (PrevFloor.Forward + Forward).normalized * roadWidth * 0.01f);
			topList.Add (topNowPos);
		}
		Transform fillerTrans = ObjectPutter.Instance.PutObject (SpawnerType.MeshMaker);
		MeshMaker maker = fillerTrans.GetComponent<MeshMaker> ();
		int division = 10;
		Vector3 direct = Forward;
		List<MeshInfo> meshList = new List<MeshInfo> ();
		// Sampling t at 0, 0.1, up to 1 gives 11 cross-sections. Each section's direction is set
		// once the next center is known and points toward it. The last section takes this floor's
		// forward.
		for (int i = 0; i <= division; ++i) {
			float t = Mathf.Clamp01 ((float)i / division);
			Vector3 bottomPos = DralavelMath.CalcBezierPos (bottomList, t);
			Vector3 topPos = DralavelMath.CalcBezierPos (topList, t);
			Vector3 centerPos = Vector3.Lerp (topPos, bottomPos, 0.5f);
			MeshInfo info = new MeshInfo (centerPos, (isClockwise ? topPos : bottomPos), (isClockwise ? bottomPos : topPos));
			if (i == division) {
				info.SetDirect (direct);
			}
			if (0 < i) {
				meshList [meshList.Count - 1].SetDirect ((centerPos - meshList [meshList.Count - 1].Pos).normalized);
			}
			meshList.Add (info);
		}
		maker.MakeMesh (meshList, EnvironmentManager.Instance.PlayerRoadMat, false);
		fillerTrans.position = basePos;
	}
}
