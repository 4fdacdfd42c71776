/*
 * Empty MonoBehaviour component with no fields or behavior of its own.
 */
using DG.Tweening;
using Dralavel;
using UnityEngine;

public class SkinSelection : MonoBehaviour {
    
}
