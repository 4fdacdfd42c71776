using UnityEngine;

/// <summary>
/// A map object drawn by sprites, such as a patrol car's lamp.
/// </summary>
public class SpriteMapObject : MapObject
{
    public override void Show()
    {
        UpdateState(true);
    }

    public override void Hide()
    {
        UpdateState(false);
    }

    private void UpdateState(bool isShow)
    {
        foreach (var sprite in GetComponentsInChildren<SpriteRenderer>(true)) sprite.enabled = isShow;
    }
}
