/*
 * Plays a ring burst whose radius grows with the float parameter. Amount 10 gives Lerp(1, 4.5,
 * 0.5) = 2.75, and 20 or more gives 4.5.
 */
using UnityEngine;

public class RingFragmentEffect : BaseEffect
{
    private void Start()
    {
        transform.localPosition = Vector3.up * 0.3f;
    }

    public override void PlayEffect<T>(T param)
    {
        var shape = MyEffect.shape;

        float amount = (float)(object)param;
        shape.radius = Mathf.Lerp(1f, 4.5f, amount / 20f);
        Play();
    }
}
