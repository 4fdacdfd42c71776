/*
 * Raised side road. Its pillars take the environment's TreeMat on Awake, and activation replaces
 * the caller's spawn interval with its own.
 */
using UnityEngine;
using Dralavel;

public class Highway : SideRoad {
    [SerializeField] Transform pillerParent;

    protected override void Awake() {
        base.Awake();

        UpdateState();
    }

    void UpdateState() {
        foreach (Transform tf in pillerParent) {
            tf.GetComponent<Renderer>().sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        }
    }

    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval) {
        // Ignores the incoming spawnInterval: gaps are 1.4 to 3.8 s and the speed rate is 2 to
        // 2.5, and ground is put at the floor's end.
        base.Activate(floor, () => Random.Range(1.4f, 3.8f));
        UpdateSpeedRate(Random.Range(2f, 2.5f));

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.MapObjGround);
    }
}
