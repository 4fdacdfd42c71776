/*
 * A floor whose bridge tilts up and back down in an endless timed loop once placed. A floor not
 * marked as start turns its bridge around and shifts itself forward before the loop begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dralavel;
using Object = UnityEngine.Object;

public class MovableBridge : AirSpace
{
    [SerializeField] bool isStart;
    [SerializeField] List<Renderer> bridgePartsList;
    [SerializeField] MapObject bridge;

    Coroutine moveCor;

    /// <summary>
    /// Takes effect only if called before Place, which reads isStart.
    /// </summary>
    public void UpdateState(bool _isStart)
    {
        isStart = _isStart;
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        if(!isStart)
        {
            bridge.Rotate(Vector3.up * 180, Space.World);
            transform.Translate(Forward * roadWidth * 0.65f);
        }

        // Stops any earlier loop so that placing again never runs two on one bridge.
        if(moveCor != null) StopCoroutine(moveCor);
        moveCor = StartCoroutine(Move());
    }

    protected override void UpdateCenterColor()
    {
        if (centerFloor == null) return;

        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;

        for (int i = 0; i < bridgePartsList.Count; i++)
        {
            bridgePartsList[i].sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        }
    }


    IEnumerator Move()
    {
        Vector3 baseAngle = bridge.MyLocalRotation;

        // Maps angles above 180 to negative ones, for example 350 to −10, so the 40-degree offset
        // is applied to a value near zero.
        if(180 < baseAngle.x) baseAngle.x = baseAngle.x % 360 - 360;

        while(true)
        {
            yield return new WaitForSeconds(3);

            bridge.UpdateLocalRotation(baseAngle, baseAngle + Vector3.left * 40, 3);

            // Each cycle waits 3, starts a 40-degree change toward negative x, waits 4.5, starts
            // the return and waits 3: 10.5 seconds in all.
            yield return new WaitForSeconds(4.5f);
            bridge.UpdateLocalRotation(baseAngle + Vector3.left * 40, baseAngle, 3);

            yield return new WaitForSeconds(3);
        }
    }
}
