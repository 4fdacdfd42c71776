/*
 * Empty MonoBehaviour component with no fields or behavior of its own.
 */
using UnityEngine;
using Dralavel;
using HyperCasual;
using DG.Tweening;

public class SkinReplica : MonoBehaviour
{

}
