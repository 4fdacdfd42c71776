/*
 * A component with no fields or behaviour of its own.
 */
using UnityEngine;


namespace Dralavel
{
   public class DralavelCanvas : MonoBehaviour
   {
   }
}
