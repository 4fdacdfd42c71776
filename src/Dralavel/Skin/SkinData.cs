/*
 * Names the two shop kinds and the two kinds of skin item.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    [System.Serializable]
    public enum ShopType
    {
        Skin,
        Skin2
    }

    public enum SkinItemType
    {
        Coin,
        Achievement
    }
}
