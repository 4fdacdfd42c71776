/*
 * Plays levels in the simulated engine and inspects the stage through its managers and private
 * fields. Start saves the level and seeds Unity's random state before each game, so traffic and
 * random stages repeat from run to run. Field reads private fields by reflection, and Floors walks
 * the live floor chain from oldest to newest. Errors and exceptions logged during a test are
 * collected, and several tests assert that none were logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dralavel;
using UnityEngine;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    // Driving, the stage and its floors, the goal, the camera and the colours,
    // through the scene of play/.
    public class StageTests : EngineTest, IDisposable
    {
        private readonly List<string> errors = new List<string>();

        public StageTests()
        {
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Only errors and exceptions are kept, so warnings and ordinary log lines do not fail
            // the checks.
            if (type == LogType.Exception || type == LogType.Error) errors.Add(condition);
        }

        /// <summary>
        /// Because the class lists IDisposable again, this method serves as its Dispose instead of
        /// the base one. It unhooks the log handler before calling the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        // The game at a stored level, with the traffic's random numbers fixed.
        private static Play.Session Start(int level, int seed = 1)
        {
            Prefs.SaveEncryptedInt("CurrentLevel", level);
            UnityEngine.Random.InitState(seed);
            return StartGame();
        }

        private static PlayerProvider Player => ((ThisGameManager)GameManager.Instance).Player;
        private static ThisStageManager Stage => (ThisStageManager)StageManager.Instance;
        private static StageCreater Creater => Stage.GetComponent<StageCreater>();
        /// <summary>
        /// Speed in world units is the current rate times the mover's private base top speed, so a
        /// rate of 1 with a base of 16 gives 16.
        /// </summary>
        private static float Speed => Player.CurrentSpeedRate * Field<int>(Player.GetComponent<PlayerMover>(), "baseMaxSpeed");
        private static LevelTable A(int id) => Play.Assets.StageTableA.GetTargetLevelTable(id);
        private static LevelTable B(int id) => Play.Assets.StageTableB.GetTargetLevelTable(id);

        /// <summary>
        /// GetField with NonPublic does not find private fields declared on a base class. The loop
        /// therefore asks each type in the chain, with DeclaredOnly, until one declares the name;
        /// if none does, it throws MissingFieldException.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null) return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        // The live floors from the oldest kept one to the newest.
        private static List<BaseFloor> Floors()
        {
            var list = new List<BaseFloor>();
            // Starts at the creater's currentEndFloor and follows NextFloor until null, so the
            // list ends at the newest floor.
            for (var floor = Field<BaseFloor>(Creater, "currentEndFloor"); floor != null; floor = floor.NextFloor) list.Add(floor);
            return list;
        }

        private static void CreateAllFloors()
        {
            while (!Creater.IsCreatedAllFloor) Stage.CreateNextFloor();
        }

        [Fact]
        public void HoldAcceleratesAlongTheCurveReleaseBrakesAndDistanceAndProgressRise()
        {
            var game = Start(level: 1);
            game.Execute("tap");
            var speeds = new List<float>();
            // Twelve holds of 0.1 s cover the whole 1.2 s curve, with one speed sample taken after
            // each.
            for (int i = 0; i < 12; i++)
            {
                game.Execute("hold 0.1");
                speeds.Add(Speed);
            }
            // The push curve eases from 0 to the top speed of 16 over 1.2 s.
            Assert.True(speeds.Zip(speeds.Skip(1), (a, b) => b > a || b == 16f).All(x => x), string.Join(" ", speeds));
            Assert.InRange(speeds[2], 4f, 10f);
            Assert.Equal(16f, speeds[11], 2);

            game.Execute("release 0.3");
            // 0.3 s after release the car is slowing, between 0.1 and 8, with at least one tail
            // trail drawn; 0.5 s more stops it completely.
            Assert.InRange(Speed, 0.1f, 8f);
            Assert.True(Player.GetComponent<PlayerTail>().GetComponentsInChildren<TrailRenderer>().Any(t => t.enabled), "brake marks");
            game.Execute("release 0.5");
            Assert.Equal(0f, Speed);

            // The car kept to the straight floors and counted one score step per 2 units of z.
            var pos = Player.transform.position;
            Assert.Equal(0f, pos.x, 2);
            Assert.Equal(0f, pos.y, 1);
            Assert.InRange(pos.z, 12f, 19f);
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            // Example: a car at z 15.6 has taken 7 score steps, so the score is seven times
            // CurrentAddScore.
            Assert.Equal(LevelManager.Instance.CurrentAddScore * ((int)pos.z / 2), ScoreManager.Instance.CurrentScore);
            var floor = Player.CurrentFloor;
            Assert.InRange(floor.FloorId, 0, 2);
            // Progress counts the current floor as passed: floor 1 of a 10-floor table gives 2/10
            // = 0.2.
            Assert.Equal((floor.FloorId + 1) / (float)A(1).MaxFloorCount, Stage.ProgressRate, 4);
            Assert.Empty(errors);
        }

        [Fact]
        public void GroundGoneForLessThanTheJumpDelayIsNoJump()
        {
            var game = Start(level: 1);
            game.Execute("tap");
            int jumps = 0;
            Player.onJumpAction += () => jumps++;
            // The floor colliders within 3 units of the car are switched off during a gap and back
            // on after it, as if the road vanished beneath it.
            var ground = Physics.OverlapSphere(Player.transform.position, 3f, LayerMask.GetMask("Floor"));
            void Gap(float seconds)
            {
                foreach (var c in ground) c.enabled = false;
                Simulation.Run(seconds);
                foreach (var c in ground) c.enabled = true;
            }
            Gap(0.1f);
            Simulation.Run(0.5f);
            // A 0.1 s gap leaves the car grounded with no jump, while a 0.3 s gap makes one, so
            // the jump delay lies between the two.
            Assert.Equal(0, jumps);
            Assert.False(Player.IsAir);
            Gap(0.3f);
            Assert.Equal(1, jumps);
        }

        [Fact]
        public void StageIsChosenByLevelTutorialAndTable()
        {
            Start(level: 0);
            // Level 0 builds from the tutorial table; FloorId 0 is the first floor after the
            // lead-in floors.
            Assert.Same(Play.Assets.TutorialTable.floorList[0], Floors().First(f => f.FloorId == 0).MyFloorInfo);

            Start(level: 1);
            Assert.Same(A(1).floorList[0], Floors().First(f => f.FloorId == 0).MyFloorInfo);
            Assert.Same(Play.Assets.StageTableA.enemyTable, Stage.CurrentEnemyTable);
            // Table B for the same level; the new stage follows the one already built.
            Stage.UpdateUseStageTable(1);
            GameManager.Instance.Retry();
            Assert.Same(B(1).floorList[0], Floors().Last(f => f.FloorId == 0).MyFloorInfo);
            Assert.Same(Play.Assets.StageTableB.enemyTable, Stage.CurrentEnemyTable);

            // No layout for level 3 in table A: a random stage of 30 floors.
            Start(level: 3);
            var table = Field<LevelTable>(Stage, "currentTable");
            Assert.Equal(30, table.MaxFloorCount);
            Assert.Null(A(3));

            // Above level 142 table A's layouts cycle, leaving out entry 0.
            Start(level: 150);
            // Whatever the level, the index stays between 1 and MaxLevel − 1.
            var cycled = Play.Assets.StageTableA.levelList[150 % (Play.Assets.StageTableA.MaxLevel - 1) + 1].levelTable;
            Assert.Same(cycled, Field<LevelTable>(Stage, "currentTable"));
            Assert.Same(cycled.floorList[0], Floors().First(f => f.FloorId == 0).MyFloorInfo);
        }

        [Fact]
        public void RandomStageCountsAndWeightsFollowTheLevel()
        {
            Start(level: 3);
            // CreateInfiniteStage is private, so it is invoked by reflection to build a stage for
            // any level without starting a game there.
            var build = typeof(ThisStageManager).GetMethod("CreateInfiniteStage", BindingFlags.Instance | BindingFlags.NonPublic);
            LevelTable Build(int level) => (LevelTable)build.Invoke(Stage, new object[] { level });

            // Level 60 gives 30 floors, levels 61 and 80 give 20, and level 81 gives 25.
            Assert.Equal(30, Build(60).MaxFloorCount);
            Assert.Equal(20, Build(61).MaxFloorCount);
            Assert.Equal(20, Build(80).MaxFloorCount);
            Assert.Equal(25, Build(81).MaxFloorCount);

            // Shares of Building, Signal, Train and Road per level band.
            foreach (var (level, weights) in new[] { (10, new[] { 13, 10, 7, 20 }), (70, new[] { 10, 10, 5, 10 }), (100, new[] { 16, 10, 7, 15 }) })
            {
                var counts = new Dictionary<LineType, int>();
                int total = 0;
                // 300 random stages per level pool enough floors that each line type's share must
                // come within 0.025 of its weight over the band's sum. For example, Building at
                // level 10 is 13 of 50, so its share must lie between 0.235 and 0.285.
                for (int i = 0; i < 300; i++)
                {
                    foreach (var floor in Build(level).floorList)
                    {
                        counts[floor.lineType] = counts.TryGetValue(floor.lineType, out var n) ? n + 1 : 1;
                        total++;
                    }
                }
                var types = new[] { LineType.Building, LineType.Signal, LineType.Train, LineType.Road };
                // The four types must account for every floor, so any other line type makes the
                // totals differ.
                Assert.Equal(total, types.Sum(t => counts.TryGetValue(t, out var n) ? n : 0));
                for (int k = 0; k < 4; k++)
                {
                    Assert.InRange(counts[types[k]] / (float)total, weights[k] / (float)weights.Sum() - 0.025f, weights[k] / (float)weights.Sum() + 0.025f);
                }
            }
        }

        [Fact]
        public void FloorsAreCreatedAheadAndRemovedBehindAndTheGoalFollowsTheLastFloor()
        {
            var game = Start(level: 2);
            var floors = Floors();
            // Lead-in floors -6..-1, then the first 10 of the level's 14.
            Assert.Equal(Enumerable.Range(-6, 16), floors.Select(f => f.FloorId));
            // Only part of the level exists at start, so no goal has been placed yet.
            Assert.False(Creater.IsCreatedAllFloor);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Goal>());

            game.Execute("tap");
            game.Execute("hold 3");
            Assert.True(Floors().Last().TotalFloorId - Player.CurrentFloor.TotalFloorId >= 10);
            // Stopped, the floors behind go one per half second until 4 remain behind the car.
            game.Execute("release 3");
            floors = Floors();
            int at = Player.CurrentFloor.TotalFloorId;
            // Distances use TotalFloorId, not FloorId, because FloorId values repeat, as the
            // twenty -10 floors below show.
            Assert.Equal(4, at - floors[0].TotalFloorId);
            Assert.True(floors.Last().TotalFloorId - at >= 10);
            Assert.True(Creater.IsCreatedAllFloor);

            // The goal stands one floor after the level's last floor, with 20 floors after it.
            var goal = UnityEngine.Object.FindObjectOfType<Goal>();
            var last = floors.Last(f => f.FloorId == 13);
            Assert.Equal(14, goal.FloorId);
            // The level's 14 floors are numbered 0 to 13, so the goal is floor 14, placed 4 units
            // of z past the last level floor.
            Assert.Equal(last.MyWorldPos.z + 4f, goal.MyWorldPos.z, 2);
            Assert.Equal(20, floors.Count(f => f.FloorId == -10));
            Assert.Empty(errors);
        }

        [Fact]
        public void EveryFloorKindIsBuiltAndRunsWhereATableNamesIt()
        {
            var built = new HashSet<SpawnerType>();
            // (level, table): the tutorial, then every layout of table A and of table B.
            var layouts = new List<(int level, int table)> { (0, 0), (0, 2), (1, 2), (2, 2) };
            foreach (var id in new[] { 1, 2, 4, 5, 6, 7, 9 }) layouts.Add((id, 1));
            foreach (var (level, table) in layouts)
            {
                Start(level);
                if (table == 2)
                {
                    Stage.UpdateUseTutorial(false);
                    Stage.UpdateUseStageTable(1);
                    GameManager.Instance.Retry();
                }
                var layout = table == 0 ? Play.Assets.TutorialTable : table == 1 ? A(level) : B(level);
                CreateAllFloors();
                Simulation.Run(3.5f); // an alarm rings for its first train within 3.1 s
                var floors = Floors();
                // Retries add new stages after the old ones, so only the floors after the last
                // lead-in floor with FloorId 0 or above belong to the layout under test.
                floors = floors.Skip(floors.FindLastIndex(f => f.FloorId == -1) + 1).Where(f => f.FloorId >= 0).ToList();
                Assert.Equal(layout.MaxFloorCount, floors.Count);
                foreach (var floor in floors)
                {
                    Assert.Same(layout.floorList[floor.FloorId], floor.MyFloorInfo);
                    Assert.True(floor.gameObject.activeInHierarchy);
                    built.Add(floor.MySpawnerType);
                }
                // A layout with train lines must have an active train by now, and one with road
                // lines an active car.
                if (layout.floorList.Any(f => f.lineType == LineType.Train || f.lineType == LineType.TrainBilliards))
                {
                    Assert.Contains(UnityEngine.Object.FindObjectsOfType<Train>(), t => t.gameObject.activeInHierarchy);
                }
                if (layout.floorList.Any(f => f.lineType == LineType.Road))
                {
                    Assert.Contains(UnityEngine.Object.FindObjectsOfType<Car>(), c => c.gameObject.activeInHierarchy);
                }
                // The message names the level and table, so a failure shows which layout logged
                // errors.
                Assert.True(errors.Count == 0, $"level {level} table {table}: {string.Join("; ", errors)}");
            }

            var kinds = new[]
            {
                SpawnerType.AirSpace, SpawnerType.Road, SpawnerType.BuildingSpace, SpawnerType.TrainRoad, SpawnerType.Cliff,
                SpawnerType.River, SpawnerType.BilliardsRoad, SpawnerType.BilliardsTrainRoad, SpawnerType.ThreeLineRoad,
                SpawnerType.HorizontalRoad, SpawnerType.Tutorial_start, SpawnerType.Tutorial_end, SpawnerType.Roundabout,
                SpawnerType.Bridge, SpawnerType.Highway, SpawnerType.UpRoundabout, SpawnerType.MovableBridge,
                SpawnerType.DashCarRoad, SpawnerType.ThroughRoundAbout, SpawnerType.AsteriskRoad,
            };
            // The kinds built across all layouts must equal this list exactly: each of these
            // twenty kinds is reached and no other appears.
            Assert.Equal(kinds.OrderBy(k => k), built.OrderBy(k => k));
        }

        [Fact]
        public void CarFollowsAngledLanesAndGoesHalfwayRoundTheRoundabout()
        {
            // Holds in steps of 0.25 s and records the car's position after each step.
            List<Vector3> Drive(Play.Session session, int steps)
            {
                var path = new List<Vector3>();
                for (int i = 0; i < steps; i++)
                {
                    session.Execute("hold 0.25");
                    path.Add(Player.transform.position);
                }
                return path;
            }

            // A 60 degree lane of 20 takes the car 17.3 to the right, a -45 degree one back by 14.1.
            var game = Start(level: 5);
            game.Execute("tap");
            var path = Drive(game, 28);
            Assert.Equal(ActorState.State.Goal, Player.MyState);
            Assert.InRange(path.Max(p => p.x), 17f, 18.5f);
            // Seven seconds of driving reach the goal. The widest x is about 17.3 and the end
            // about 17.3 − 14.1 = 3.2, both inside the ranges checked.
            Assert.InRange(Player.transform.position.x, 2.5f, 3.5f);

            // Round the circle of radius 25 by its left side, then on along the floors.
            game = Start(level: 6);
            game.Execute("tap");
            path = Drive(game, 32);
            // The lowest x comes near −25, the circle's radius. After 8 s the car is back on the
            // centre line on floor 3.
            Assert.InRange(path.Min(p => p.x), -25.5f, -23f);
            Assert.Equal(ActorState.State.Operational, Player.MyState);
            Assert.Equal(3, Player.CurrentFloor.FloorId);
            Assert.Equal(0f, Player.transform.position.x, 0);
            Assert.Empty(errors);
        }

        [Fact]
        public void ReusedRoundaboutsKeepTheAnglesTheirTableGives()
        {
            // Each retry builds the level again; the second retry reuses the first stage's pieces,
            // which the tap before it has cleared away.
            var game = Start(level: 6);
            for (int i = 0; i < 3; i++)
            {
                game.Execute("tap");
                Simulation.Run(1f);
                GameManager.Instance.Retry();
            }
            var infos = A(6).floorList;
            // The roundabout with the highest TotalFloorId belongs to the newest stage. Its start
            // and end roads must face the angles from table entries 2 and 6, to one decimal.
            var round = UnityEngine.Object.FindObjectsOfType<Roundabout>().OrderBy(r => r.TotalFloorId).Last();
            Assert.Equal(infos[2].freeParam1, Field<Renderer>(round, "startObstacleRoad").transform.localEulerAngles.y, 1);
            Assert.Equal(infos[2].freeParam2, Field<Renderer>(round, "endObstacleRoad").transform.localEulerAngles.y, 1);
            var through = UnityEngine.Object.FindObjectsOfType<ThroughRoundabout>().Where(f => f.MySpawnerType == SpawnerType.ThroughRoundAbout).OrderBy(f => f.TotalFloorId).Last();
            var side = Field<BaseSide>(through, "mySide");
            Assert.Equal(infos[6].freeParam1, Field<Transform>(side, "startObstacleTrans").localEulerAngles.y, 1);
            Assert.Equal(infos[6].freeParam2, Field<Transform>(side, "endObstacleTrans").localEulerAngles.y, 1);
        }

        [Fact]
        public void ARoadReusedAfterACrashOnItSendsItsTrafficAgain()
        {
            Start(level: 4);
            // A billiards road with a speedRate above zero carries traffic. After a crash and
            // deactivation, the pool hands the same road out again.
            var road = UnityEngine.Object.FindObjectsOfType<BilliardsCarRoad>().First(r => Field<float>(r, "speedRate") > 0f);
            road.OnCrash();
            road.Deactivate();
            Assert.Same(road.transform, ObjectPutter.Instance.PutObject(SpawnerType.BilliardsRoad));
            var cars = new HashSet<Obstacle>();
            // Counts, at 60 frames per second, the distinct obstacles whose private myFloor is
            // this road. The set keeps growing across calls, so the second count includes the
            // first, and a rise after 3 s shows traffic is sent again.
            int Count(float seconds)
            {
                for (int i = 0; i < seconds * 60; i++)
                {
                    Simulation.Frame();
                    cars.UnionWith(UnityEngine.Object.FindObjectsOfType<Obstacle>().Where(o => Field<BaseFloor>(o, "myFloor") == road));
                }
                return cars.Count;
            }
            int first = Count(0.2f);
            Assert.True(Count(3f) > first);
        }

        [Fact]
        public void ARoundaboutCanBeTheFirstFloor()
        {
            Start(level: 1);
            var round = ObjectPutter.Instance.PutObject(SpawnerType.Roundabout).GetComponent<Roundabout>();
            // With null as the previous floor, the roundabout places its entry with no floor
            // before it.
            round.Init(null, new LevelTable.Floor(LineType.RoundAbout, 0) { freeParam2 = 180 }, 100f, 4f, 0, 0);
            // The circle is entered from where a previous floor would end, half a road width before the start point.
            var start = Field<TurnaroundPoint>(round, "startTurnaroundPoint").transform.position;
            Assert.Equal(start.z - 2f - 1f, Field<Vector3[]>(round, "wayPoints")[0].z, 3);
        }

        [Fact]
        public void ReachingTheGoalClearsTheLevelAndNextSavesItAndBuildsTheNextStage()
        {
            var game = Start(level: 2);
            game.Execute("tap");
            game.Execute("hold 5.5");
            Assert.Equal(ActorState.State.Goal, Player.MyState);
            Assert.Equal(1f, Stage.ProgressRate);
            Assert.Equal(-3f, Player.transform.position.y, 1); // it came down the cliff
            game.Execute("release 4");
            Assert.Contains("[LevelClearPanel]", Play.Session.Show());
            Assert.True(errors.Count == 0, string.Join("; ", errors));

            // NextButton raises the level to 3 and saves it. The car is then set on the newest
            // stage's FloorId -2 floor, ignored until tapped, with the title panel showing.
            Assert.True(Play.Session.Click("NextButton"));
            Assert.Equal(3, LevelManager.Instance.CurrentLevel);
            Assert.Equal(3, Prefs.LoadEncryptedInt("CurrentLevel", 0));
            // The next stage follows the old one; the car waits on its first floor for a tap.
            var first = Floors().Last(f => f.FloorId == -2);
            Assert.Equal(first.MyWorldPos.z, Player.transform.position.z, 1);
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            Assert.Contains("[TitlePanel]", Play.Session.Show());

            // The next run of the program starts at the saved level.
            StartGame();
            Assert.Equal(3, LevelManager.Instance.CurrentLevel);
            // The screen shows one more than the stored level, so stored level 3 reads as level 4.
            Assert.Contains("level 4 (stored 3)", Play.Session.Show());
        }

        [Fact]
        public void CameraFollowsZoomsAtTopSpeedInPowerUpAndShakesWhenTheCarDropsOutOfView()
        {
            var game = Start(level: 1);
            var camera = Camera.main;
            game.Execute("tap");
            game.Execute("hold 1");
            // The camera sits 10 above the car and about 8 behind it, level in x, with a field of
            // view of 45.
            var offset = camera.transform.position - Player.transform.position;
            Assert.Equal(0f, offset.x, 2);
            Assert.Equal(10f, offset.y, 1);
            Assert.InRange(offset.z, -8.3f, -7.9f);
            Assert.Equal(45f, camera.fieldOfView);

            Player.PowerUp();
            game.Execute("hold 0.35");
            // Power-up at top speed widens the view to 50 within 0.35 s, and a second of releasing
            // brings it back to 45.
            Assert.Equal(50f, camera.fieldOfView, 1);
            game.Execute("release 1");
            Assert.Equal(45f, camera.fieldOfView, 1);

            // Stopped, the camera creeps on until the car drops out of view: it shakes and the run ends.
            game.Execute("release 11");
            Assert.Equal(ActorState.State.Ignore, Player.MyState);
            var shake = camera.GetComponent<Shake>();
            Assert.NotNull(shake);
            Assert.True(Field<bool>(shake, "isShaking"));
            game.Execute("release 2");
            Assert.Contains("[ContinuePanel]", Play.Session.Show());
        }

        [Fact]
        public void EachLevelAppliesItsColourTheme()
        {
            var game = Start(level: 2);
            // Level 2 uses theme entry 2. Two increases make level 4, which uses entry 0 once
            // TransNextLevel applies it.
            var themes = Play.Assets.Colors.colorList;
            // A theme sets the tree, grass, road, side road and line materials, the fog, the
            // camera background and the terrain colour together.
            void AssertTheme(ColorInfo theme)
            {
                Assert.Same(theme, ColorManager.Instance.CurrentColorInfo);
                Assert.Equal(theme.TreeColor, Play.Assets.TreeMat.color);
                Assert.Equal(theme.GrassColor, Play.Assets.GrassMat.color);
                Assert.Same(theme.myRoadTexture, Play.Assets.PlayerRoadMat.mainTexture);
                Assert.Same(theme.roadTexture, Play.Assets.SideRoadMat.mainTexture);
                Assert.Same(theme.dotRoadTexture, Play.Assets.AdditionalLineMat.mainTexture);
                Assert.Equal(theme.FogColor, RenderSettings.fogColor);
                Assert.Equal(theme.FogColor, Camera.main.backgroundColor);
                Assert.Equal(theme.FogColor, Play.Assets.TerrainMat.color);
            }
            AssertTheme(themes[2]);

            LevelManager.Instance.Increase();
            LevelManager.Instance.Increase();
            ((ThisGameManager)GameManager.Instance).TransNextLevel();
            AssertTheme(themes[0]);
        }
    }
}
