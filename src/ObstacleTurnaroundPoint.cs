/*
 * Trigger marking a U-turn route for obstacles. At a start point it makes an entering obstacle
 * non-kinematic and hands its waypoints to the obstacle's mover; at an end point it makes the
 * obstacle kinematic again.
 */
using UnityEngine;

public class ObstacleTurnaroundPoint : MonoBehaviour {
    [SerializeField] bool isStart = true;
    Vector3[] wayPoints;

    public void Init(Vector3[] wayPoints) {
        this.wayPoints = wayPoints;
    }

    void OnTriggerEnter(Collider col) {
        if (!col.gameObject.CompareTag("Obstacle")) return;

        var obstacle = (Obstacle)col.GetComponent<Dralavel.MapModel>().MapObj;

        if (!isStart) {
            obstacle.IsKinematic = true;
            return;
        }
        obstacle.IsKinematic = false;
        obstacle.WayPointMover.Init(wayPoints);
    }
}
