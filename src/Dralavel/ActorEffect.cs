/*
 * Empty MonoBehaviour base whose virtual Init subclasses may override for their setup.
 */
using UnityEngine;
using DG.Tweening;

namespace Dralavel    
{
    public class ActorEffect : MonoBehaviour
    {
        public virtual void Init() {}
    }
}
