/*
 * Base screen: on wake it collects the uGUIParts under it, and Start deactivates it so every panel
 * begins hidden. Activate and Deactivate toggle the background Image and pass the call on to the
 * parts, while Show, Hide and Switch ask PanelSwitcher to act on this panel's type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;



namespace Dralavel
{
   public class Panel : MonoBehaviour
   {
      [SerializeField]
      public PanelType panelType;

      public bool IsActive { get; protected set; }

      protected System.Collections.Generic.List<uGUIParts> partsList;
      protected Image background;




      protected virtual void Awake()
      {
         background = GetComponent<Image>();
         partsList = GetComponentsInChildren<uGUIParts>().ToList();
      }



      protected virtual void Start()
      {
         Deactivate();
      }



      public virtual void Activate()
      {
         if (background != null) { background.enabled = true; }
         IsActive = true;
         partsList.ForEach(parts => { parts.Activate(); });
      }



      public virtual void Deactivate()
      {
         if (background != null) { background.enabled = false; }
         IsActive = false;
         // Only parts that are currently active are deactivated; the filtered list is copied
         // before the loop runs.
         partsList.Where(parts => parts.IsActive).ToList().ForEach(parts => { parts.Deactivate(); });
      }



      public void AddParts(uGUIParts newParts)
      {
         partsList.Add(newParts);
         // Parts added later are re-parented and from then on follow the panel's Activate and
         // Deactivate too.
         newParts.SetParent(transform);
      }


      #region public method for switching
      public void Hide()
      {
         PanelSwitcher.Instance.HideEvent(panelType);
      }


      public void Show()
      {
         PanelSwitcher.Instance.ShowEvent(panelType);
      }

      public void Switch()
      {
         PanelSwitcher.Instance.SwitchEvent(panelType);
      }
      #endregion

   }
}
