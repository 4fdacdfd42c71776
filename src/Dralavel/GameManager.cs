using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The run's flow: the title waits for a tap, play ends in a game over (the continue panel) or
    /// a level clear (the level clear panel), and a retry goes back to the title.
    /// </summary>
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        protected enum Phase
        {
            Title,
            Play,
            GameOver,
            Clear
        }

        protected Phase phase = Phase.Title;

        /// <summary>
        /// Raised when the player reaches the goal.
        /// </summary>
        public event System.Action OnGoal;

        /// <summary>
        /// Whether this run was revived. One revive is offered per run.
        /// </summary>
        public bool IsContinued { get; protected set; }

        protected virtual void Update()
        {
            if (phase == Phase.Title && CanStart() && TapUtility.GetTouchInfo() == TouchInfo.Began)
            {
                GameStart();
            }
        }

        protected virtual bool CanStart()
        {
            return true;
        }

        protected virtual void GameStart()
        {
            phase = Phase.Play;
            HyperCasual.User.UserDataManager.Instance.IncrementTotalGames();
            PanelSwitcher.Instance.SwitchEvent(PanelType.InGame);
        }

        /// <summary>
        /// Several crash paths report the same end, so only the first report counts. The continue
        /// panel shows over the play screen and offers a revive only if none was used.
        /// </summary>
        public virtual void GameOver()
        {
            if (phase != Phase.Play) { return; }
            phase = Phase.GameOver;

            PanelSwitcher.Instance.GetPanel<ContinuePanel>(PanelType.Continue).CanRevive = !IsContinued;
            PanelSwitcher.Instance.ShowEvent(PanelType.Continue);
        }

        public virtual void Continue()
        {
            if (phase != Phase.GameOver) { return; }
            phase = Phase.Play;
            IsContinued = true;

            PanelSwitcher.Instance.HideEvent(PanelType.Continue);
        }

        public virtual void LevelClear()
        {
            if (phase != Phase.Play) { return; }
            phase = Phase.Clear;
            AnalysisDataManager.Instance.SendEvent(true);

            if (OnGoal != null) { OnGoal(); }
            PanelSwitcher.Instance.SwitchEvent(PanelType.LevelClear);
        }

        /// <summary>
        /// Back to the title for a new run. The level clear panel's pending steps are dropped, as
        /// a scene reload would drop them.
        /// </summary>
        public virtual void Retry()
        {
            // A run that ended in a game over ends here, when the player gives up.
            if (phase == Phase.GameOver) { AnalysisDataManager.Instance.SendEvent(false); }
            phase = Phase.Title;
            IsContinued = false;

            PanelSwitcher.Instance.GetPanel<Panel>(PanelType.LevelClear).StopAllCoroutines();
            PanelSwitcher.Instance.SwitchEvent(PanelType.Title);
        }
    }
}
