/*
 * Empty MonoBehaviour base offering a virtual Init that derived model components can override.
 */
using UnityEngine;
using DG.Tweening;

namespace Dralavel    
{
    public class ActorModel : MonoBehaviour
    {
        public virtual void Init() {}
    }
}
