// The game world as the scene and prefab files would hold it: the managers, the player and its parts, the
// camera and light, and every floor, side, obstacle, coin and effect prefab with its colliders, tags, layers
// and serialized values, registered with ObjectPutter. Sizes follow StageCreater's road width and length.
using System;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Builds every scene object and prefab in code and hands the prefabs to ObjectPutter; all
    /// state is in the static fields below, and Build is the only public member.
    /// </summary>
    internal static class World
    {
        private const float W = 4f;   // StageCreater.roadWidth: a floor's depth along z and the player's lane width
        private const float L = 100f; // StageCreater.roadLegnth: the crossing roads' length along x
        private const float Lane = 20f; // default lane length of the angled floors (freeParam2)

        /// <summary>
        /// Filled by Put in call order as the floor, side and object builders run; Build clears it
        /// first, so a second call does not register each type twice.
        /// </summary>
        private static readonly List<ObjectPutter.PutInfo> prefabs = new List<ObjectPutter.PutInfo>();
        /// <summary>
        /// Layer indices read at the start of Build, 0 (Default) before then; NameToLayer returns
        /// -1 for a name missing from the project's layer settings.
        /// </summary>
        private static int floorLayer, obstacleLayer, playerLayer;

        /// <summary>
        /// Order matters: the player comes first because the camera and managers take its
        /// PlayerProvider, and ObjectPutter exists only after BuildManagers, so the lookup at the
        /// end must follow it and the three prefab builders.
        /// </summary>
        public static void Build()
        {
            prefabs.Clear();
            // The layers are read before any builder runs, since the builders assign them to
            // objects.
            floorLayer = LayerMask.NameToLayer("Floor");
            obstacleLayer = LayerMask.NameToLayer("Obstacle");
            playerLayer = LayerMask.NameToLayer("Player");

            var player = BuildPlayer();
            BuildCamera(player);
            BuildManagers(player);
            BuildFloors();
            BuildSides();
            BuildObjects();
            // A copy is handed over, so the next Build's Clear leaves ObjectPutter's list
            // untouched; with no active ObjectPutter, FindObjectOfType gives null and Set fails at
            // target.GetType().
            Wiring.Set(Object.FindObjectOfType<ObjectPutter>(), "prefabList", new List<ObjectPutter.PutInfo>(prefabs));
        }

        // ---- scene

        private static PlayerProvider BuildPlayer()
        {
            // The player starts on floor -3 of the first stage, which StageCreater puts at the origin.
            var root = new GameObject("Player") { tag = "Player", layer = playerLayer };
            // The body is on the root and the colliders are on children without bodies of their
            // own, so the root moves them all as one compound shape.
            root.AddComponent<Rigidbody>().mass = 1f;
            var provider = root.AddComponent<PlayerProvider>();
            root.AddComponent<PlayerCollider>();

            // Centre 0.3 and height 0.6 span y 0 to 0.6, so the car's underside meets the top of
            // Road at y 0; the collider's own object repeats the root's tag and layer.
            var body = Node(root, "Collider", new Vector3(0f, 0.3f, 0f));
            body.tag = "Player";
            body.layer = playerLayer;
            body.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.6f, 1.8f);

            // At 3 by 3.6 against the body's 0.9 by 1.8, the trigger reaches 1.05 past each side
            // and 0.9 past each end, and spans y -0.1 to 0.9.
            var nearMiss = Node(root, "NearMissArea", new Vector3(0f, 0.4f, 0f));
            nearMiss.tag = "NearMissArea";
            nearMiss.layer = playerLayer;
            var nearMissBox = nearMiss.AddComponent<BoxCollider>();
            nearMissBox.isTrigger = true;
            nearMissBox.size = new Vector3(3f, 1f, 3.6f);
            Wiring.Add<NearMissArea>(nearMiss, ("playerProvider", provider));

            // PlayerMover, PlayerEffect and PlayerTail are looked up, not added, so they must
            // already be on root; a null target makes Wiring.Set fail at target.GetType().
            var mover = root.GetComponent<PlayerMover>();
            Wiring.Set(mover, "baseMaxSpeed", 16);
            Wiring.Set(mover, "addScoreDistance", 2);
            // Ease(0, 1, 2, 0) rises from 0 to 1, leaving twice as steep as a straight line and
            // arriving flat; push and stop share this shape and last 1.2 and 0.6.
            Wiring.Set(mover, "pushInfo", new PlayerMover.MovementInfo { duration = 1.2f, animeCurve = Ease(0f, 1f, 2f, 0f) });
            // The stop curve ends at 1, so braking reaches a standstill.
            Wiring.Set(mover, "stopInfo", new PlayerMover.MovementInfo { duration = 0.6f, animeCurve = Ease(0f, 1f, 2f, 0f) });

            var effect = root.GetComponent<PlayerEffect>();
            Wiring.Set(effect, "crashEffect", Assets.Effect<CrashEffect>(root, "CrashEffect", false));
            Wiring.Set(effect, "explodeCircleEffect", Assets.Effect<ExplodeCircleEffect>(root, "ExplodeCircleEffect", false));
            Wiring.Set(effect, "ringFragmentEffect", Assets.Effect<RingFragmentEffect>(root, "RingFragmentEffect", false));

            var tail = root.GetComponent<PlayerTail>();
            Wiring.Set(tail, "normalSmoke", Assets.Effect<BaseEffect>(root, "NormalSmoke", true));
            Wiring.Set(tail, "powerUpSmoke", Assets.Effect<BaseEffect>(root, "PowerUpSmoke", true));
            Wiring.Set(tail, "brakeTrace", Trace(root, "BrakeTrace"));
            Wiring.Set(tail, "powerTrace", Trace(root, "PowerTrace"));
            return provider;
        }

        private static PlayerTrace Trace(GameObject root, string name)
        {
            // The node is 0.02 above the road top at y 0 and 0.6 back, which is 0.3 ahead of the
            // body's rear end at -0.9.
            var go = Node(root, name, new Vector3(0f, 0.02f, -0.6f));
            var trace = go.AddComponent<PlayerTrace>();
            // Each string is both the child's name and the PlayerTrace field it is wired to, so it
            // must match that field or Set throws MissingFieldException.
            foreach (var side in new[] { "rightTrace", "leftTrace" })
            {
                // rightTrace goes to +0.35 and leftTrace to -0.35, 0.7 apart under the 0.9-wide
                // body.
                var tire = Node(go, side, new Vector3(side == "rightTrace" ? 0.35f : -0.35f, 0f, 0f));
                var trail = tire.AddComponent<TrailRenderer>();
                trail.time = 1f;
                trail.startWidth = trail.endWidth = 0.12f;
                // The trail starts disabled, so it draws nothing until something turns it on.
                trail.enabled = false;
                Wiring.Set(trace, side, tire.AddComponent<TireTrace>());
            }
            return trace;
        }

        private static void BuildCamera(PlayerProvider player)
        {
            // At 10 up and 8 back, the player lies atan(10/8), about 51 degrees, below level from
            // the camera, close to the 50-degree pitch, so it sits near the middle of the view.
            var offset = new Vector3(0f, 10f, -8f);
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            go.transform.position = player.transform.position + offset;
            go.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
            var camera = go.AddComponent<Camera>();
            camera.fieldOfView = 45f;
            camera.farClipPlane = 300f;
            go.AddComponent<CameraProvider>();
            Wiring.Add<TargetTrackingCamera>(go, ("target", player.transform), ("basePos", offset), ("trackType", TargetTracker.TrackType.DiffSync));

            var light = new GameObject("Directional Light");
            light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
            var sun = light.AddComponent<Light>();
            sun.type = LightType.Directional;
            sun.intensity = 1f;
            light.AddComponent<DirectionalLight>();

            // The far ground; its shared material takes the theme colour, as do the fog and the sky.
            var terrain = Assets.Visual(new GameObject("Environment"), "Terrain", new Vector3(0f, -2f, 200f), new Vector3(600f, 1f, 900f), Assets.TerrainMat);
            // The box is 600 by 900 and centred at z 200, so it covers x -300 to 300 and z -250 to
            // 650; its top is at y -1.5, one below the roads' underside.
            terrain.AddComponent<Terrain>();
        }

        private static void BuildManagers(PlayerProvider player)
        {
            Wiring.Add<ThisGameManager>(new GameObject("GameManager"), ("player", player), ("useTutorial", true), ("stageType", StageType.A));

            var stage = new GameObject("StageManager");
            // roadWidth and roadLegnth take the same W and L that size every piece below, so
            // changing a constant keeps StageCreater and the built shapes in step; both components
            // share one object.
            Wiring.Add<StageCreater>(stage, ("playerProvider", player), ("roadWidth", W), ("roadLegnth", L));
            Wiring.Add<ThisStageManager>(stage, ("stageTableA", Assets.StageTableA), ("stageTableB", Assets.StageTableB), ("tutorialStageTable", Assets.TutorialTable));

            new GameObject("LevelManager").AddComponent<LevelManager>();
            // The skin tables are put into a new list of the component's own.
            Wiring.Add<SkinDataManager>(new GameObject("SkinDataManager"), ("skinTableList", new List<SkinTable>(Assets.SkinTables)));
            // Created empty; Build sets its prefabList once every prefab exists.
            new GameObject("ObjectPutter").AddComponent<ObjectPutter>();
            new GameObject("GroundManager").AddComponent<GroundManager>();
            new GameObject("MoneyManager").AddComponent<MoneyManager>();
            new GameObject("ScoreManager").AddComponent<ScoreManager>();
            new GameObject("SoundManager").AddComponent<SoundManager>();
            new GameObject("TimeController").AddComponent<TimeController>();
            Wiring.Add<EnvironmentManager>(new GameObject("EnvironmentManager"),
                ("playerRoadMat", Assets.PlayerRoadMat), ("additionalLineMat", Assets.AdditionalLineMat), ("sideRoadMat", Assets.SideRoadMat),
                ("treeMat", Assets.TreeMat), ("grassMat", Assets.GrassMat), ("deepGroundMat", Assets.DeepGroundMat), ("myEnvironment", Assets.Environment));
            Wiring.Add<ColorManager>(new GameObject("ColorManager"), ("colorSchema", Assets.Colors));
            new GameObject("Config").AddComponent<Config>();
            new GameObject("DralavelVibration").AddComponent<DralavelVibration>();
            new GameObject("AnalysisDataManager").AddComponent<AnalysisDataManager>();
            new GameObject("BpmChecker").AddComponent<BpmChecker>();
        }

        // ---- floors

        private static void BuildFloors()
        {
            // Several types reuse one component class and differ in name, side type and extra
            // parts; for example, AirSpace serves AirSpace, BuildingSpace and River.
            Put(SpawnerType.AirSpace, Floor<AirSpace>("AirSpace", SideType.Ground));
            Put(SpawnerType.BuildingSpace, Floor<AirSpace>("BuildingSpace", SideType.MapObjGround));
            Put(SpawnerType.Road, Floor<Road>("Road", SideType.SideRoad));
            Put(SpawnerType.TrainRoad, Floor<TrainRoad>("TrainRoad", SideType.RailRoad));
            // River passes road false, so it gets no player road and its centerFloor keeps its
            // default.
            Put(SpawnerType.River, Floor<AirSpace>("River", SideType.Waterway, false));
            Put(SpawnerType.Highway, Floor<Road>("Highway", SideType.Highway));
            Put(SpawnerType.DashCarRoad, Floor<Road>("DashCarRoad", SideType.SideDashRoad));
            Put(SpawnerType.AsteriskRoad, Floor<AsteriskRoad>("AsteriskRoad", SideType.SideAsteriskRoad));
            Put(SpawnerType.ThroughRoundAbout, Floor<ThroughRoundabout>("ThroughRoundAbout", SideType.SideRoundabout));
            Put(SpawnerType.UpRoundabout, Floor<ThroughRoundabout>("UpRoundabout", SideType.HighRoundabout));
            // Both tutorial ends get the same triggers from TutorialParts.
            Put(SpawnerType.Tutorial_start, Floor<TutorialStop>("Tutorial_start", SideType.SideRoad, true, TutorialParts));
            Put(SpawnerType.Tutorial_end, Floor<TutorialStop>("Tutorial_end", SideType.SideRoad, true, TutorialParts));
            Put(SpawnerType.MovableBridge, Floor<MovableBridge>("MovableBridge", SideType.Ground, true, (root, floor) =>
            {
                // The deck turns about its back edge; end pieces turn it round to face the start piece.
                var bridge = Node(root, "Bridge", new Vector3(0f, 0f, -W * 0.5f));
                // Centre 2.65 and depth 5.3 span 0 to 5.3 from the pivot, that is z -2 to 3.3 in
                // the floor, so the deck reaches 1.3 past the far edge at 2; its top is level with
                // Road at y 0.
                var deck = Solid(bridge, "Deck", new Vector3(0f, -0.25f, 2.65f), new Vector3(W, 0.5f, 5.3f), Assets.TreeMat, floorLayer, "Floor");
                Wiring.Set(floor, "bridge", bridge.AddComponent<MapObject>());
                Wiring.Set(floor, "bridgePartsList", new List<Renderer> { deck.GetComponent<Renderer>() });
            }));

            Put(SpawnerType.Cliff, Simulation.Prefab("Cliff", root =>
            {
                root.AddComponent<Cliff>();
                // Cliff is built outside Floor<T>, so its road and wiring are done by hand here.
                Wiring.Set(root.GetComponent<Cliff>(), "centerFloor", Road(root).GetComponent<Renderer>());
                // The deepTerrian box, L wide and 10 tall around y -5, spans y -10 to 0 as a thin
                // wall at the floor's back edge, z -2.
                Wiring.Set(root.GetComponent<Cliff>(), "deepTerrian", Assets.Visual(root, "DeepTerrain", new Vector3(0f, -5f, -W * 0.5f), new Vector3(L, 10f, 0.5f), Assets.DeepGroundMat).GetComponent<Renderer>());
            }));

            Put(SpawnerType.Goal, Simulation.Prefab("Goal", root =>
            {
                root.AddComponent<Goal>();
                // Goal.Place lifts the piece by 0.03, which brings this road level with the others.
                Solid(root, "Road", new Vector3(0f, -0.28f, 0f), new Vector3(W, 0.5f, W), Assets.PlayerRoadMat, floorLayer, "Floor");
                // The model sits 0.01 up, so after the same lift it stays just above the road top.
                var model = Assets.Visual(root, "GoalModel", new Vector3(0f, 0.01f, 0f), Vector3.one, Assets.Mat("GoalLine", Color.white));
                var trigger = model.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                // A gate as high as a jump goes, so a car flying in still passes it.
                trigger.center = new Vector3(0f, 20f, 0f);
                // Centre 20 and height 40 span y 0 to 40 over a 10-by-10 base, which is wider than
                // the 4-wide road.
                trigger.size = new Vector3(10f, 40f, 10f);
                model.AddComponent<GoalModel>();
                // Confetti is a separate one-shot particle prefab held by the Spawner at the
                // goal's centre.
                var confetti = Simulation.Prefab("Confetti", go => EffectOn<BaseEffect>(go, false));
                Wiring.Add<Spawner>(Node(root, "PaperSpawner", Vector3.zero), ("spawnPrefab", confetti));
            }));

            Put(SpawnerType.BilliardsRoad, LaneFloor<BilliardsCarRoad>("BilliardsRoad"));
            Put(SpawnerType.Bridge, LaneFloor<BaseBridge>("Bridge"));
            Put(SpawnerType.HorizontalRoad, LaneFloor<HorizontalRoad>("HorizontalRoad"));
            Put(SpawnerType.BilliardsTrainRoad, LaneFloor<BilliardsTrainRoad>("BilliardsTrainRoad", (root, floor) =>
            {
                // Only a visual strip with no collider: 2 wide, Lane * 6 = 120 long and 0.01 above
                // the road top.
                Assets.Visual(root, "Rail", new Vector3(0f, 0.01f, 0f), new Vector3(2f, 0.02f, Lane * 6f), Assets.SideRoadMat);
                CrossingAlarm(root);
            }));
            Put(SpawnerType.ThreeLineRoad, LaneFloor<ThreeLineRoad>("ThreeLineRoad", (root, floor) =>
            {
                // The centre road covers x -2 to 2, so the left lane spans -6 to -2 and the right
                // 2 to 6, edge to edge.
                Wiring.Set(floor, "leftRoad", SingleRoad(root, "LeftRoad", new Vector3(-W, 0f, 0f), Quaternion.identity));
                Wiring.Set(floor, "rightRoad", SingleRoad(root, "RightRoad", new Vector3(W, 0f, 0f), Quaternion.identity));
            }));
            Put(SpawnerType.Roundabout, BuildRoundabout());
        }

        /// <summary>
        /// Adds T with its side type, then the optional road, then the caller's extras; because
        /// extras run last, they see centerFloor already set and can replace it.
        /// </summary>
        private static GameObject Floor<T>(string name, SideType side, bool road = true, Action<GameObject, T> more = null) where T : AirSpace
        {
            return Simulation.Prefab(name, root =>
            {
                var floor = Wiring.Add<T>(root, ("sideType", side));
                if (road) Wiring.Set(floor, "centerFloor", Road(root).GetComponent<Renderer>());
                more?.Invoke(root, floor);
            });
        }

        // The player's piece of road: a direct child of the floor on the Floor layer, its top at the floor's height.
        private static GameObject Road(GameObject root)
        {
            // Centre -0.25 and height 0.5 put the top at y 0 and the underside at -0.5; the square
            // spans x and z -2 to 2.
            return Solid(root, "Road", new Vector3(0f, -0.25f, 0f), new Vector3(W, 0.5f, W), Assets.PlayerRoadMat, floorLayer, "Floor");
        }

        private static void TutorialParts(GameObject root, TutorialStop floor)
        {
            // Before the crossing, from the back: a cover where releasing already skips the lesson, the
            // line where time stops while the finger is held (far enough back to brake short of the first
            // lane), and the spot that flashes where the car comes to rest.
            var spot = Trigger(root, "TutorialSpot", new Vector3(0f, 1f, -W), new Vector3(W, 2f, W));
            // Relative to this floor, the cover spans z -15 to -9, the time-stop line -7.5 to -6.5
            // and the spot -6 to -2, ending at the back edge; each trigger stands 2 tall from y 0.
            var images = new List<SpriteRenderer>();
            for (int i = 0; i < 4; i++)
            {
                // The four marks sit at x -1.2, -0.4, 0.4 and 1.2, and at -0.95 under the spot's
                // centre at 1, which is 0.05 above the road.
                var image = Node(spot, "Mark" + i, new Vector3(i * 0.8f - 1.2f, -0.95f, 0f)).AddComponent<SpriteRenderer>();
                image.sprite = Assets.Sprite("TutorialMark" + i);
                images.Add(image);
            }
            // Spot, time stop and cover are built in that order because each later part is given
            // the one before it.
            var spotPart = Wiring.Add<TutorialSpot>(spot, ("imageList", images));
            var stop = Trigger(root, "TutorialTimeStop", new Vector3(0f, 1f, -W * 1.75f), new Vector3(W, 2f, 1f));
            var timeStop = Wiring.Add<TutorialTimeStop>(stop, ("myRoad", floor), ("spot", spotPart));
            Wiring.Add<PrevCover>(Trigger(root, "PrevCover", new Vector3(0f, 1f, -W * 3f), new Vector3(W, 2f, W * 1.5f)), ("timerStop", timeStop));
        }

        private static GameObject LaneFloor<T>(string name, Action<GameObject, T> more = null) where T : BilliardsRoad
        {
            // Passing road false skips the square Road in favour of the lane's own longer one.
            return Floor<T>(name, SideType.Ground, false, (root, floor) =>
            {
                // The lane's own road: MakeRoad lifts the floor by 0.02, so it sits 0.02 lower here.
                var road = Solid(root, "Road", new Vector3(0f, -0.27f, 0f), new Vector3(W, 0.5f, Lane), Assets.PlayerRoadMat, floorLayer, "Floor");
                // With depth Lane the road spans z -10 to 10, and its top sits at -0.02 before
                // MakeRoad's lift.
                Wiring.Set(floor, "centerFloor", road.GetComponent<Renderer>());
                // Both turnaround points start at the floor's origin; nothing here moves them
                // apart.
                Wiring.Set(floor, "startTurnaroundPoint", TurnPoint(root, "StartPoint"));
                Wiring.Set(floor, "endTurnaroundPoint", TurnPoint(root, "EndPoint"));
                more?.Invoke(root, floor);
            });
        }

        private static TurnaroundPoint TurnPoint(GameObject root, string name)
        {
            // The x scale is the distance at which the player is taken in and let out.
            var go = Node(root, name, Vector3.zero);
            // With no mesh the BoxCollider keeps its unit size, so the scale alone makes the
            // trigger 4 by 3 by 4, from y -1.5 to 1.5 around the node.
            go.transform.localScale = new Vector3(W, 3f, W);
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go.AddComponent<TurnaroundPoint>();
        }

        private static GameObject BuildRoundabout()
        {
            return Simulation.Prefab("Roundabout", root =>
            {
                // The centre box is 56 across, 6 more than the 50 diameter from radius 25, and
                // each spoke's collider starts at z 25.
                var floor = Wiring.Add<Roundabout>(root, ("sideType", SideType.Ground), ("radius", 25f));
                var entry = Solid(root, "StartPlayerRoad", new Vector3(0f, -0.25f, -3.5f), new Vector3(W, 0.5f, 8f), Assets.PlayerRoadMat, floorLayer, "Floor");
                // Entry spans z -7.5 to 0.5 and exit 49.5 to 58, both 4 wide with the top at y 0;
                // the 49 between them is just under twice the radius.
                var exit = Solid(root, "EndPlayerRoad", new Vector3(0f, -0.25f, 53.75f), new Vector3(W, 0.5f, 8.5f), Assets.PlayerRoadMat, floorLayer, "Floor");
                // Placed on the circle's centre by Place, with its top at the road's height.
                var center = Assets.Visual(root, "RoundRoad", Vector3.zero, Vector3.one, Assets.PlayerRoadMat);
                center.layer = floorLayer;
                center.tag = "Floor";
                // The drawn RoundRoad is a unit box, so the collider is sized on its own: 56
                // square with its top at y 0.
                var centerBox = center.AddComponent<BoxCollider>();
                centerBox.center = new Vector3(0f, -0.25f, 0f);
                centerBox.size = new Vector3(56f, 0.5f, 56f);
                var round = Node(root, "RoundPart", Vector3.zero);
                var startRoad = SpokeRoad(round, "StartObstacleRoad");
                var endRoad = SpokeRoad(round, "EndObstacleRoad");
                // ObstaclePos stands 55 out on the start spoke, within its 25-to-60 collider, and
                // is turned 180 degrees so that its forward points back toward the centre.
                var spawnAt = Node(startRoad, "ObstaclePos", new Vector3(0f, 0.05f, 55f));
                spawnAt.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                Wiring.Set(floor, "centerFloor", center.GetComponent<Renderer>());
                Wiring.Set(floor, "startPlayerRoad", entry.GetComponent<Renderer>());
                Wiring.Set(floor, "endPlayerRoad", exit.GetComponent<Renderer>());
                Wiring.Set(floor, "startObstacleRoad", startRoad.GetComponent<Renderer>());
                Wiring.Set(floor, "endObstacleRoad", endRoad.GetComponent<Renderer>());
                Wiring.Set(floor, "roundPart", round.transform);
                Wiring.Set(floor, "obstaclePosTrans", spawnAt.transform);
                Wiring.Set(floor, "startTurnaroundPoint", TurnPoint(root, "StartPoint"));
                Wiring.Set(floor, "endTurnaroundPoint", TurnPoint(root, "EndPoint"));
                // Both obstacle points sit at RoundPart's origin, unlike SideRoundabout's;
                // ObstaclePoint still lifts each by 1.
                Wiring.Set(floor, "startObstacleTurnaroundPoint", ObstaclePoint(round, "StartObstaclePoint", true, Vector3.zero));
                Wiring.Set(floor, "endObstacleTurnaroundPoint", ObstaclePoint(round, "EndObstaclePoint", false, Vector3.zero));
            });
        }

        // A road from the circle outwards along its own z, turned about the circle's centre.
        private static GameObject SpokeRoad(GameObject parent, string name)
        {
            // The collider, not the drawn unit box, gives the spoke its extent: centre 42.5 and
            // depth 35 span z 25 to 60, starting at the radius.
            var go = Assets.Visual(parent, name, Vector3.zero, Vector3.one, Assets.PlayerRoadMat);
            go.tag = "Floor";
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, -0.25f, 42.5f);
            box.size = new Vector3(W, 0.5f, 35f);
            return go;
        }

        private static ObstacleTurnaroundPoint ObstaclePoint(GameObject parent, string name, bool isStart, Vector3 pos)
        {
            // The 3-wide cube is lifted 1 above pos, so it spans y -0.5 to 2.5 there.
            var go = Trigger(parent, name, pos + Vector3.up, new Vector3(3f, 3f, 3f));
            return Wiring.Add<ObstacleTurnaroundPoint>(go, ("isStart", isStart));
        }

        // ---- sides (put by GroundManager)

        private static void BuildSides()
        {
            Put(SpawnerType.Ground, Simulation.Prefab("Ground", root =>
            {
                root.AddComponent<Ground>();
                // From the roads' underside down past the water, so only a car that leaves the road touches
                // it: one that falls short of a river's far bank. The collider is on the Ground's own object,
                // which alone hears its collisions (it has no body).
                Assets.Visual(root, "Ground", new Vector3(0f, -1.5f, 0f), new Vector3(L, 2f, W), Assets.GrassMat);
                // The collider matches the drawn box: y -2.5 to -0.5, L long and W deep, with its
                // top at the roads' underside.
                var box = root.AddComponent<BoxCollider>();
                box.center = new Vector3(0f, -1.5f, 0f);
                box.size = new Vector3(L, 2f, W);
            }));
            // SideRoad, Highway and SideDashRoad all get the same long road through SideRoadParts,
            // which requires each to derive from SideRoad.
            Put(SpawnerType.SideRoad, Simulation.Prefab("SideRoad", root => SideRoadParts(Wiring.Add<SideRoad>(root))));
            Put(SpawnerType.HighwayRoad, Simulation.Prefab("HighwayRoad", root =>
            {
                SideRoadParts(root.AddComponent<Highway>());
                var pillars = Node(root, "Pillars", Vector3.zero);
                // i takes only -1 and 1, giving pillars at x -20 and 20; centre -3 and height 5
                // span y -5.5 to -0.5, up to the road's underside.
                for (int i = -1; i <= 1; i += 2) Assets.Visual(pillars, "Pillar", new Vector3(i * 20f, -3f, 0f), new Vector3(1f, 5f, 1f), Assets.TreeMat);
                Wiring.Set(root.GetComponent<Highway>(), "pillerParent", pillars.transform);
            }));
            Put(SpawnerType.SideDashCarRoad, Simulation.Prefab("SideDashCarRoad", root => SideRoadParts(root.AddComponent<SideDashRoad>())));
            Put(SpawnerType.RailRoad, Simulation.Prefab("RailRoad", root =>
            {
                root.AddComponent<RailRoad>();
                // Tagged Floor but left on layer 0, Default, like the other side roads; the rail
                // spans L by W with its top at y 0.
                Solid(root, "Rail", new Vector3(0f, -0.25f, 0f), new Vector3(L, 0.5f, W), Assets.SideRoadMat, 0, "Floor");
                CrossingAlarm(root);
            }));
            Put(SpawnerType.Waterway, Simulation.Prefab("Waterway", root =>
            {
                var way = root.AddComponent<Waterway>();
                // The surface lies 1.5 under the road, below the banks' top edge.
                var water = Trigger(root, "Water", new Vector3(0f, -2f, 0f), new Vector3(L, 1f, W));
                // The water spans y -2.5 to -1.5 and the riverbed below -4 to -3, leaving a 0.5
                // gap between them.
                water.AddComponent<MeshFilter>().sharedMesh = Assets.Cube;
                water.AddComponent<MeshRenderer>().sharedMaterial = Assets.Mat("Water", Color.blue);
                Solid(root, "RiverBed", new Vector3(0f, -3.5f, 0f), new Vector3(L, 1f, W), Assets.DeepGroundMat, 0, "Untagged");
                Wiring.Set(way, "waterModel", water.AddComponent<WaterModel>());
                Wiring.Set(way, "splashEffect", Assets.Effect<BaseEffect>(root, "Splash", false));
                Wiring.Set(way, "splashSound", Assets.Clip("splash"));
            }));
            // Height 0 keeps the ring level with the roads; HighRoundabout lifts it by 4 and gets
            // pillars.
            Put(SpawnerType.SideRoundabout, SideRoundabout<SideRoundabout>("SideRoundabout", 0f));
            Put(SpawnerType.HighRoundabout, SideRoundabout<HighRoundabout>("HighRoundabout", 4f));
            Put(SpawnerType.SideAsteriskRoad, Simulation.Prefab("SideAsteriskRoad", root =>
            {
                var side = root.AddComponent<SideAsteriskRoad>();
                var roads = new List<SideSingleRoad>();
                // Yaw 90 lays a branch along x, and 45 and 135 lay the diagonals; the names come
                // from the angles, such as Branch45, and all three cross at the origin.
                foreach (var yaw in new[] { 90f, 45f, 135f }) roads.Add(SingleRoad(root, "Branch" + yaw, Vector3.zero, Quaternion.Euler(0f, yaw, 0f)));
                Wiring.Set(side, "roadList", roads);
                // An 8-by-8 patch 0.01 above the crossing, drawn over where the branches overlap.
                Wiring.Set(side, "cover", Assets.Visual(root, "Cover", new Vector3(0f, 0.01f, 0f), new Vector3(W * 2f, 0.01f, W * 2f), Assets.PlayerRoadMat).GetComponent<Renderer>());
            }));
        }

        private static void SideRoadParts(SideRoad side)
        {
            // The road runs L along x and W along z with its top at y 0, on layer 0 with the Floor
            // tag.
            var road = Solid(side.gameObject, "Road", new Vector3(0f, -0.25f, 0f), new Vector3(L, 0.5f, W), Assets.SideRoadMat, 0, "Floor");
            Wiring.Set(side, "sideFloor", road.GetComponent<Renderer>());
        }

        // A one-way lane along its own z; its cars start 1.5 lane lengths out and run 3.5 of them.
        private static SideSingleRoad SingleRoad(GameObject parent, string name, Vector3 pos, Quaternion rot)
        {
            // The node takes the position and turn, so the road inside stays along the node's own
            // z.
            var go = Node(parent, name, pos);
            go.transform.localRotation = rot;
            // Lane * 4.5 = 90 long, reaching 45 either way from the node.
            var road = Solid(go, "Road", new Vector3(0f, -0.25f, 0f), new Vector3(W, 0.5f, Lane * 4.5f), Assets.PlayerRoadMat, 0, "Floor");
            return Wiring.Add<SideSingleRoad>(go, ("sideFloor", road.GetComponent<Renderer>()));
        }

        private static void CrossingAlarm(GameObject parent)
        {
            // At x 3 and z -2.8, the alarm stands 1 beyond the road's right edge and 0.8 behind
            // the floor's back edge.
            var go = Node(parent, "CrossingAlarm", new Vector3(W * 0.75f, 0f, -W * 0.7f));
            for (int i = 0; i < 2; i++) Node(go, "Lamp" + i, new Vector3(i * 0.4f - 0.2f, 2f, 0f)).AddComponent<SpriteRenderer>().sprite = Assets.Sprite("AlarmLamp");
            Wiring.Add<CrossingAlarm>(go, ("maxDuration", 7f), ("alartSound", Assets.Clip("crossing_alarm")), ("trainSound", Assets.Clip("train")));
        }

        /// <summary>
        /// T must derive from SideRoundabout; the ring, both spokes, their obstacle points and
        /// ObstaclePos all hang under RoundPart, lifted by height.
        /// </summary>
        private static GameObject SideRoundabout<T>(string name, float height) where T : SideRoundabout
        {
            return Simulation.Prefab(name, root =>
            {
                var side = Wiring.Add<T>(root, ("radius", 25f));
                var ring = Node(root, "RoundPart", new Vector3(0f, height, 0f));
                Solid(ring, "Ring", new Vector3(0f, -0.25f, 0f), new Vector3(56f, 0.5f, 56f), Assets.SideRoadMat, 0, "Floor");
                var start = Node(ring, "StartObstacle", Vector3.zero);
                var end = Node(ring, "EndObstacle", Vector3.zero);
                // Each spoke spans z 25 to 60 like the Roundabout's, but here the collider comes
                // from Solid.
                foreach (var spoke in new[] { start, end }) Solid(spoke, "Road", new Vector3(0f, -0.25f, 42.5f), new Vector3(W, 0.5f, 35f), Assets.SideRoadMat, 0, "Floor");
                var spawnAt = Node(start, "ObstaclePos", new Vector3(0f, 0.05f, 55f));
                spawnAt.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                Wiring.Set(side, "roundPart", ring);
                Wiring.Set(side, "startObstacleTrans", start.transform);
                Wiring.Set(side, "endObstacleTrans", end.transform);
                Wiring.Set(side, "obstaclePosTrans", spawnAt.transform);
                Wiring.Set(side, "startObstacleTurnaroundPoint", ObstaclePoint(start, "StartObstaclePoint", true, new Vector3(0f, 0f, 27f)));
                // The points sit 27 and 32 out on their spokes, 2 and 7 past where each spoke
                // begins, and 1 up.
                Wiring.Set(side, "endObstacleTurnaroundPoint", ObstaclePoint(end, "EndObstaclePoint", false, new Vector3(0f, 0f, 32f)));
                // The choice is made by runtime type, so pillars come with HighRoundabout whatever
                // height is passed.
                if (side is HighRoundabout high)
                {
                    var pillars = Node(root, "Pillars", Vector3.zero);
                    // Four pillars at 45, 135, 225 and 315 degrees, 20 from the centre; for height
                    // 4 each is 3.5 tall around y 1.5, spanning -0.25 to 3.25.
                    for (int i = 0; i < 4; i++) Assets.Visual(pillars, "Pillar", Quaternion.Euler(0f, 45f + i * 90f, 0f) * new Vector3(0f, height * 0.5f - 0.5f, 20f), new Vector3(1f, height - 0.5f, 1f), Assets.TreeMat);
                    Wiring.Set(high, "pillerParent", pillars.transform);
                }
            });
        }

        // ---- obstacles, map objects, coins and effects

        private static void BuildObjects()
        {
            // Car and Taxi share the Car component and size and differ only in speed, 8 against 9.
            Put(SpawnerType.Car, Vehicle<Car>("Car", new Vector3(1f, 0.8f, 2f), 8));
            Put(SpawnerType.Taxi, Vehicle<Car>("Taxi", new Vector3(1f, 0.8f, 2f), 9));
            Put(SpawnerType.Bus, Vehicle<Bus>("Bus", new Vector3(1.3f, 1.5f, 3.6f), 6));
            Put(SpawnerType.DashCar, Vehicle<DashCar>("DashCar", new Vector3(1f, 0.8f, 2f), 8, (root, car) =>
            {
                // The roof ramp reaches past the body, so a car driving into it is met by the ramp first.
                var ramp = Trigger(root, "DashBoard", new Vector3(0f, 0.5f, 0f), new Vector3(4f, 1.2f, 2.4f));
                // The ramp lies 0.8 to 0.9 up, on the body's top; the 4-by-2.4 trigger reaches 1.5
                // past each side of the 1-wide body and 0.2 past each end.
                var rampView = Assets.Visual(root, "Ramp", new Vector3(0f, 0.85f, 0f), new Vector3(0.9f, 0.1f, 1.8f), Assets.TreeMat).GetComponent<Renderer>();
                rampView.sharedMaterials = new[] { Assets.TreeMat, Assets.PlayerRoadMat };
                Wiring.Add<DashBoard>(ramp, ("myObstacle", car), ("dashBoradList", new List<Renderer> { rampView }));
            }));
            Put(SpawnerType.Train, Vehicle<Train>("Train", new Vector3(1.8f, 2.2f, 20f), 30, (root, train) =>
            {
                // Vehicle gave the body Unity's default mass of 1; the train's is raised to 50.
                root.GetComponent<Rigidbody>().mass = 50f;
                Wiring.Set(train, "trainSound", Assets.Clip("train"));
                Wiring.Set(train, "hornSound", Assets.Clip("train_horn"));
            }));

            Put(SpawnerType.TrafficSignal, Simulation.Prefab("TrafficSignal", root => Wiring.Add<TrafficSignal>(root, ("initScale", Vector3.one))));
            // HouseModel is built as a second prefab for House's prefab field and is not
            // registered with Put.
            Put(SpawnerType.House, Simulation.Prefab("House", root =>
                Wiring.Add<House>(root, ("initScale", new Vector3(3f, 3f, 3f)), ("prefab", Simulation.Prefab("HouseModel", model =>
                {
                    model.AddComponent<MeshFilter>().sharedMesh = Assets.Cube;
                    model.AddComponent<MeshRenderer>().sharedMaterial = Assets.Mat("House", Color.white);
                })))));
            Put(SpawnerType.Tree, Simulation.Prefab("Tree", root =>
            {
                // A trigger with a kinematic body, so a tree put on a road hears of it and goes.
                root.AddComponent<Rigidbody>().isKinematic = true;
                // The trigger spans y -0.1 to 1.9 on a 1-by-1 base.
                var box = root.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = new Vector3(0f, 0.9f, 0f);
                box.size = new Vector3(1f, 2f, 1f);
                var models = new List<MapModel>();
                for (int i = 0; i < 3; i++)
                {
                    // Each model's base is at y 0: i = 0 is centred at 1 and 2 tall, i = 1 at 1.3
                    // and 2.6, and i = 2 at 1.6 and 3.2.
                    var model = Assets.Visual(root, "Tree" + i, new Vector3(0f, 1f + i * 0.3f, 0f), new Vector3(1f, 2f + i * 0.6f, 1f), Assets.TreeMat);
                    model.GetComponent<Renderer>().sharedMaterials = new[] { Assets.Mat("Trunk", Color.gray), Assets.TreeMat, Assets.GrassMat };
                    models.Add(model.AddComponent<TreeModel>());
                }
                Wiring.Add<Tree>(root, ("initScale", Vector3.one), ("treeList", models));
            }));

            Put(SpawnerType.Coin, Simulation.Prefab("Coin", root =>
            {
                Assets.Visual(root, "Model", Vector3.zero, new Vector3(1f, 1f, 0.2f), Assets.Mat("Coin", Color.yellow));
                // The pickup sphere, radius 1, is on the root and reaches past the 1-wide model.
                var sphere = root.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 1f;
                Wiring.Add<Coin>(root, ("getSE", Assets.Clip("coin")), ("getBigSE", Assets.Clip("big_coin")));
            }));
            // The coin and big-coin effects are built alike and differ only in type and name.
            Put(SpawnerType.CoinEffect, Simulation.Prefab("CoinEffect", root => TrackedEffect<CoinEffect>(root)));
            Put(SpawnerType.BigCoinEffect, Simulation.Prefab("BigCoinEffect", root => TrackedEffect<CoinEffect>(root)));
            Put(SpawnerType.PraiseEffect, Simulation.Prefab("PraiseEffect", root =>
            {
                var praise = TrackedEffect<PraiseEffect>(root);
                // The RectTransform child, 2 above the root, gives the Text and TextParts a UI
                // transform.
                var phrase = new GameObject("Phrase", typeof(RectTransform));
                phrase.transform.SetParent(root.transform, false);
                phrase.transform.localPosition = Vector3.up * 2f;
                phrase.AddComponent<UnityEngine.UI.Text>().text = "GREAT!";
                // The colour curve runs straight from 0 at time 0 to 1 at time 1.
                var text = Wiring.Add<TextParts>(phrase, ("textColorCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
                Wiring.Set(praise, "phraseText", text);
                Wiring.Set(praise, "billboard", phrase.AddComponent<Billboard>());
                Wiring.Set(praise, "praiseSE", Assets.Clip("praise"));
            }));
            Put(SpawnerType.MeshMaker, Simulation.Prefab("MeshMaker", root => root.AddComponent<MeshMaker>()));
            Put(SpawnerType.FanMaker, Simulation.Prefab("FanMaker", root => root.AddComponent<FanMaker>()));
            Put(SpawnerType.ObstacleSpawner, Simulation.Prefab("ObstacleSpawner", root => root.AddComponent<ObstacleSpawner>()));
        }

        // The root holds the body and the Obstacle and is tagged Obstacle; the model child holds the collider.
        private static GameObject Vehicle<T>(string name, Vector3 size, int speed, Action<GameObject, T> more = null) where T : Obstacle
        {
            return Simulation.Prefab(name, root =>
            {
                root.tag = "Obstacle";
                root.layer = obstacleLayer;
                root.AddComponent<Rigidbody>();
                // speed goes in as the int given; the horn is wired only when the added component
                // is a BaseCar, which is checked at runtime.
                var car = Wiring.Add<T>(root, ("speed", speed));
                if (car is BaseCar) Wiring.Set(car, "hornSound", Assets.Clip("horn"));
                var model = Node(root, "Model", Vector3.zero);
                model.tag = "Obstacle";
                model.layer = obstacleLayer;
                var box = model.AddComponent<BoxCollider>();
                // Centring the box at half its height puts its bottom at y 0; a 0.8-tall car spans
                // 0 to 0.8 on the road top.
                box.center = new Vector3(0f, size.y * 0.5f, 0f);
                box.size = size;
                model.AddComponent<ObstacleModel>();
                Assets.Visual(model, "Body", box.center, size, Assets.Mat(name, Color.white));
                // The lights sit at the front face and half height, for example z 1 for a 2-long
                // car, at x -0.3 and 0.3.
                var lights = Node(root, "Lights", new Vector3(0f, size.y * 0.5f, size.z * 0.5f));
                foreach (var x in new[] { -0.3f, 0.3f }) Node(lights, "Light", new Vector3(x, 0f, 0f)).AddComponent<SpriteRenderer>().sprite = Assets.Sprite("HeadLight");
                lights.AddComponent<ObstacleLight>();
                // The explosion child is created here, but its return value is not kept.
                Assets.Effect<BaseEffect>(root, "Explosion", false);
                more?.Invoke(root, car);
            });
        }

        // A pooled effect whose child follows the player while it plays.
        private static T TrackedEffect<T>(GameObject root) where T : BaseEffect
        {
            var effect = EffectOn<T>(root, false);
            // The tracker goes on a child with playTracking false and the same DiffSync mode as
            // the camera.
            Wiring.Add<TargetTracker>(Node(root, "Tracker", Vector3.zero), ("playTracking", false), ("trackType", TargetTracker.TrackType.DiffSync));
            return effect;
        }

        private static T EffectOn<T>(GameObject go, bool loop) where T : BaseEffect
        {
            // main is a struct, but its setters write through to the particle system, so changing
            // this local copy is enough; on a one-shot run, particles emitted over 0.5 and living
            // 0.6 are gone by 1.1.
            var main = go.AddComponent<ParticleSystem>().main;
            main.loop = loop;
            main.duration = 0.5f;
            main.startLifetime = 0.6f;
            return go.AddComponent<T>();
        }

        // ---- helpers

        private static void Put(SpawnerType type, GameObject prefab)
        {
            // Entries keep call order, and a repeated type is added again, not replaced.
            prefabs.Add(new ObjectPutter.PutInfo { type = type, prefab = prefab });
        }

        private static GameObject Node(GameObject parent, string name, Vector3 pos)
        {
            var go = new GameObject(name);
            // With worldPositionStays false, the child takes no compensating rotation or scale
            // from the parent, and pos is then set in the parent's space.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = pos;
            return go;
        }

        // A drawn box with a collider of its own size.
        private static GameObject Solid(GameObject parent, string name, Vector3 pos, Vector3 size, Material mat, int layer, string tag)
        {
            // Layer and tag go on the box itself, and layer 0 means Default; the collider is added
            // after Visual so that it takes the box's size.
            var go = Assets.Visual(parent, name, pos, size, mat);
            go.layer = layer;
            go.tag = tag;
            go.AddComponent<BoxCollider>();
            return go;
        }

        private static GameObject Trigger(GameObject parent, string name, Vector3 pos, Vector3 size)
        {
            // No mesh is added, so box.size alone sets the trigger's extent, centred on pos.
            var go = Node(parent, name, pos);
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return go;
        }

        // From 'from' to 'to' over time 0..1, leaving with the slope 'outSlope' and arriving with 'inSlope'.
        private static AnimationCurve Ease(float from, float to, float outSlope, float inSlope)
        {
            // Keyframe takes time, value, in tangent and out tangent: the start key leaves with
            // outSlope and the end key arrives with inSlope, and the outer tangents are 0.
            return new AnimationCurve(new Keyframe(0f, from, 0f, outSlope), new Keyframe(1f, to, inSlope, 0f));
        }
    }
}
