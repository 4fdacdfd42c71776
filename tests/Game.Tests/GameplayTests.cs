/*
 * Drives the play session with scripted commands such as tap, hold and release with a duration,
 * plus raw simulation frames. It then checks game state through the game's singletons, through
 * private fields reached by reflection and through the text dump from Play.Session.Show. Every
 * Unity log message is captured with its LogType in front, so tests can look for vibration,
 * collisions, ad calls, analytics events and the absence of errors. Start fixes the stored level
 * and the random seed before the session begins, and the obstacle helpers place traffic relative
 * to the player's current position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dralavel;
using UnityEngine;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    // Crashes, continue and retry, coins, near misses, boost and the tutorial, through the scene of
    // play/. Obstacles and coins are put through the game's own ObjectPutter and coin spawners, so runs do not
    // wait on random traffic.
    public class GameplayTests : EngineTest, IDisposable
    {
        /// <summary>
        /// Each entry is the LogType name, a space and the message, which is why the checks for
        /// failures test the Error and Exception prefixes.
        /// </summary>
        private readonly List<string> log = new List<string>();

        public GameplayTests()
        {
            // Runs after the EngineTest constructor has reset the world, so only this test's
            // messages are caught.
            Application.logMessageReceived += Log;
        }

        private void Log(string condition, string stackTrace, LogType type) => log.Add(type + " " + condition);

        /// <summary>
        /// Because the class lists IDisposable again, the interface call made by the test runner
        /// maps to this method and not to the hidden base one; it unsubscribes first, then lets the
        /// base reset the world and delete the save folder.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= Log;
            base.Dispose();
        }

        /// <summary>
        /// Assumes the running GameManager is a ThisGameManager; any other type makes the cast
        /// throw.
        /// </summary>
        private static PlayerProvider Player => ((ThisGameManager)GameManager.Instance).Player;
        private static ContinuePanel Continue => PanelSwitcher.Instance.GetPanel<ContinuePanel>(PanelType.Continue);
        private static string Show() => Play.Session.Show();

        /// <summary>
        /// The private fillArea is looked up on GaugeParts itself because reflection on a derived
        /// type does not return a base class's private fields. The result is the fill amount of the
        /// first T under MainCanvas, inactive ones included.
        /// </summary>
        private static float Fill<T>() where T : GaugeParts
        {
            var gauge = GameObject.Find("MainCanvas").GetComponentInChildren<T>(true);
            return ((ImageParts)typeof(GaugeParts).GetField("fillArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gauge)).FillAmount;
        }

        // The game at a stored level with its random numbers fixed, started by a tap on the title.
        private static Play.Session Start(int level)
        {
            // Stored before the session starts so its start code loads this level.
            Prefs.SaveEncryptedInt("CurrentLevel", level);
            // A fixed seed keeps spawns and other random choices the same on every run.
            UnityEngine.Random.InitState(1);
            var game = StartGame();
            // The finger stays up for 0.2 s before the tap on the title.
            game.Execute("release 0.2");
            game.Execute("tap");
            return game;
        }

        // An obstacle put as the side roads put one: facing along yaw, driving at speedRate (0 stands still).
        private static Obstacle Put(SpawnerType type, Vector3 pos, float yaw, float speedRate)
        {
            // The obstacle is placed and turned before Init, which then ties it to the player's
            // current floor with the given speed rate.
            var obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
            obstacle.MoveWorldPos(pos);
            obstacle.UpdateWorldRotation(Vector3.up * yaw);
            obstacle.Init(Player.CurrentFloor, 100f, speedRate);
            return obstacle;
        }

        // A car (or train) crossing the player's road from the left, its front about a metre short of the
        // standing player's side; 'ahead' moves its path forward.
        private static Obstacle Crossing(SpawnerType type, float ahead = 0f)
        {
            var pos = Player.transform.position;
            // The centre goes 1.45 m plus this half-length to the left of the player. A car ends
            // up at x − 2.45 and a train at x − 11.45.
            float half = type == SpawnerType.Train ? 10f : 1f;
            return Put(type, new Vector3(pos.x - 1.45f - half, pos.y, pos.z + ahead), 90f, 1f);
        }

        private static Play.Session CrashedStandingPlayer(SpawnerType type = SpawnerType.Car)
        {
            var game = Start(level: 1);
            Crossing(type);
            // At most 60 frames, stopping as soon as the player falls to Ignore; if no crash
            // happens the session is returned anyway and the caller's assertions fail.
            for (int i = 0; i < 60 && Player.MyState != ActorState.State.Ignore; i++) Simulation.Frame();
            return game;
        }

        [Theory]
        [InlineData(SpawnerType.Car)]
        [InlineData(SpawnerType.Train)]
        public void CrashIntoTrafficTumblesTheCarAndOpensTheContinueCountdown(SpawnerType type)
        {
            CrashedStandingPlayer(type);
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            Assert.Equal("Crashed", Continue.FailureType);
            // No constraints are left on the body, so physics is free to tumble the car.
            Assert.Equal(RigidbodyConstraints.None, Player.GetComponent<Rigidbody>().constraints);
            Simulation.Run(0.4f); // a train's crash plays in slow motion first
            Assert.Contains(log, l => l.EndsWith("Handheld.Vibrate"));
            var screen = Show();
            Assert.Contains("[ContinuePanel]", screen);
            Assert.Contains("button ContinueButton", screen);
            // Cancel is not offered at the start of the countdown.
            Assert.DoesNotContain("button CancelButton", screen);
            // Early in the countdown the revive gauge is still close to full.
            Assert.InRange(Fill<ReviveGauge>(), 0.9f, 1f);
            Simulation.Run(1f);
            // More than 45° between the car's up and world up means it has rolled or flipped.
            Assert.True(Vector3.Angle(Player.transform.up, Vector3.up) > 45f, "the car tumbles: " + Player.transform.eulerAngles);
            Assert.DoesNotContain(log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void DrivingIntoACarThatStandsStillTumblesItWithoutBreakingItsPhysics()
        {
            var game = Start(level: 1);
            var car = Put(SpawnerType.Car, Player.transform.position + Vector3.forward * 8f, 0f, 1f);
            // The private speed is zeroed by reflection and Init runs again after it, so this car
            // stands in the player's path.
            typeof(Obstacle).GetField("speed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(car, 0);
            car.Init(Player.CurrentFloor, 100f, 1f);
            game.Execute("hold 1.5");
            Assert.Equal("Crashed", Continue.FailureType);
            Simulation.Run(1f);
            var pos = car.transform.position;
            // NaN spreads through addition, so one NaN in any coordinate makes the sum NaN.
            Assert.False(float.IsNaN(pos.x + pos.y + pos.z), "car at " + pos);
        }

        [Theory]
        [InlineData(8, "hold 2", "Crashed", "coll:Player")]  // short of the river's far bank: the wall (Ground)
        [InlineData(8, "hold 1.88", "Submerged", null)]     // slower, into the water
        [InlineData(1, "hold 1", "FrameOut", null)]         // stopped, the camera creeps on until the car drops out of view
        public void WallWaterAndFrameOutEndTheRunWithTheirOwnFailure(int level, string drive, string failure, string logged)
        {
            var game = Start(level);
            game.Execute(drive);
            // Fifteen seconds with the finger up leaves time for the failure to happen, including
            // the slow frame-out.
            game.Execute("release 15");
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            Assert.Equal(failure, Continue.FailureType);
            Assert.Contains("[ContinuePanel]", Show());
            // Only the wall case names a log fragment to look for.
            if (logged != null) Assert.Contains(log, l => l.Contains(logged));
        }

        [Fact]
        public void ContinuePlaysTheRewardedAdRevivesTheCarWhereItCrashedAndATapResumes()
        {
            var game = CrashedStandingPlayer();
            var crashedAt = Player.transform.position;
            // Two standing buses: one 3 m back and to the side, one 12 m ahead.
            var near = Put(SpawnerType.Bus, crashedAt + new Vector3(-3f, 0f, -3f), 0f, 0f);
            var far = Put(SpawnerType.Bus, crashedAt + new Vector3(0f, 0f, 12f), 0f, 0f);
            game.Execute("release 1");

            // The click plays the rewarded ad, which completes and sets the continued flag.
            Assert.True(Play.Session.Click("ContinueButton"));
            Assert.Contains(log, l => l.Contains("ShowRewardedAd"));
            Assert.True(GameManager.Instance.IsContinued);
            Assert.DoesNotContain("[ContinuePanel]", Show());
            // The revive clears the bus near the crash spot and keeps the far one.
            Assert.False(near.gameObject.activeSelf);
            Assert.True(far.gameObject.activeSelf);
            // Precision 1 compares to one decimal place, and the car is set upright again.
            Assert.Equal(crashedAt.z, Player.transform.position.z, 1);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, Player.transform.rotation), 1);

            game.Execute("release 1");
            // Revived, the car waits in Ignore until a tap hands control back.
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            game.Execute("tap");
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            game.Execute("hold 0.5");
            Assert.True(Player.transform.position.z > crashedAt.z + 1f);

            // A second crash offers no second revive: only the way back to the title.
            Crossing(SpawnerType.Car);
            game.Execute("release 1.5");
            var screen = Show();
            Assert.Contains("[ContinuePanel]", screen);
            Assert.DoesNotContain("button ContinueButton", screen);
            Assert.Contains("button CancelButton", screen);
        }

        [Fact]
        public void ASkippedAdLeavesTheRunOverAndCancelRestartsTheLevelWithoutItsCoins()
        {
            var game = CrashedStandingPlayer();
            // Ten coins are earned in the run before the continue is tried.
            MoneyManager.Instance.EarnOnView(10);
            // The ad will end as skipped, so the continue click revives nothing.
            MaxSdkAndroid.UserSkipsRewardedAds = true;
            game.Execute("release 0.5");
            Play.Session.Click("ContinueButton");
            Assert.False(GameManager.Instance.IsContinued);
            Assert.Contains("button CancelButton", Show());

            Play.Session.Click("CancelButton");
            var screen = Show();
            Assert.Contains("[TitlePanel]", screen);
            Assert.DoesNotContain("[ContinuePanel]", screen);
            // The run's coins are discarded on cancel: neither the screen nor the saved Money
            // holds them.
            Assert.Contains("coins 0 (this run +0)", screen);
            Assert.Equal(0, Prefs.LoadEncryptedInt("Money", 0));
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            // The restarted car stands back at x 0, waiting for a tap.
            Assert.Equal(0f, Player.transform.position.x, 1);
            game.Execute("tap");
            Assert.Equal(ActorState.State.Operational, Player.MyState);
        }

        [Fact]
        public void TheCountdownEmptiesTheGaugeOffersCancelAfterASecondAndWithdrawsContinueAtTheEnd()
        {
            CrashedStandingPlayer();
            // A frame after the crash the countdown has begun, but Cancel is still hidden.
            Simulation.Frame();
            Assert.DoesNotContain("button CancelButton", Show());
            Simulation.Run(1f);
            // The readings fit a drain of about a fifth per second: about 0.8 after 1 s and about
            // 0.3 after 3.5 s, so the further 1.6 s runs past the 5 s mark.
            Assert.InRange(Fill<ReviveGauge>(), 0.75f, 0.82f);
            Assert.Contains("button CancelButton", Show());
            Simulation.Run(2.5f);
            Assert.InRange(Fill<ReviveGauge>(), 0.25f, 0.32f);
            Simulation.Run(1.6f);
            var screen = Show();
            // Once the countdown ends, the gauge and Continue are gone and only Cancel remains.
            Assert.DoesNotContain("ReviveGauge", screen);
            Assert.DoesNotContain("button ContinueButton", screen);
            Assert.Contains("button CancelButton", screen);
        }

        [Theory]
        [InlineData(8, "hold 1.88", "Submerged", true)]
        [InlineData(1, "hold 0.1", "Crashed", false)] // below 15 % of the level no interstitial
        public void CancelShowsTheInterstitialOfTheFailureUnderItsRuleThenRestarts(int level, string drive, string key, bool shown)
        {
            // An install an hour back and five games already played leave the outcome to turn on
            // level progress.
            PlayerPrefs.SetString("HyperCasual.User.InstallTime", DateTime.UtcNow.AddHours(-1).Ticks.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.SetInt("HyperCasual.User.TotalGames", 5);
            var game = Start(level);
            game.Execute(drive);
            // On level 1 the crash comes from a crossing car after 0.1 s of driving.
            if (level == 1) Crossing(SpawnerType.Car);
            game.Execute("release 3");
            Assert.Equal(key, Continue.FailureType);
            Assert.Equal(shown, Fill<LevelGauge>() >= 0.15f); // the bar shows the progress the rule reads
            Assert.True(Play.Session.Click("CancelButton"));
            Assert.Equal(shown, log.Any(l => l.Contains("ShowInterstitial")));
            // The analytics start event carries the failure type as its ad key.
            Assert.Equal(shown, log.Any(l => l.Contains("ad_interstitial_start") && l.Contains("ad_key=" + key)));
            Assert.Contains("[TitlePanel]", Show());
            Assert.Equal(0f, Fill<LevelGauge>()); // the given-up run's progress is gone
        }

        [Fact]
        public void CoinsPayTwoOrTwentyOnViewAndAllOfASpawnersCoinsBringPraise()
        {
            var game = Start(level: 1);
            // Floors are keyed by their total id; ToDictionary throws if two floors share one.
            var floors = UnityEngine.Object.FindObjectsOfType<BaseFloor>().ToDictionary(f => f.TotalFloorId);
            // The level's coin arc: of its five coins the three low ones are in the car's reach, the last one big.
            ((CoinSpawner)Play.Assets.StageTableA.GetTargetLevelTable(1).floorList[7].myGimmick).Prepare(floors[2]);
            // The tutorial's row of four, every coin in reach.
            ((CoinSpawner)Play.Assets.TutorialTable.floorList[5].myGimmick).Prepare(floors[5]);

            var earned = new List<int>();
            int last = 0;
            // Records each change of the total as a step: totals 2, 4 and 24 give steps 2, 2 and
            // 20.
            MoneyManager.Instance.onUpdateAmountAction += amount => { earned.Add(amount - last); last = amount; };
            PraiseEffect praise = null;
            float praisedAt = 0f;
            // Up to 40 steps of 0.05 s, stopping once the car passes z 17.
            for (int i = 0; i < 40 && Player.transform.position.z < 17f; i++)
            {
                game.Execute("hold 0.05");
                // The assignment inside the condition keeps the first PraiseEffect found and the
                // time it appeared.
                if (praise == null && (praise = UnityEngine.Object.FindObjectOfType<PraiseEffect>()) != null) praisedAt = Time.time;
            }
            // Seven pickups in this order, summing to 32.
            Assert.Equal(new[] { 2, 2, 20, 2, 2, 2, 2 }, earned);
            Assert.Equal(7, MoneyManager.Instance.TotalGetCoinCount);
            Assert.Contains("coins 32 (this run +32)", Show());
            Assert.Equal(0, Prefs.LoadEncryptedInt("Money", 0)); // saved only when the level is cleared

            // One praise, for the row; its phrase shows over the car and after a second fades out.
            Assert.NotNull(praise);
            // Counted with inactive children included, so exactly one praise was put.
            Assert.Single(ObjectPutter.Instance.GetComponentsInChildren<PraiseEffect>(true));
            var phrase = praise.GetComponentInChildren<UnityEngine.UI.Text>(true);
            Assert.True(phrase.enabled);
            // Until it fades, the phrase keeps turning with the camera.
            Camera.main.transform.rotation = Quaternion.Euler(40f, 30f, 0f);
            var facing = Camera.main.transform.forward;
            Simulation.Frame();
            Assert.True(Vector3.Angle(praise.GetComponentInChildren<Billboard>(true).transform.forward, facing) < 1f);
            // Runs until 1.05 s after the praise appeared, just past the second after which it
            // fades.
            Simulation.Run(praisedAt + 1.05f - Time.time);
            Assert.True(phrase.enabled && phrase.color.a < 1f, "fading: " + phrase.color);
        }

        [Fact]
        public void PassingCloseToACarScoresANearMissWithItsMessage()
        {
            var game = Start(level: 1);
            int score = ScoreManager.Instance.CurrentScore;
            // Its path runs 1.5 m ahead of the player, so the car passes close without a hit.
            Crossing(SpawnerType.Car, ahead: 1.5f);
            bool message = false;
            // The message is checked after each 0.1 s step, since a single look at the end could
            // miss it.
            for (int i = 0; i < 10; i++)
            {
                game.Execute("release 0.1");
                message |= Show().Contains("text BonusMessage: NEAR MISS! +" + LevelManager.Instance.CurrentAddScore);
            }
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            // The near miss adds exactly CurrentAddScore, once.
            Assert.Equal(score + LevelManager.Instance.CurrentAddScore, ScoreManager.Instance.CurrentScore);
            Assert.Equal(1, Player.TotalNearMissCount);
            Assert.True(message);
        }

        [Fact]
        public void HoldingFillsTheGaugeToPowerUpWhichBlowsACarAwayAndAnEmptyGaugeEndsIt()
        {
            var game = Start(level: 8);
            var fills = new List<float>();
            // Holds in 0.1 s steps, at most 6 s, until power-up mode begins.
            for (int i = 0; i < 60 && Player.MyMode != PlayerState.Mode.PowerUp; i++)
            {
                game.Execute("hold 0.1");
                fills.Add(Fill<HoldGauge>());
            }
            Assert.Equal(PlayerState.Mode.PowerUp, Player.MyMode);
            // Zip pairs each sample with the next, so the check demands a strict rise at every
            // step.
            Assert.True(fills.Zip(fills.Skip(1), (a, b) => b > a).All(x => x), string.Join(" ", fills));
            Assert.InRange(fills.Last(), 0.89f, 0.9f);

            // Released, the gauge drains, and empty it ends the power-up.
            fills.Clear();
            for (int i = 0; i < 30 && Player.MyMode == PlayerState.Mode.PowerUp; i++)
            {
                game.Execute("release 0.1");
                fills.Add(Fill<HoldGauge>());
            }
            Assert.Equal(PlayerState.Mode.Normal, Player.MyMode);
            Assert.True(fills.Zip(fills.Skip(1), (a, b) => b < a).All(x => x), string.Join(" ", fills));
            // The mode returns to normal while the gauge still reads 0.1 to 0.12.
            Assert.InRange(Fill<HoldGauge>(), 0.1f, 0.12f);

            // Powered up (as a full gauge does) while the finger holds, a car in the way is blown away: it flies
            // off and explodes for ten points a level, and the player drives on in normal mode.
            game.Execute("hold 0.1");
            // Called directly rather than by filling the gauge, with the finger already down.
            Player.PowerUp();
            // A still car 3 m ahead, turned across the road.
            var car = Put(SpawnerType.Car, Player.transform.position + Vector3.forward * 3f, 90f, 0f);
            bool bonus = false;
            for (int i = 0; i < 15; i++)
            {
                // The finger holds while the car is still low and comes up once the car is lifted
                // to 1 m or more.
                game.Execute(car.transform.position.y < 1f ? "hold 0.1" : "release 0.1");
                // The bonus is ten per shown level: a shown level of 3 gives +30.
                bonus |= Show().Contains("text BonusMessage: +" + 10 * LevelManager.Instance.ShownCurrentLevel);
            }
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            Assert.Equal(PlayerState.Mode.Normal, Player.MyMode);
            Assert.True(bonus);
            // An empty failure type means no failure was recorded.
            Assert.Equal("", Continue.FailureType);
            game.Execute("release 1");
            // A second later the blown-away car has been deactivated.
            Assert.False(car.gameObject.activeSelf);
        }

        [Fact]
        public void TheTutorialStopsTimeWhileTheFingerHoldsBeforeItsCrossingAndHidesTheTapAndHoldHint()
        {
            var game = Start(level: 0);
            // Level 0 is the tutorial: its start stop is in the scene and the hint is hidden.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TutorialStop>(), f => f.MySpawnerType == SpawnerType.Tutorial_start);
            Assert.DoesNotContain("TapAndHoldText", Show());
            // The spot nearest the start, by z.
            var spot = UnityEngine.Object.FindObjectsOfType<TutorialSpot>().OrderBy(s => s.transform.position.z).First();
            var marks = spot.GetComponentsInChildren<SpriteRenderer>();
            Assert.All(marks, m => Assert.Equal(Color.gray, m.color));

            game.Execute("hold 5");
            // The scale is 0, so time stops while the finger holds.
            Assert.Equal(0f, Time.timeScale);
            float stoppedAt = Time.time;
            var pos = Player.transform.position;
            Assert.All(marks, m => Assert.Equal(Color.white, m.color));
            Assert.Equal(2, marks.Count(m => m.enabled)); // the marks flash in pairs while time stands
            game.Execute("hold 2");
            // Time.time and the car's position stay fixed through two more seconds of holding.
            Assert.Equal(stoppedAt, Time.time);
            Assert.Equal(pos, Player.transform.position);

            // Released, time runs again and the car brakes short of the crossing.
            game.Execute("release 2");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            var crossing = UnityEngine.Object.FindObjectsOfType<TutorialStop>().Where(f => f.MySpawnerType == SpawnerType.Tutorial_start).Single();
            // Between where the car stopped and two metres before the crossing.
            Assert.InRange(Player.transform.position.z, pos.z, crossing.MyWorldPos.z - 2f);
            Assert.All(marks, m => Assert.Equal(Color.gray, m.color));
        }

        // The touch coroutine started in the frame the finger lifts must not press the pedal again.
        [Fact]
        public void TheTouchCoroutineStartedAsTheFingerLiftsLeavesTheCarBraking()
        {
            var game = Start(level: 1);
            game.Execute("hold 1");
            // The pointer lifts at the screen centre and one frame runs before the coroutine is
            // started by hand, recreating that case.
            Simulation.SetPointer(false, new Vector2(Screen.width / 2f, Screen.height / 2f));
            Simulation.Frame();
            Player.GetComponent<PlayerOperationObserver>().StartTouchInfoCor();
            game.Execute("release 3");
            float z = Player.transform.position.z;
            game.Execute("release 0.5");
            // z matches to one decimal place, so the car stays stopped.
            Assert.Equal(z, Player.transform.position.z, 1);
        }

        [Fact]
        public void AfterTheTutorialTheTapAndHoldHintAlternatesItsTwoCaptions()
        {
            var game = Start(level: 1);
            var viewer = GameObject.Find("TapAndHold");
            // The two caption texts are found by name under the TapAndHold object.
            var hold = viewer.transform.Find("TapAndHoldText").GetComponent<UnityEngine.UI.Text>();
            var release = viewer.transform.Find("ReleaseText").GetComponent<UnityEngine.UI.Text>();
            Assert.Contains("text TapAndHoldText: HOLD TO ACCELERATE", Show());
            game.Execute("release 0.5");
            // Half a second in, the hold caption is the more opaque; two seconds in, the release
            // caption is.
            Assert.True(hold.color.a > release.color.a);
            game.Execute("release 1.5");
            Assert.True(release.color.a > hold.color.a);
        }
    }
}
