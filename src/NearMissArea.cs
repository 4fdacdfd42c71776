/*
 * Trigger around the player that scores a near miss for each "Obstacle" collider entering it
 * before the goal. It adds the level's current score amount, shows a popup at the nearest point
 * and counts the miss on the player.
 */
using UnityEngine;
using Dralavel;

public class NearMissArea : MonoBehaviour
{
    [SerializeField]
    private PlayerProvider playerProvider = default;

    private const string NearMissCountKey = "NearMissCount";

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Obstacle"))
        {
            return;
        }

        if (this.playerProvider.MyState == ActorState.State.Goal)
        {
            return;
        }

        int addScore = SingletonMonoBehaviour<LevelManager>.Instance.CurrentAddScore;

        Vector3 effectPos = coll.ClosestPoint(transform.position);

        // Keeps the popup clear of the player: a point within 1 unit on x is pushed 2 units
        // further out, so x 0.5 beside a player at 0 becomes 2.5.
        if (Mathf.Abs(effectPos.x - transform.position.x) < 1)
        {
            effectPos.x += effectPos.x < transform.position.x ? -2 : 2;
        }

        ScoreManager.Instance.Increase(addScore, effectPos, LanguageTranslater.Loc("play.nearmiss"));

        playerProvider.TotalNearMissCount++;
    }

}
