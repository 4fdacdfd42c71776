using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class SideRoundabout : BaseSide
{
    [SerializeField]
    private float radius = 25;

#if UNITY_EDITOR
    [SerializeField]
    private int startAngle;

    [SerializeField]
    private int endAngle;
#else
    private int startAngle;
    private int endAngle;
#endif

    [SerializeField]
    private Transform startObstacleTrans;
    [SerializeField]
    private Transform endObstacleTrans;

    [SerializeField]
    private bool isDebugView;

    private float sideRoadLength = 7;
    private bool isCrash = false;

    [SerializeField]
    private ObstacleTurnaroundPoint startObstacleTurnaroundPoint;
    [SerializeField]
    private ObstacleTurnaroundPoint endObstacleTurnaroundPoint;

    PlayerMover playerMover;
    ObstacleSpawner obstacleSpawner;
    [SerializeField]
    Transform obstaclePosTrans;

    [SerializeField]
    GameObject roundPart;

    public void Activate(BaseFloor floor, LevelTable.Floor floorInfo)
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        isCrash = false;

        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;

        float obstacleRate = floorInfo.freeParam3;

        startObstacleTrans.transform.localRotation = Quaternion.Euler(Vector3.up * startAngle);
        endObstacleTrans.transform.localRotation = Quaternion.Euler(Vector3.up * endAngle);

        var spawner = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.ObstacleSpawner);
        spawner.SetPositionAndRotation(obstaclePosTrans.position, obstaclePosTrans.rotation);
        obstacleSpawner = spawner.GetComponent<ObstacleSpawner>();
        obstacleSpawner.Activate(floor, obstacleRate, () => UnityEngine.Random.Range(1f, 3f), false);

        var pointArray = GetWayPoints(transform.position + Vector3.up * 2.2f, GetRoundPoint(startAngle + 180f, radius + 2f), startAngle + 180f, endAngle + 180f, .25f);
        startObstacleTurnaroundPoint.Init(pointArray);

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.Ground, isExecuteActivate: false);

        RemoveObstacle();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }

    private Vector3[] GetWayPoints(Vector3 diff, Vector3 startPos, float from, float to, float radiusDiff)
    {
        List<Vector3> resultList = new List<Vector3>();
        if (to < from) to += 360f;
        int num = (int)(Mathf.Abs(from - to) / 15) - 1;
        resultList.Add(diff + startPos);
        Vector3 r = GetRoundPoint(from + 15f, radius);
        resultList.Add(diff + Vector3.Slerp(startPos, r, .5f));
        resultList.Add(diff + r);
        for (int i = 1; i < num; i++)
        {
            float angle = from + (i + 1) * 15f;
            r = GetRoundPoint(angle, radius + radiusDiff);
            resultList.Add(diff + r);
        }
        Vector3 preRoundPoint = GetRoundPoint(to, radius + 2);
        resultList.Add(diff + Vector3.Slerp(r, preRoundPoint, .5f));
        resultList.Add(diff + preRoundPoint);
        resultList.Add(diff + GetRoundPoint(to, radius + 5));
        resultList.Add(diff + GetRoundPoint(to, radius + 10));
        return resultList.ToArray();
    }

    private Vector3 GetRoundPoint(float angle, float radius)
    {
        angle = (-angle - 90f) * Mathf.Deg2Rad;
        return radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }

    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;
        obstacleSpawner.OnCrash();
    }

    void RemoveObstacle()
    {
        StartCoroutine(ClearObstacle(radius));
    }

    protected IEnumerator ClearObstacle(float width)
    {
        yield return null;
        yield return null;
        yield return null;

        var list = Physics.OverlapSphere(transform.position, width, LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);
        if (list == null || list.Length == 0) yield break;
        int max = list.Length;
        for (int i = 0; i < max; i++)
        {
            list[i].GetComponent<MapModel>().MapObj.Deactivate();
        }
    }
}
