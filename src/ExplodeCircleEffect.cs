/*
 * Plays a circle burst whose constant start size is the float parameter. It sits 0.2 units above
 * its parent once started.
 */
using UnityEngine;

public class ExplodeCircleEffect : BaseEffect
{
    private void Start()
    {
        transform.localPosition = Vector3.up * 0.2f;
    }

    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;
        var currentBaseCurve = main.startSize;
        currentBaseCurve.constant = (float)(object)param;
        main.startSize = currentBaseCurve;
        Play();
    }
}
