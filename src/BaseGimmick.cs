/*
 * Empty virtual hooks a floor gimmick can override: prepare, obstacle spawn, deactivate.
 */
using UnityEngine;

public abstract class BaseGimmick : MonoBehaviour {

    public virtual void Prepare(BaseFloor myFloor) { }
    public virtual void OnSpawnObstacle(Obstacle obs) { }
    public virtual void Deactivate() { }
}
