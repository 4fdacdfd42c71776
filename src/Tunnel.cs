/*
 * On Awake the renderer takes the environment's shared TreeMat. Any Obstacle-tagged collider
 * entering the trigger has its map object deactivated.
 */
using UnityEngine;
using Dralavel;

public class Tunnel : MonoBehaviour {
    void Awake() {
        UpdateState();
    }

    void UpdateState() {
        var mat = GetComponent<Renderer>().sharedMaterial;

        mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;

        GetComponent<Renderer>().sharedMaterial = mat;
    }

    void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Obstacle")) return;

        coll.GetComponent<MapModel>().MapObj.Deactivate();
    }
}
