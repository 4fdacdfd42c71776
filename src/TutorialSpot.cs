/*
 * Tutorial marker that lights up while the player is in its trigger. Sprites start gray, turn
 * white and blink on entry, and go gray again on exit or Hide. Hide also disables the collider, so
 * the marker shows only once. OnTriggerStay catches a player already inside who sent no enter
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialSpot : MonoBehaviour
{
    [SerializeField]
    private List<SpriteRenderer> imageList = default!;

    private bool isShow;

    private Coroutine? cor;

    private void Awake()
    {
        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].color = Color.gray;
        }
    }

    private void OnTriggerStay(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        if (!isShow)
        {
            Show();
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        // Entering always restarts the blink, even when the marker is already shown.
        Show();
    }

    private void OnTriggerExit(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        Hide();
    }

    private void Show()
    {
        isShow = true;
        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].color = Color.white;
        }

        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(Frash());
    }

    public void Hide()
    {
        if (!isShow) return;

        isShow = false;

        if (cor != null)
        {
            StopCoroutine(cor);
        }

        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].color = Color.gray;
        }

        GetComponent<Collider>().enabled = false;
    }

    private IEnumerator Frash()
    {
        // Needs at least four images. Pairs 1,3 and 0,2 alternate for 0.25 s and then 0.7 s;
        // flipping sign swaps which pair gets the long phase in the next cycle. Real-time waits
        // keep it blinking while time is stopped.
        bool sign = false;
        while (true)
        {
            imageList[0].enabled = sign;
            imageList[2].enabled = sign;
            imageList[1].enabled = !sign;
            imageList[3].enabled = !sign;

            yield return new WaitForSecondsRealtime(0.25f);

            imageList[0].enabled = !sign;
            imageList[2].enabled = !sign;
            imageList[1].enabled = sign;
            imageList[3].enabled = sign;

            yield return new WaitForSecondsRealtime(0.7f);

            sign = !sign;
        }
    }
}
