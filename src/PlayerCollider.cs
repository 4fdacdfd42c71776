using UnityEngine;

/// <summary>
/// Passes the player's collisions with obstacles to the provider. In power-up the car hit is
/// launched away before the provider hears of it.
/// </summary>
public class PlayerCollider : MonoBehaviour
{
    private PlayerProvider provider;
    private Collider[] colliders;

    public void Prepare()
    {
        provider = GetComponent<PlayerProvider>();
        colliders = GetComponentsInChildren<Collider>(true);
    }

    public void Init()
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }
    }

    /// <summary>
    /// The collision resolves to the obstacle's root, which is tagged Obstacle and holds the
    /// Obstacle; anything else is ignored.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        var obstacle = coll.transform.GetComponent<Obstacle>();
        if (obstacle == null || !coll.transform.CompareTag("Obstacle")) return;

        if (provider.MyState == Dralavel.ActorState.State.Operational && provider.MyMode == PlayerState.Mode.PowerUp)
        {
            obstacle.Lanch();
        }

        provider.OnCollideEnter(coll.transform);
    }
}
