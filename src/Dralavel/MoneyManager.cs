using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Dralavel
{
    /// <summary>
    /// Coins. The saved amount lives in encrypted prefs; coins picked up in a run are pending
    /// ("on view") until SaveEarnMoney adds them to it. CurrentAmount is what the screen shows:
    /// saved plus pending.
    /// </summary>
    public class MoneyManager : SingletonMonoBehaviour<MoneyManager>
    {
        private const string Key = "Money";

        private int? savedAmount;

        /// <summary>
        /// Raised with CurrentAmount whenever it changes.
        /// </summary>
        public event System.Action<int> onUpdateAmountAction;

        /// <summary>
        /// Coins earned in this run and not saved yet.
        /// </summary>
        public int TotalEarnMoney { get; private set; }

        /// <summary>
        /// Coin pick-ups in this run.
        /// </summary>
        public int TotalGetCoinCount { get; private set; }

        public int CurrentAmount { get { return SavedAmount + TotalEarnMoney; } }

        // Read on first use, as other objects ask for it in their own Awake.
        private int SavedAmount
        {
            get
            {
                if (savedAmount == null) { savedAmount = PlayerPrefs.LoadEncryptedInt(Key, 0); }
                return savedAmount.Value;
            }
        }

        public bool IsEnoughMoney(int price)
        {
            return price <= SavedAmount;
        }

        public bool IsEnoughMoneyOnView(int price)
        {
            return price <= CurrentAmount;
        }

        public void EarnOnView(int amount)
        {
            TotalEarnMoney += amount;
            TotalGetCoinCount++;
            NotifyAmount();
        }

        public void SaveEarnMoney()
        {
            Save(SavedAmount + TotalEarnMoney);
            TotalEarnMoney = 0;
            NotifyAmount();
        }

        /// <summary>
        /// Drops the run's unsaved coins, as a new run starts.
        /// </summary>
        public void ResetEarnMoney()
        {
            TotalEarnMoney = 0;
            TotalGetCoinCount = 0;
            NotifyAmount();
        }

        /// <summary>
        /// Saved at once.
        /// </summary>
        public void Earn(int amount)
        {
            Save(SavedAmount + amount);
            NotifyAmount();
        }

        public void SpendMoney(int amount)
        {
            Save(SavedAmount - amount);
            NotifyAmount();
        }

        private void Save(int amount)
        {
            savedAmount = amount;
            PlayerPrefs.SaveEncryptedInt(Key, amount);
        }

        private void NotifyAmount()
        {
            if (onUpdateAmountAction != null) { onUpdateAmountAction(CurrentAmount); }
        }
    }
}
