/*
 * Raised roundabout whose Awake paints each direct child of pillerParent with the environment's
 * shared TreeMat.
 */
using UnityEngine;
using Dralavel;

public class HighRoundabout : SideRoundabout {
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
}
