using UnityEngine;
using Dralavel;

public class HighRoundabout : SideRoundabout {
    [SerializeField] Transform pillerParent;

    protected override void Awake() {
        base.Awake();

        UpdateState();
    }

    /// <summary>
    /// Every pillar child is given the environment tree material.
    /// </summary>
    void UpdateState() {
        foreach (Transform tf in pillerParent) {
            var mat = tf.GetComponent<Renderer>().sharedMaterial;

            mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;

            tf.GetComponent<Renderer>().sharedMaterial = mat;
        }
    }
}
