/*
 * Base for floor side pieces; crash and activation hooks default to doing nothing.
 */
using UnityEngine;
using Dralavel;

public class BaseSide : MapObject {
    public virtual void OnCrash() { }

    public virtual void Activate(BaseFloor floor, System.Func<float> spawnInterval) { }
}
