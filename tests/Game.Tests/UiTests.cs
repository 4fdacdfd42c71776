/*
 * Drives a simulated game session through its screens and checks the text snapshot that Show
 * returns, values saved under encrypted prefs keys, and messages Unity logs. UiTest subscribes to
 * the application log for the test's lifetime, reads the coin balance, presses buttons and
 * advances the simulation clock. Its ClearLevel brings a fresh game to the level-clear panel. Each
 * test writes prefs before starting the game, so the session starts from those values, then acts
 * through taps, button presses and simulated time.
 */
using System.Collections.Generic;
using System.Globalization;
using Dralavel;
using UnityEngine;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    // The scene of play/ with the title, level clear and language screens; the garage's tests share the helpers.
    public abstract class UiTest : EngineTest, System.IDisposable
    {
        /// <summary>
        /// Holds only the condition text of each message logged while the test lives, dropping
        /// stack traces and types; tests search it for calls such as Application.OpenURL or
        /// ShowInterstitial.
        /// </summary>
        protected readonly List<string> log = new List<string>();

        protected UiTest()
        {
            // Application.logMessageReceived is static, so Dispose must remove this handler, or a
            // finished test would keep collecting messages from later ones.
            Application.logMessageReceived += Log;
        }

        private void Log(string condition, string stackTrace, LogType type) => log.Add(condition);

        /// <summary>
        /// The snapshot is plain text; assertions match substrings such as "[TitlePanel]" or "text
        /// LevelText: 5".
        /// </summary>
        protected static string Show() => Play.Session.Show();

        protected static int Coins => MoneyManager.Instance.CurrentAmount;

        // Presses the active button NAME (garage items as "Car_<name>", colours as "Color_<id>"); a button part
        // acts after its 0.125 s press animation, so 0.2 s pass.
        protected static bool Click(string name)
        {
            var button = Play.Ui.FindButton(name);
            // The failure message carries the whole screen dump, so a missing button shows what
            // was on screen instead.
            Assert.True(button != null, "no active button " + name + "\n" + Show());
            // Press reports whether the button acted; most tests assert it is true.
            bool pressed = button.Press();
            Simulation.Run(0.2f);
            return pressed;
        }

        // A started game whose run has just reached the goal with `earned` coins picked up; the panel's
        // buttons have come out.
        private protected Play.Session ClearLevel(int earned = 0)
        {
            var game = StartGame();
            // A short run lets the title come up before the tap starts the run.
            Simulation.Run(0.1f);
            game.Execute("tap");
            // Coins earned here are only counted for the panel; the saved "Money" stays unchanged
            // until a panel button such as Next saves it.
            if (earned > 0) MoneyManager.Instance.EarnOnView(earned);
            GameManager.Instance.LevelClear();
            Simulation.Run(2.5f);
            return game;
        }

        /// <summary>
        /// Writes the saved balance straight to the same "Money" key that the tests read back.
        /// </summary>
        protected static void SaveCoins(int amount) => Prefs.SaveEncryptedInt("Money", amount);

        /// <summary>
        /// Unsubscribes before the base cleanup, so no log handler outlives the test.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= Log;
            base.Dispose();
        }
    }

    public class UiTests : UiTest
    {
        [Fact]
        public void TitleShowsStoredLevelPlusOneAndATapStarts()
        {
            // Stored level 4 shows as 5 on the title, because the title shows the stored level
            // plus one.
            Prefs.SaveEncryptedInt("CurrentLevel", 4);
            var game = StartGame();
            Simulation.Run(0.1f);

            var screen = Show();
            Assert.Contains("text LevelText: 5", screen);
            Assert.Contains("[TitlePanel]", screen);
            Assert.Contains("text TapToStartText: TAP TO START", screen);

            game.Execute("tap");
            screen = Show();
            Assert.Contains("[InGamePanel]", screen);
            Assert.DoesNotContain("[TitlePanel]", screen);
            Assert.Contains("player Operational", screen);
        }

        [Fact]
        public void LevelClearCountsTheCoinsAndNextSavesThemAndTheLevel()
        {
            ClearLevel(earned: 12);
            var screen = Show();
            Assert.Contains("[LevelClearPanel]", screen);
            Assert.Contains("text LevelClearText: LEVEL 1 PASSED!", screen);
            Assert.Contains("text ClearCoinText: 12", screen);
            Assert.Contains("button NextButton", screen);
            // Nothing is saved yet when the panel opens; the asserts after Next show that level 1
            // and the 12 coins are saved then.
            Assert.Equal(0, Prefs.LoadEncryptedInt("Money", 0));

            Assert.True(Click("NextButton"));
            screen = Show();
            Assert.Contains("[TitlePanel]", screen);
            Assert.Contains("text LevelText: 2", screen);
            Assert.Contains("text TitleCoinText: 12", screen);
            Assert.Equal(1, Prefs.LoadEncryptedInt("CurrentLevel", 0));
            Assert.Equal(12, Prefs.LoadEncryptedInt("Money", 0));
        }

        [Fact]
        public void MoreCoinsByARewardedAdAddTheOfferedAmountWithACoinBurst()
        {
            ClearLevel(earned: 60);
            // 60 x 1.8 = 108 passes 100 and is under the 140 cap, so 108 is offered.
            Assert.Contains("text MoreCoinPrice: 108", Show());
            Assert.DoesNotContain("ChangeCarButton", Show());

            Assert.True(Click("MoreCoinButton"));
            var screen = Show();
            // 60 from the run plus the offered 108 gives 168.
            Assert.Contains("text ClearCoinText: 168", screen);
            Assert.Contains("coin burst ClearCoinEffect: 15 coins", screen);
            Assert.DoesNotContain("MoreCoinButton", screen);

            Simulation.Run(1f); // 168 coins now buy a random unlock (100), so the change-car button comes back
            Assert.Contains("button ChangeCarButton", Show());
            Assert.DoesNotContain("coin burst", Show());
        }

        // The offer is the run's coins x 1.8 (at most 140) once that passes 100, else x 2.8 (at most 130)
        // once that passes 100; below, nothing (the default car has no locked colour to offer).
        [Theory]
        [InlineData(40, "112")]
        [InlineData(90, "140")]
        [InlineData(36, "100")]
        [InlineData(30, null)]
        public void MoreCoinAmountsFollowTheRunsCoins(int earned, string offer)
        {
            ClearLevel(earned);
            var screen = Show();
            if (offer == null)
            {
                Assert.DoesNotContain("MoreCoinButton", screen);
                Assert.DoesNotContain("NewColorButton", screen);
            }
            else Assert.Contains("text MoreCoinPrice: " + offer, screen);
            Assert.Contains("button NextButton", screen);
        }

        [Fact]
        public void NewColourByARewardedAdSavesAdvancesAndShowsItInTheGarage()
        {
            // Seeds the saved skin and flag before the game starts, so the clear panel offers a
            // colour for this car.
            Prefs.SaveEncryptedObject("Skin", new SkinData(GroupType.Skin, 1, 0)); // the Sedan, one of two colours unlocked
            Prefs.SaveEncryptedBool("0_Sedan", true);
            ClearLevel(earned: 10);
            Assert.Contains("button NewColorButton", Show());

            Assert.True(Click("NewColorButton"));
            Simulation.Run(2.3f); // the show room spins 2 s before the new colour shows
            var screen = Show();
            Assert.Contains("[Garage] page 1/5 Skin", screen);
            Assert.Contains("car Car_Sedan unlocked selected", screen);
            Assert.Contains("show room Sedan colour 1", screen);
            Assert.Contains("colour Color_1 unlocked", screen);
            // The colour button also saves progress: level 1 and the run's 10 coins are stored.
            Assert.Equal(1, Prefs.LoadEncryptedInt("CurrentLevel", 0));
            Assert.Equal(10, Prefs.LoadEncryptedInt("Money", 0));
            // Both colours of skin 1 now read as unlocked.
            Assert.Equal(new[] { true, true }, Prefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_1").unlockList);
        }

        [Fact]
        public void ChangeCarSavesAdvancesAndOpensTheGarage()
        {
            // Saved 90 plus 20 from the run gives the 110 stored once the button is pressed.
            SaveCoins(90);
            ClearLevel(earned: 20);
            Assert.Contains("button ChangeCarButton", Show());

            Assert.True(Click("ChangeCarButton"));
            var screen = Show();
            Assert.Contains("[Garage]", screen);
            Assert.Contains("[TitlePanel]", screen);
            // The title behind the garage already shows the next level, with stored level 1.
            Assert.Contains("level 2 (stored 1)", screen);
            Assert.Equal(110, Prefs.LoadEncryptedInt("Money", 0));

            Click("CloseGarageButton");
            Assert.DoesNotContain("[Garage]", Show());
        }

        [Theory]
        [InlineData(18, true)]
        [InlineData(17, false)]
        public void TheRateDialogOpensOnClearingStoredLevel18(int level, bool opens)
        {
            Prefs.SaveEncryptedInt("CurrentLevel", level);
            ClearLevel();
            // The rate dialog is seen only through the log of a market URL being opened; clearing
            // from stored 18 opens it, and from 17 it does not.
            Assert.Equal(opens, log.Exists(l => l.StartsWith("Application.OpenURL: market://details?id=")));
        }

        [Fact]
        public void TheInterstitialAfterNextWaitsFor45SecondsFromInstallAnd30FromOpen()
        {
            var game = ClearLevel();
            Click("NextButton");
            // The first clear comes moments after launch, so Next shows no interstitial.
            Assert.DoesNotContain(log, l => l.Contains("ShowInterstitial"));

            // A minute after install and 31 s into this launch, the next clear shows one.
            UnityEngine.PlayerPrefs.SetString("HyperCasual.User.InstallTime", System.DateTime.UtcNow.AddMinutes(-1).Ticks.ToString(CultureInfo.InvariantCulture));
            Simulation.Run(31f);
            game.Execute("tap");
            GameManager.Instance.LevelClear();
            Simulation.Run(2.5f);
            Click("NextButton");
            Assert.Contains(log, l => l.Contains("ShowInterstitial"));
            // This second clear advances the stored level to 2.
            Assert.Contains("level 3 (stored 2)", Show());
        }

        [Fact]
        public void ALanguageButtonSetsTheLanguageAndTheTextsShowInIt()
        {
            var game = StartGame();
            Simulation.Run(0.1f);
            Assert.True(Click("Language_JA"));
            // Pressing the button sets the current language at once, before any other screen
            // opens.
            Assert.Equal(SystemLanguage.Japanese, LanguageTranslater.CurrentLanguage);

            game.Execute("tap");
            GameManager.Instance.LevelClear();
            Simulation.Run(2.5f);
            var screen = Show();
            Assert.Contains("text LevelClearText: レベル1 クリア!", screen);
            Assert.Contains("text NextButtonText: 次へ", screen);

            Click("NextButton");
            Assert.Contains("text TapToStartText: タップしてスタート", Show());

            // A new game starts on the title in Japanese without another press, which shows the
            // language was stored.
            StartGame(); // the choice is saved
            Simulation.Run(0.1f);
            Assert.Contains("text TapToStartText: タップしてスタート", Show());
        }
    }
}
