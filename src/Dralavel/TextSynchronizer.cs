/*
 * Forwards text pushed from elsewhere to the TextParts on the same object, replacing the text it
 * displays.
 */
using UnityEngine;


namespace Dralavel
{
   [RequireComponent(typeof(TextParts))]
   public class TextSynchronizer : MonoBehaviour
   {
      private TextParts syncText;


      void Awake()
      {
         syncText = GetComponent<TextParts>();
      }


      public void SyncText(string text)
      {
         syncText.UpdateText(text);
      }
   }
}
