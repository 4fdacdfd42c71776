// The project's assets as the Unity editor's asset files would hold them: the stage tables (A, B and the
// tutorial) with their level tables, the enemy tables, the colour themes, the environment and its shared
// materials, the floor gimmicks and the skin tables with their car skin prefabs. Art is a blank placeholder.
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using Environment = Dralavel.Environment;

namespace Play
{
    /// <summary>
    /// Holds the built assets in static members, which stay null until Build has run; every reader
    /// must call Build first.
    /// </summary>
    internal static class Assets
    {
        public static Mesh Cube { get; private set; }
        public static StageTable StageTableA { get; private set; }
        public static StageTable StageTableB { get; private set; }
        public static LevelTable TutorialTable { get; private set; }
        public static ColorSchema Colors { get; private set; }
        public static Environment Environment { get; private set; }
        public static List<SkinTable> SkinTables { get; private set; }
        /// <summary>
        /// Shared materials that Build assigns and other code reads directly as public static
        /// fields.
        /// </summary>
        public static Material PlayerRoadMat, AdditionalLineMat, SideRoadMat, TreeMat, GrassMat, DeepGroundMat, TerrainMat;

        /// <summary>
        /// Seven colours for car skins; CarSkinPrefab picks index (name.Length + colour) % 7, so
        /// "Sedan" colour 1 gives 6 (white) and "DefaultCar" colour 0 gives 10 % 7 = 3 (green).
        /// </summary>
        private static readonly Color[] Palette = { Color.red, Color.blue, Color.yellow, Color.green, Color.cyan, Color.magenta, Color.white };

        /// <summary>
        /// Gimmick components built once in Build and shared by every floor that names them in
        /// BuildStages.
        /// </summary>
        private static CoinSpawner coins, forwardCoins, rideCoins, twoCoins, bigCoins;

        public static void Build()
        {
            // Cube has to exist before Model and Visual run, because both set it as the shared
            // mesh; the truck and signal models below already need it.
            Cube = MakeCube();
            PlayerRoadMat = Mat("PlayerRoad", Color.gray);
            AdditionalLineMat = Mat("AdditionalLine", Color.white);
            SideRoadMat = Mat("SideRoad", Color.gray);
            TreeMat = Mat("Tree", Color.green);
            GrassMat = Mat("Grass", Color.green);
            DeepGroundMat = Mat("DeepGround", new Color(0.4f, 0.3f, 0.2f));
            TerrainMat = Mat("Terrain", Color.white);

            Environment = ScriptableObject.CreateInstance<Environment>();
            Environment.name = "Environment";
            // The models are prefabs from Simulation.Prefab, stored by field name through
            // Wiring.Set.
            Wiring.Set(Environment, "truckModel", Model("TruckModel", new Vector3(1.2f, 1.4f, 3f)));
            Wiring.Set(Environment, "trafficSignalModel", Model("TrafficSignalModel", new Vector3(0.3f, 3f, 0.3f)));
            // One font per language, English and Japanese, in that order.
            Wiring.Set(Environment, "fontList", new List<Environment.FontInfo>
            {
                new Environment.FontInfo { language = SystemLanguage.English, font = new Font("Rounded") },
                new Environment.FontInfo { language = SystemLanguage.Japanese, font = new Font("RoundedJP") },
            });

            Colors = ScriptableObject.CreateInstance<ColorSchema>();
            Colors.name = "ColorSchema";
            // Four themes, each made by Theme from a fog colour, a tree colour and a grass colour.
            Colors.colorList = new List<ColorInfo>
            {
                Theme("Day", new Color(0.55f, 0.8f, 0.95f), new Color(0.2f, 0.6f, 0.2f), new Color(0.45f, 0.75f, 0.3f)),
                Theme("Evening", new Color(0.95f, 0.6f, 0.4f), new Color(0.5f, 0.45f, 0.2f), new Color(0.7f, 0.55f, 0.3f)),
                Theme("Night", new Color(0.1f, 0.12f, 0.3f), new Color(0.1f, 0.3f, 0.2f), new Color(0.15f, 0.3f, 0.2f)),
                Theme("Snow", new Color(0.9f, 0.92f, 0.95f), new Color(0.6f, 0.7f, 0.65f), new Color(0.95f, 0.95f, 1f)),
            };

            // Gimmicks must be built before BuildStages, because F stores these components on
            // floors, and a floor built earlier would hold null. Each tuple sets a field by name;
            // twoCoins gets no tuples and keeps its defaults.
            coins = Gimmick<CoinSpawner>("CoinSpawner", ("maxPutCount", 5), ("hasPraise", true), ("putBigCoinOnLast", true));
            forwardCoins = Gimmick<ForwardCoinSpawner>("ForwardCoinSpawner", ("maxPutCount", 4), ("hasPraise", true));
            rideCoins = Gimmick<RideCoinSpawner>("RideCoinSpawner", ("maxPutCount", 3), ("putBigCoinOnLast", true));
            twoCoins = Gimmick<TwoCoinSpawner>("TwoCoinSpawner");
            bigCoins = Gimmick<BigCoinSpawner>("BigCoinSpawner", ("maxPutCount", 3), ("diffHeight", 1));

            BuildStages();
            BuildSkins();
        }

        // ---- stages

        private static void BuildStages()
        {
            // N is short for LineType.None and keeps the long floor lists readable.
            const LineType N = LineType.None;
            // Time stops before each tutorial crossing while the finger is held; releasing there brakes.
            TutorialTable = Level("Tutorial",
                F(N), F(N), F(LineType.Road), F(N), F(N), F(N, forwardCoins), F(LineType.Tutorial_start), F(N), F(N),
                F(N), F(LineType.Road), F(N), F(N), F(LineType.Tutorial_end), F(N), F(N));

            // Entry 0 of a stage table is the clear-reward stage, left out of the cycle above level 142.
            var reward = Level("Reward", F(N), F(N, forwardCoins), F(N, bigCoins), F(N, forwardCoins), F(N));

            // Entries are stored with the ids given, which are not list positions: the reward sits
            // at position 0 with id -1, so "A-04" is at position 4 with id 4 and "A-00" at
            // position 1. Each enemy type here gets 3 colour textures.
            StageTableA = Stage("StageTableA", StageType.A, Enemies("EnemyTableA", 3), (-1, reward),
                (0, Level("A-00 First crossings",
                    F(N), F(N), F(LineType.Road), F(N), F(N, forwardCoins), F(LineType.Road), F(LineType.Road),
                    F(N), F(N), F(LineType.Road, twoCoins), F(N), F(N))),
                (1, Level("A-01 Town",
                    F(N), F(LineType.Building), F(LineType.Signal), F(LineType.Road), F(N, bigCoins), F(LineType.Train), F(N),
                    F(N, coins), F(LineType.Building), F(LineType.Signal), F(LineType.Road), F(LineType.Road), F(N),
                    F(LineType.Train), F(N), F(N))),
                (2, Level("A-02 Water and cliff",
                    F(N), F(N), F(LineType.MovableBridge), F(LineType.River), F(LineType.MovableBridge), F(N), F(N),
                    F(N, rideCoins), F(LineType.Cliff, step: -3), F(N), F(N), F(LineType.Building), F(N), F(N))),
                (4, Level("A-04 Angled lanes",
                    F(N), F(N), F(LineType.Billiards, p1: 30, p2: 20, p3: 1f), F(N), F(N),
                    F(LineType.TrainBilliards, p1: -30, p2: 20, p3: 0f), F(N), F(N),
                    F(LineType.Bridge, p1: 0, p2: 20, p3: 1.2f), F(N), F(N))),
                (5, Level("A-05 Side lanes",
                    F(N), F(N), F(LineType.ThreeLine, p1: 60, p2: 20), F(N), F(N),
                    F(LineType.Horizontal, p1: -45, p2: 20), F(N), F(N), F(LineType.Road), F(N))),
                (6, Level("A-06 Roundabouts",
                    F(N), F(N), F(LineType.RoundAbout, p1: 0, p2: 180, p3: 1f), F(N), F(N), F(N),
                    F(LineType.ThroughRoundAbout, p1: 0, p2: 180, p3: 1f), F(N), F(N), F(N), F(N), F(N), F(N), F(N), F(N), F(N),
                    F(LineType.UpRoundAbout, p1: 90, p2: 270, p3: 1f), F(N), F(N))),
                (7, Level("A-07 Fast roads",
                    F(N), F(N), F(LineType.Highway), F(N), F(N), F(LineType.DashCarRoad, p2: 30, p3: 0.5f), F(N), F(N),
                    F(LineType.Asterisk, p2: 20), F(N), F(N))),
                (8, Level("A-08 Open river, a long run-up and three crossings",
                    F(N), F(N), F(N), F(N), F(LineType.River), F(N), F(N), F(N), F(N), F(N), F(N), F(N), F(N), F(N), F(N),
                    F(N), F(N), F(N), F(LineType.Road), F(LineType.Road), F(LineType.Road), F(N), F(N), F(N), F(N), F(N))),
                (9, Level("A-09 Mixed",
                    F(N), F(LineType.Road), F(LineType.Train), F(N), F(LineType.Building), F(LineType.Signal), F(LineType.Road),
                    F(N), F(LineType.Highway), F(N), F(LineType.Road), F(LineType.Road), F(N))));

            // Stage B has the same reward entry, three levels with ids 0 to 2, and 2 colour
            // textures per enemy type.
            StageTableB = Stage("StageTableB", StageType.B, Enemies("EnemyTableB", 2), (-1, reward),
                (0, Level("B-00 Rails first",
                    F(N), F(N), F(LineType.Train), F(N), F(N, forwardCoins), F(LineType.Road), F(N), F(N))),
                (1, Level("B-01 Busy town",
                    F(N), F(LineType.Signal), F(LineType.Road), F(LineType.Road), F(N), F(LineType.Building), F(N),
                    F(LineType.Highway), F(N), F(N))),
                (2, Level("B-02 Dash",
                    F(N), F(N), F(LineType.DashCarRoad, p2: 30, p3: 1f), F(N), F(LineType.Road), F(N), F(N))));
        }

        /// <summary>
        /// Builds a floor with the constructor's second argument fixed at 0; any optional argument
        /// left out stays null or zero.
        /// </summary>
        private static LevelTable.Floor F(LineType type, BaseGimmick gimmick = null, int step = 0, int p1 = 0, int p2 = 0, float p3 = 0f)
        {
            return new LevelTable.Floor(type, 0) { myGimmick = gimmick, step = step, freeParam1 = p1, freeParam2 = p2, freeParam3 = p3 };
        }

        private static LevelTable Level(string name, params LevelTable.Floor[] floors)
        {
            var table = ScriptableObject.CreateInstance<LevelTable>();
            table.name = name;
            // Copies the params array into a new list, so the table does not share storage with
            // the caller's array.
            table.floorList = new List<LevelTable.Floor>(floors);
            return table;
        }

        private static StageTable Stage(string name, StageType type, EnemyTable enemies, params (int id, LevelTable level)[] levels)
        {
            var table = ScriptableObject.CreateInstance<StageTable>();
            table.name = name;
            table.stageType = type;
            table.enemyTable = enemies;
            table.levelList = new List<StageTable.StageInfo>();
            // Entries go into levelList in argument order, so the first tuple becomes entry 0.
            foreach (var (id, level) in levels) table.levelList.Add(new StageTable.StageInfo { id = id, levelTable = level });
            return table;
        }

        /// <summary>
        /// Makes four entries, one each for Taxi, Car, Bus and DashCar, with colours textures
        /// apiece, named like "EnemyTableA_Taxi_0". Table A therefore has 12 textures and table B
        /// has 8.
        /// </summary>
        private static EnemyTable Enemies(string name, int colours)
        {
            var table = ScriptableObject.CreateInstance<EnemyTable>();
            table.name = name;
            var list = new List<EnemyTable.EnemyInfo>();
            foreach (var type in new[] { SpawnerType.Taxi, SpawnerType.Car, SpawnerType.Bus, SpawnerType.DashCar })
            {
                var textures = new List<Texture>();
                for (int i = 0; i < colours; i++) textures.Add(Tex($"{name}_{type}_{i}"));
                list.Add(new EnemyTable.EnemyInfo { type = type, colorVariationList = textures });
            }
            // infoList is set by name through Wiring.Set rather than by direct assignment.
            Wiring.Set(table, "infoList", list);
            return table;
        }

        private static T Gimmick<T>(string name, params (string, object)[] fields) where T : BaseGimmick
        {
            T gimmick = null;
            // The component comes from the callback's captured local, so the result is non-null
            // only if Simulation.Prefab has run the callback by the time it returns.
            Simulation.Prefab(name, go => gimmick = Wiring.Add<T>(go, fields));
            return gimmick;
        }

        private static ColorInfo Theme(string name, Color fog, Color tree, Color grass)
        {
            var info = new ColorInfo { myRoadTexture = Tex(name + "_MyRoad"), roadTexture = Tex(name + "_Road"), dotRoadTexture = Tex(name + "_DotRoad") };
            var sky = new Gradient();
            // The sky gradient runs from the fog colour at 0 to white at 1 and is fully opaque at
            // both ends.
            sky.SetKeys(new[] { new GradientColorKey(fog, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
            Wiring.Set(info, "background", sky);
            Wiring.Set(info, "fogColor", fog);
            Wiring.Set(info, "treeColor", tree);
            Wiring.Set(info, "grassColor", grass);
            return info;
        }

        // ---- skins: one table per garage page, in page order (Skin, Skin2, Skin3, Skin4, Special)

        private static void BuildSkins()
        {
            // Ids step by tens per page (0, 10, 20, 30, 40), and the colour counts add up to 19
            // car skin prefabs.
            SkinTables = new List<SkinTable>
            {
                Skins(GroupType.Skin, (0, "DefaultCar", 3), (1, "Sedan", 2), (2, "Wagon", 2)),
                Skins(GroupType.Skin2, (10, "Pickup", 2), (11, "Van", 2)),
                Skins(GroupType.Skin3, (20, "Sports", 3), (21, "Buggy", 1)),
                Skins(GroupType.Skin4, (30, "Classic", 2)),
                Skins(GroupType.Special, (40, "Police", 1), (41, "Rocket", 1)),
            };
        }

        private static SkinTable Skins(GroupType group, params (int id, string name, int colours)[] skins)
        {
            var table = ScriptableObject.CreateInstance<SkinTable>();
            table.name = "SkinTable_" + group;
            table.groupType = group;
            table.skinList = new List<SkinInfo>();
            foreach (var (id, name, colours) in skins)
            {
                var prefabs = new List<GameObject>();
                // One prefab per colour index, so a skin with 3 colours gets prefabs named like
                // "DefaultCar_0" to "DefaultCar_2" in its skins list.
                for (int c = 0; c < colours; c++) prefabs.Add(CarSkinPrefab(name, c));
                table.skinList.Add(new SkinInfo { id = id, name = name, skins = prefabs });
            }
            return table;
        }

        private static GameObject CarSkinPrefab(string name, int colour)
        {
            return Simulation.Prefab($"{name}_{colour}", root =>
            {
                var tint = Palette[(name.Length + colour) % Palette.Length];
                var thema = new Gradient();
                // The theme gradient fades from the tint to white while the alpha falls from 1 to
                // 0.
                thema.SetKeys(new[] { new GradientColorKey(tint, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
                // All three skin kinds below receive these same four field values.
                var fields = new (string, object)[] { ("themaColor", thema), ("traceTrailWidth", 0.12f), ("distanceOfTire", 0.35f), ("tailLumpPos", new Vector3(0f, 0.35f, -0.9f)) };
                Visual(root, "Body", new Vector3(0f, 0.3f, 0f), new Vector3(0.9f, 0.45f, 1.8f), Mat(name + "_Body" + colour, tint));
                Visual(root, "Cabin", new Vector3(0f, 0.65f, -0.2f), new Vector3(0.8f, 0.3f, 0.9f), Mat(name + "_Cabin" + colour, Color.white));
                // "Police" and "Rocket" get their own components, and every other name gets a
                // plain CarSkin.
                if (name == "Police")
                {
                    var lamp = new GameObject("PatLamp");
                    lamp.transform.SetParent(root.transform, false);
                    lamp.transform.localPosition = new Vector3(0f, 0.9f, -0.2f);
                    for (int i = 0; i < 2; i++)
                    {
                        var light = new GameObject("Lamp" + i);
                        light.transform.SetParent(lamp.transform, false);
                        // The two lamps sit 0.2 to either side of the lamp holder, which is 0.9
                        // above the car's origin.
                        light.transform.localPosition = new Vector3(i == 0 ? -0.2f : 0.2f, 0f, 0f);
                        light.AddComponent<SpriteMapObject>();
                        var sprite = new GameObject("Sprite");
                        sprite.transform.SetParent(light.transform, false);
                        sprite.AddComponent<SpriteRenderer>().sprite = Sprite("PatLamp" + i);
                    }
                    var patcar = Wiring.Add<Patcar>(root, fields);
                    // The PatLamp component goes on the holder object, and the Patcar on the root
                    // keeps a reference to it in patLamp.
                    Wiring.Set(patcar, "patLamp", Wiring.Add<PatLamp>(lamp, ("lampInterval", 0.25f)));
                }
                else if (name == "Rocket")
                {
                    var boostEffect = Effect<BoostEffect>(root, "Boost", true);
                    // The idle and run effects are children of the boost effect's object, and all
                    // three are built looping.
                    var idle = Effect<BaseEffect>(boostEffect.gameObject, "Idle", true);
                    var run = Effect<BaseEffect>(boostEffect.gameObject, "Run", true);
                    Wiring.Set(boostEffect, "idleEffect", idle);
                    Wiring.Set(boostEffect, "runEffect", run);
                    Wiring.Set(Wiring.Add<SpecialCarSkin>(root, fields), "boostEffect", boostEffect);
                }
                else
                {
                    Wiring.Add<CarSkin>(root, fields);
                }
            });
        }

        // ---- placeholder art

        public static Material Mat(string name, Color color)
        {
            // Every material uses the "Standard" shader looked up by name.
            return new Material(Shader.Find("Standard")) { name = name, color = color };
        }

        public static Texture2D Tex(string name)
        {
            // A blank 4 by 4 texture carrying only a name.
            return new Texture2D(4, 4) { name = name };
        }

        public static Sprite Sprite(string name)
        {
            // The rectangle covers the whole 4 by 4 texture, and the pivot sits at its centre.
            var sprite = UnityEngine.Sprite.Create(Tex(name), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static AudioClip Clip(string name)
        {
            // One second of mono audio: 44100 samples at 44100 Hz, not streamed.
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        // A child drawn with the unit cube, without a collider.
        public static GameObject Visual(GameObject parent, string name, Vector3 pos, Vector3 scale, Material mat)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = pos;
            go.transform.localScale = scale;
            // Uses the shared Cube, so Build must already have created it.
            go.AddComponent<MeshFilter>().sharedMesh = Cube;
            go.AddComponent<MeshRenderer>().sharedMaterial = mat;
            return go;
        }

        // A particle effect child; pooled or one-shot effects must not loop.
        public static T Effect<T>(GameObject parent, string name, bool loop) where T : BaseEffect
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            // main is the particle system's main module; changes made through it apply to that
            // particle system.
            var main = go.AddComponent<ParticleSystem>().main;
            main.loop = loop;
            main.duration = 0.5f;
            main.startLifetime = 0.6f;
            return go.AddComponent<T>();
        }

        private static GameObject Model(string name, Vector3 size)
        {
            return Simulation.Prefab(name, root =>
            {
                root.AddComponent<MeshFilter>().sharedMesh = Cube;
                root.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
                // The unit cube is scaled to the given size, so the truck model measures 1.2 by
                // 1.4 by 3.
                root.transform.localScale = size;
            });
        }

        private static Mesh MakeCube()
        {
            var mesh = new Mesh { name = "Cube" };
            var v = new List<Vector3>();
            // Bits 0, 1 and 2 of i choose x, y and z, and subtracting 0.5 gives the corners of a
            // unit cube around the origin; for example, i = 5 (binary 101) gives (0.5, -0.5, 0.5).
            for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            mesh.vertices = v.ToArray();
            // Thirty-six indices make two triangles per face, in the order z = -0.5, z = +0.5, y =
            // -0.5, y = +0.5, x = -0.5 and x = +0.5.
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            mesh.RecalculateBounds();
            // Each corner is shared by three faces, so the recalculated normals are averaged per
            // corner, which gives smooth shading rather than flat faces.
            mesh.RecalculateNormals();
            return mesh;
        }
    }
}
