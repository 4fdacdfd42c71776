/*
 * Moves a point along way points one segment at a time. Init queues the points, and GetNextPoint
 * advances a 0-to-1 ratio by speed over segment length scaled by frame time. When the ratio
 * reaches 1, the next point is dequeued. After the last segment, Slerp clamps the ratio, so the
 * final point keeps being returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WayPointMover
{
    Queue<Vector3> wayPointQueue = new Queue<Vector3>();

    private Vector3 currentPoint;
    private Vector3 nextPoint;
    private float currentLength;
    private float currentRatio;

    /// <summary>
    /// Wayポイントの設定
    /// </summary>
    public void Init(Vector3[] wayPoints)
    {
        wayPointQueue.Clear();
        foreach(var p in wayPoints) wayPointQueue.Enqueue(p);
        // The first point is dequeued directly, so Init needs at least one point.
        currentPoint = wayPointQueue.Dequeue();
        // Setting nextPoint to the first point lets UpdateBezier move it into currentPoint and
        // take the second point as the target.
        nextPoint = currentPoint;
        UpdateBezier();
    }

    private void UpdateBezier()
    {
        if (wayPointQueue.Count < 1) return;
        currentRatio = 0;
        currentPoint = nextPoint;
        nextPoint = wayPointQueue.Dequeue();
        currentLength = Vector3.Distance(currentPoint, nextPoint);
    }

    /// <summary>
    /// デルタタイムを考慮して現在進行すべき位置を戻り値で返します。
    /// </summary>
    public Vector3 GetNextPoint(float moveSpeed)
    {
        // A zero-length segment, such as two equal points, is skipped by moving straight on to the
        // next.
        if(currentLength <= 0)
        {
            UpdateBezier();
            return currentPoint;
        }

        // Speed 5 on a 10-unit segment adds 0.5 to the ratio per second.
        currentRatio += (moveSpeed / currentLength) * Time.deltaTime;
        // Slerp treats the points as directions from the origin, so the path curves instead of
        // running straight between way points.
        Vector3 result = Vector3.Slerp(currentPoint, nextPoint, currentRatio);

        if (currentRatio >= 1) UpdateBezier();
        return result;
    }
}
