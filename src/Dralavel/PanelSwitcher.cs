using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public enum PanelType
    {
        Title,
        InGame,
        Continue,
        LevelClear
    }

    /// <summary>
    /// Shows and hides the panels under this object by their panelType.
    /// </summary>
    public class PanelSwitcher : SingletonMonoBehaviour<PanelSwitcher>
    {
        [SerializeField]
        private PanelType firstPanel = PanelType.Title;

        private List<Panel> panelList;

        protected override void Awake()
        {
            base.Awake();
            panelList = GetComponentsInChildren<Panel>(true).ToList();
        }

        private void Start()
        {
            StartCoroutine(ShowFirstPanel());
        }

        /// <summary>
        /// Every Panel hides itself in its Start, so the first panel is shown a frame later.
        /// </summary>
        private IEnumerator ShowFirstPanel()
        {
            yield return null;
            ShowEvent(firstPanel);
        }

        public void ShowEvent(PanelType type)
        {
            foreach (var panel in panelList.Where(n => n.panelType == type && !n.IsActive).ToList())
            {
                panel.Activate();
            }
        }

        public void HideEvent(PanelType type)
        {
            foreach (var panel in panelList.Where(n => n.panelType == type && n.IsActive).ToList())
            {
                panel.Deactivate();
            }
        }

        /// <summary>
        /// Hides every other panel, then shows this one.
        /// </summary>
        public void SwitchEvent(PanelType type)
        {
            foreach (var panel in panelList.Where(n => n.panelType != type && n.IsActive).ToList())
            {
                panel.Deactivate();
            }
            ShowEvent(type);
        }

        public T GetPanel<T>(PanelType type) where T : Panel
        {
            return panelList.FirstOrDefault(n => n.panelType == type) as T;
        }
    }
}
