/*
 * Base for car parts, with empty Activate, Deactivate and Reactivate hooks that subclasses
 * override.
 */
using UnityEngine;

public abstract class BaseCarParts : MonoBehaviour
{
    public virtual void Activate()
    {

    }

    public virtual void Deactivate()
    {

    }

    public virtual void Reactivate()
    {

    }

}
