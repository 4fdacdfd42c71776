using UnityEngine;

/// <summary>
/// A car's lights; shows or hides every renderer under it together.
/// </summary>
public class ObstacleLight : MonoBehaviour
{
    public void Show()
    {
        UpdateState(true);
    }

    public void Hide()
    {
        UpdateState(false);
    }

    private void UpdateState(bool isShow)
    {
        foreach (var light in GetComponentsInChildren<Renderer>(true)) light.enabled = isShow;
    }
}
