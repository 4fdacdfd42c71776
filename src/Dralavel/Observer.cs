using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Watches something each frame and reports it through Notify.
    /// </summary>
    public abstract class Observer : MonoBehaviour
    {
        public abstract void Notify();
    }
}
