/*
 * Drives the garage screen through the simulated UI. Each test opens the garage over the title
 * with OpenGarage, then clicks named objects, swipes the page list and reads the screen text from
 * Show. Coins, unlocked cars and colours, the equipped skin and the random unlock count all live
 * in the encrypted prefs. A test can therefore seed them before opening the garage and check them
 * afterwards. Simulation.Run advances time so roulettes, ad pulses and page animations finish
 * before the screen is read.
 */
using Dralavel;
using UnityEngine;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class GarageTests : UiTest
    {
        // The garage over the title, as change car opens it.
        private static Play.Session OpenGarage()
        {
            // The short runs before and after the switch let the title frames and then the garage
            // frames settle. The session is returned for tests that go on to play.
            var game = StartGame();
            Simulation.Run(0.1f);
            ((ThisGameManager)GameManager.Instance).TransGarageNow(false);
            Simulation.Run(0.2f);
            return game;
        }

        // A finger drags 500 px across the page list and lifts.
        private static void Swipe(float dx)
        {
            // The press, the move and the release each get their own frame, so the pointer move is
            // seen apart from the press. The 0.3 s run lets the page settle. A negative dx moves
            // to the next page, so four swipes of -500 go from page 1 to page 5.
            Simulation.SetPointer(true, new Vector2(540f, 900f));
            Simulation.Frame();
            Simulation.SetPointer(true, new Vector2(540f + dx, 900f));
            Simulation.Frame();
            Simulation.SetPointer(false, new Vector2(540f + dx, 900f));
            Simulation.Run(0.3f);
        }

        [Fact]
        public void PagesShowEachCarLockedOrUnlockedAndTheirUnlockPrice()
        {
            OpenGarage();
            var screen = Show();
            // Page 1 shows the default car unlocked and the other cars locked, with a random
            // unlock price of 100 for that page.
            Assert.Contains("[Garage] page 1/5 Skin", screen);
            Assert.Contains("car Car_DefaultCar unlocked", screen);
            Assert.Contains("car Car_Sedan locked", screen);
            Assert.Contains("text RandomUnlockPrice: 100", screen);

            for (int i = 0; i < 4; i++) Swipe(-500f);
            screen = Show();
            Assert.Contains("[Garage] page 5/5 Special", screen);
            Assert.Contains("car Car_Police locked", screen);
            // The last page has its own, higher price, and swiping back one page returns to the
            // 100 price.
            Assert.Contains("text RandomUnlockPrice: 1800", screen);

            Swipe(500f);
            Assert.Contains("[Garage] page 4/5 Skin4", Show());
            Assert.Contains("text RandomUnlockPrice: 100", Show());
        }

        [Fact]
        public void SelectingAColourAndEquippingSavesItAndChangesThePlayersCar()
        {
            OpenGarage();
            Click("Car_Sedan"); // locked: nothing happens
            // No car starts selected, and clicking a locked car leaves it that way.
            Assert.DoesNotContain("selected", Show());

            Click("Car_DefaultCar");
            Assert.Contains("car Car_DefaultCar unlocked selected", Show());
            Click("Color_2");
            Assert.Contains("show room DefaultCar colour 2", Show());

            // Picking a colour only changes the show room. Equipping stores the colour id under
            // Skin and swaps the player's car to the name_colour model, here DefaultCar_2.
            Click("EquipButton");
            var screen = Show();
            Assert.Contains("equipped DefaultCar colour 2", screen);
            Assert.Contains("car DefaultCar_2", screen);
            Assert.Equal(2, Prefs.LoadEncryptedObject<SkinData>("Skin").colorId);
        }

        [Fact]
        public void RandomUnlockSpendsTheRisingPriceAndIsRefusedWhenCoinsAreShort()
        {
            // Worked case: 250 coins minus the first price of 100 leaves 150. The next price of
            // 200 is more than that, so the button turns non-interactable and a second click is
            // refused with the coins unchanged.
            SaveCoins(250);
            OpenGarage();
            Assert.True(Click("RandomUnlockButton"));
            Assert.Equal(150, Coins);
            Simulation.Run(3f); // the roulette
            var screen = Show();
            Assert.Matches("car Car_(Sedan|Wagon) unlocked selected", screen);
            Assert.Contains("text RandomUnlockPrice: 200", screen);
            Assert.Contains("button RandomUnlockButton (not interactable)", screen);
            // After one unlock the saved count is 2; the load default of 1 is what a save without
            // the key reads.
            Assert.Equal(2, Prefs.LoadEncryptedInt("CountOfRandomUnlock", 1));

            Assert.False(Click("RandomUnlockButton"));
            Assert.Equal(150, Coins);
        }

        [Fact]
        public void TheUnlockPriceStopsAt600()
        {
            // A count of 9 would reach 900 if the price kept rising by the 100-per-unlock step
            // seen between 100 and 200. The price shown holds at 600.
            Prefs.SaveEncryptedInt("CountOfRandomUnlock", 9);
            OpenGarage();
            Assert.Contains("text RandomUnlockPrice: 600", Show());
        }

        [Fact]
        public void ARewardedAdGives100CoinsWithACoinBurst()
        {
            OpenGarage();
            Assert.Contains("button RandomUnlockButton (not interactable)", Show());
            Assert.True(Click("FreeCoinButton"));
            var screen = Show();
            Assert.Contains("text GarageCoinText: 100", screen);
            Assert.Contains("coin burst GarageCoinEffect: 15 coins", screen);
            // Once the ad pays out, the button's line ends right after its name, without the
            // non-interactable suffix. Carriage returns are removed so this newline check holds
            // whichever line ending Show uses.
            Assert.Contains("button RandomUnlockButton\n", screen.Replace("\r", ""));
            Assert.Equal(100, Prefs.LoadEncryptedInt("Money", 0));
        }

        [Fact]
        public void ARewardedAdUnlocksTheFirstLockedColourOfTheSelectedCar()
        {
            Prefs.SaveEncryptedBool("2_Sports", true); // three colours, the first unlocked
            OpenGarage();
            Click("Car_Sports");
            var screen = Show();
            Assert.Contains("colour Color_1 locked", screen);
            Assert.Contains("colour Color_2 locked", screen);

            Simulation.Run(1.35f); // the press meets the button's first appeal pulse, which must not drop the click
            Assert.True(Click("GarageNewColorButton"));
            Simulation.Run(2.2f);
            screen = Show();
            Assert.Contains("show room Sports colour 1", screen);
            Assert.Contains("colour Color_1 unlocked", screen);
            Assert.Contains("colour Color_2 locked", screen);
            // Only the first locked colour is unlocked: the list saved under Skin_20 goes from one
            // true to two, and the third colour stays locked.
            Assert.Equal(new[] { true, true, false }, Prefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_20").unlockList);
        }

        // Browsing another car after equipping must not move the level clear's new colour off the equipped car.
        [Fact]
        public void TheLevelClearsNewColourIsForTheEquippedCarAfterBrowsing()
        {
            // Seeding 0_Sedan unlocks the Sedan. The Sedan is then equipped, and the DefaultCar is
            // only browsed before the garage closes.
            Prefs.SaveEncryptedBool("0_Sedan", true);
            var game = OpenGarage();
            Click("Car_Sedan");
            Click("EquipButton");
            Click("Car_DefaultCar");
            Click("CloseGarageButton");

            game.Execute("tap");
            GameManager.Instance.LevelClear();
            Simulation.Run(2.5f);
            // The level clear's new colour button is clickable after 2.5 s. Its colour goes to the
            // Sedan, whose list under Skin_1 becomes two unlocked entries.
            Assert.True(Click("NewColorButton"));
            Simulation.Run(2.2f);
            var screen = Show();
            Assert.Contains("car Car_Sedan unlocked selected", screen);
            Assert.Contains("show room Sedan colour 1", screen);
            Assert.Equal(new[] { true, true }, Prefs.LoadEncryptedObject<SkinDataManager.SkinSaveData>("Skin_1").unlockList);
        }

        [Fact]
        public void UnlockedCarsColoursAndTheEquippedCarStayForTheNextRun()
        {
            // 100 coins pay for exactly one random unlock, and which car the roulette chose is
            // read back from the screen.
            SaveCoins(100);
            OpenGarage();
            Click("RandomUnlockButton");
            Simulation.Run(3f);
            var unlocked = Show().Contains("Car_Sedan unlocked") ? "Sedan" : "Wagon";
            // The ad button gives the new car its second colour, which is then selected and
            // equipped before the restart.
            Click("GarageNewColorButton");
            Simulation.Run(2.2f);
            Click("Color_1");
            Click("EquipButton");

            StartGame(); // the program runs again on the same save folder
            Simulation.Run(0.1f);
            Assert.Contains($"equipped {unlocked} colour 1", Show());
            Assert.Contains($"car {unlocked}_1", Show());
            ((ThisGameManager)GameManager.Instance).TransGarageNow(false);
            Simulation.Run(0.2f);
            // After the restart the car is still unlocked in the garage, and its colour 1 is still
            // listed as unlocked.
            Assert.Contains($"car Car_{unlocked} unlocked", Show());
            Click("Car_" + unlocked);
            Assert.Contains("colour Color_1 unlocked", Show());
        }
    }
}
