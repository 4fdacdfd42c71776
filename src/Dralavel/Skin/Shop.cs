using UnityEngine;

namespace Dralavel.Skin
{
    /// <summary>
    /// A shop whose item is used on the player.
    /// </summary>
    public abstract class Shop : MonoBehaviour
    {
        public abstract void UseItem();
    }
}
