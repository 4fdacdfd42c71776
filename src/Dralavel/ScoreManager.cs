using UnityEngine;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Dralavel
{
    /// <summary>
    /// Score. The run's score is added to the saved total by SaveCurrentScore, as coins are. The
    /// score text shows the total with the run's score; a bonus with a label pops up in the
    /// message.
    /// </summary>
    public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
    {
        private const string Key = "TotalScore";

        [SerializeField]
        private BaseTextParts scoreText;

        [SerializeField]
        private Message bonusMessage;

        private int? savedScore;

        public int CurrentScore { get; private set; }

        public int TotalScore { get { return SavedScore + CurrentScore; } }

        private int SavedScore
        {
            get
            {
                if (savedScore == null) { savedScore = PlayerPrefs.LoadEncryptedInt(Key, 0); }
                return savedScore.Value;
            }
        }

        public void Increase(int score)
        {
            CurrentScore += score;
            UpdateScoreText();
        }

        /// <summary>
        /// A bonus scored at a place in the world, shown as "label +score" (just "+score" with no
        /// label).
        /// </summary>
        public void Increase(int score, Vector3 pos, string label)
        {
            Increase(score);

            if (bonusMessage != null)
            {
                bonusMessage.Display(string.IsNullOrEmpty(label) ? "+" + score : label + " +" + score);
            }
        }

        public void SaveCurrentScore()
        {
            savedScore = TotalScore;
            PlayerPrefs.SaveEncryptedInt(Key, savedScore.Value);
            CurrentScore = 0;
            UpdateScoreText();
        }

        /// <summary>
        /// Drops the run's unsaved score, as a new run starts.
        /// </summary>
        public void ResetScore()
        {
            CurrentScore = 0;
            UpdateScoreText();
        }

        private void UpdateScoreText()
        {
            if (scoreText != null) { scoreText.UpdateText(TotalScore.ToString()); }
        }
    }
}
