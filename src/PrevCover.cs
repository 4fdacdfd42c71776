/*
 * Trigger that cuts a tutorial time stop short while the player stays inside. A touch release does
 * it, and so does having seen both no touch and a held touch, in either order. Either way it
 * clears canUse, disables this collider and releases the road. The two flags are never reset.
 */
using Dralavel;
using UnityEngine;

public class PrevCover : MonoBehaviour
{
    [SerializeField]
    private TutorialTimeStop timerStop = default!;

    private bool isStop;
    private bool isMove;

    private void OnTriggerStay(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        var touchInfo = TapUtility.GetTouchInfo();

        if (touchInfo == TouchInfo.Ended)
        {
            timerStop.canUse = false;
            GetComponent<Collider>().enabled = false;
            timerStop.NeedlessTimeStop();
        }
        else if (touchInfo == TouchInfo.None)
        {
            isStop = true;
        }
        else if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary)
        {
            isMove = true;
        }

        if (isStop && isMove)
        {
            timerStop.canUse = false;
            GetComponent<Collider>().enabled = false;
            timerStop.NeedlessTimeStop();
        }
    }
}
