using System;
using System.Globalization;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// Keeps what is known about the player across launches: when the game was first launched and
    /// how many plays were made.
    /// </summary>
    public class UserDataManager
    {
        const string KeyForInstallTime = "HyperCasual.User.InstallTime";
        const string KeyForTotalGames = "HyperCasual.User.TotalGames";

        static UserDataManager instance;
        public static UserDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserDataManager();
                }
                return instance;
            }
        }

        UserDataManager()
        {
            // The first launch records the install time.
            GetInstallTime();
        }

        DateTime GetInstallTime()
        {
            long ticks;
            if (!long.TryParse(PlayerPrefs.GetString(KeyForInstallTime), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                ticks = DateTime.UtcNow.Ticks;
                PlayerPrefs.SetString(KeyForInstallTime, ticks.ToString(CultureInfo.InvariantCulture));
                PlayerPrefs.Save();
            }
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        public TimeSpan GetTimeSpanFromInstall()
        {
            return DateTime.UtcNow - GetInstallTime();
        }

        public int GetTotalGames()
        {
            return PlayerPrefs.GetInt(KeyForTotalGames, 0);
        }

        /// <summary>
        /// Counts one play. The game calls it each time a play starts.
        /// </summary>
        public void IncrementTotalGames()
        {
            PlayerPrefs.SetInt(KeyForTotalGames, GetTotalGames() + 1);
            PlayerPrefs.Save();
        }
    }
}
