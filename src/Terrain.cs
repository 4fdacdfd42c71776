/*
 * Tints this renderer's shared material, the fog and the main camera background with the
 * environment's current colour.
 */
using Dralavel;
using UnityEngine;

public class Terrain : MonoBehaviour
{
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        var mat = GetComponent<Renderer>().sharedMaterial;
        var env = SingletonMonoBehaviour<EnvironmentManager>.Instance;
        mat.SetColor("_Color", env.CurrentColor);
        RenderSettings.fogColor = env.CurrentColor;
        Camera.main.backgroundColor = env.CurrentColor;
    }
}
