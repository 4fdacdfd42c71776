/*
 * One-shot tutorial pause trigger: its collider is disabled on the first player entry. With canUse
 * set, it fades time to 0 and dims the light over 0.2 s until the touch is let go. It then
 * restores both, releases the road and hides the spot. With canUse cleared by PrevCover, it only
 * releases the road.
 */
using Dralavel;
using System.Collections;
using UnityEngine;

public class TutorialTimeStop : MonoBehaviour
{
    [HideInInspector]
    public bool canUse = true;

    [SerializeField]
    private TutorialStop myRoad = default!;

    [SerializeField]
    private TutorialSpot spot = default!;

    private DirectionalLight myLight = default!;

    private void Awake()
    {
        myLight = FindObjectOfType<DirectionalLight>();
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        if (!canUse)
        {
            myRoad.OnRelease();
            GetComponent<Collider>().enabled = false;
            return;
        }

        StartCoroutine(TimerStoper());
        GetComponent<Collider>().enabled = false;
    }

    public void NeedlessTimeStop()
    {
        myRoad.OnRelease();
        GetComponent<Collider>().enabled = false;
    }

    private IEnumerator TimerStoper()
    {
        // Touch state is read on entry; if the touch is not held at that moment, the loop is
        // skipped and time is restored at once.
        var touchInfo = TapUtility.GetTouchInfo();

        SingletonMonoBehaviour<TimeController>.Instance.FadeTimer(1f, 0f, 0.2f);
        myLight.UpdateIntensity(1f, 0f, 0.2f);

        while (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary)
        {
            yield return null;
            touchInfo = TapUtility.GetTouchInfo();

            if (touchInfo == TouchInfo.Ended || touchInfo == TouchInfo.None)
            {
                break;
            }
        }

        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);
        myLight.UpdateIntensity(1f, 0.2f);
        myRoad.OnRelease();
        yield return new WaitForSeconds(0.1f);
        spot.Hide();
    }
}
