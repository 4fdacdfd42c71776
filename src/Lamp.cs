/*
 * Two-light flasher. Awake hides every child sprite, StartFrash lights only the first, each Frash
 * swaps the first two, and EndFrash hides all again. At least two child SpriteRenderers are
 * needed.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
    private SpriteRenderer[] lamps = default!;

    private Coroutine? cor;

    private void Awake()
    {
        lamps = GetComponentsInChildren<SpriteRenderer>();

        Init();
    }

    private void Init()
    {
        for (int i = 0; i < lamps.Length; i++)
        {
            lamps[i].enabled = false;
        }
    }

    public void StartFrash()
    {
        lamps[0].enabled = true;
        lamps[1].enabled = false;
    }

    public void Frash()
    {
        lamps[0].enabled = !lamps[0].enabled;
        lamps[1].enabled = !lamps[1].enabled;
    }

    public void EndFrash()
    {
        Init();
    }
}
