using UnityEngine;

namespace Play
{
    // The building prefabs, one per base building (GameController.BuildingPrefabs, index = PrefabPointID), and the
    // pumpkin and fox of the global events. A building's root holds its BuildingInScene, its solid BoxCollider on the
    // buildings layer and its AI helper (ConstructionHandler reads both off the root); children hold one model per
    // level, the interaction points chickens go to, and what the kind needs (coop door, incubator eggs, empty alert).
    public static class BuildingPrefabs
    {
        public static GameController.BuildingPrefab[] Build(Building[] baseBuildings)
        {
            GameController.BuildingPrefab[] prefabs = new GameController.BuildingPrefab[baseBuildings.Length];
            for (int i = 0; i < baseBuildings.Length; i++)
            {
                GameObject prefab = Building(baseBuildings[i]);
                prefabs[baseBuildings[i].PrefabPointID] = new GameController.BuildingPrefab
                {
                    DefaultPrefab = prefab,
                    DefaultBuildingInScene = prefab.GetComponent<BuildingInScene>(),
                    BuildingSprite = new Sprite()
                };
            }
            return prefabs;
        }

        // Footprint (x, z) and height of each kind, and the points around it
        static GameObject Building(Building b)
        {
            switch (Kind(b))
            {
                case "Coop": return Perch(b, new Vector3(3f, 2.5f, 3f), 2, true);
                case "Incubator": return Points<BuildingInteractionHelper>(b, new Vector3(1.5f, 1.2f, 1.5f), 1);
                case "Eat":
                case "Drink": return Points<BuildingInteractionHelper>(b, new Vector3(2f, 0.8f, 1f), 4);
                case "Perch": return Perch(b, new Vector3(1.5f, 3f, 1.5f), 3, true);
                case "Chess": return Perch(b, new Vector3(1.5f, 0.8f, 1.5f), 2, false);
                case "PlayInPond": return Points<PondInteractionHelper>(b, new Vector3(4f, 0.3f, 4f), 5, "Swim");
                case "PlayInPool": return Pool(b);
                case "PlayInPark": return Points<BuildingInteractionHelper>(b, new Vector3(6f, 0.2f, 6f), 6);
                case "TakeBath": return Points<BuildingInteractionHelper>(b, new Vector3(1.5f, 1f, 1.5f), 2);
                case "JukeBox": return Points<BuildingInteractionHelper>(b, new Vector3(1f, 2f, 1f), 4);
                default: return Points<BuildingInteractionHelper>(b, new Vector3(1f, 2f, 1f), 2);
            }
        }

        static string Kind(Building b)
        {
            if (b.DoesGive(global::Building.GiveType.Space))
                return "Coop";
            if (b.DoesGive(global::Building.GiveType.Incubation))
                return "Incubator";
            return b.aiHelperTyper.ToString();
        }

        #region kinds

        // Points around it: chickens just use the free ones (food, water, bath, jukebox, arcade, park, incubator), or
        // paddle round them in order (pond)
        static GameObject Points<T>(Building b, Vector3 size, int points, string name = "Point") where T : InteractionHelperBase
        {
            GameObject root = Root(b, size);
            T helper = root.AddComponent<T>();
            helper.points = new AIInteractionPoint[points];
            for (int i = 0; i < points; i++)
                helper.points[i] = Point(name + i, root.transform, Around(size, i, points, 0.6f));
            return Finish(root);
        }

        // Seats up on the building (perch, coop roof, chess chairs), each carried up from its "Parent" point on the ground
        static GameObject Perch(Building b, Vector3 size, int seats, bool perchable)
        {
            GameObject root = Root(b, size);
            root.GetComponent<BuildingInScene>().perchable = perchable;
            PerchInteractionHelper helper = root.AddComponent<PerchInteractionHelper>();
            helper.points = new AIInteractionPoint[seats];
            helper.parents = new AIInteractionPoint[seats];
            for (int i = 0; i < seats; i++)
            {
                Vector3 ground = Around(size, i, seats, 0.6f);
                Vector3 seat = new Vector3(ground.x * 0.25f, size.y, ground.z * 0.25f);
                helper.points[i] = Point("Perch" + i, root.transform, seat);
                helper.parents[i] = Point("Parent" + i, helper.points[i].transform, ground - seat);
            }
            return Finish(root);
        }

        // A diving board (its end a point, the board a seat carried up from the ground) and the swim points in the water
        static GameObject Pool(Building b)
        {
            Vector3 size = new Vector3(5f, 0.5f, 4f);
            GameObject root = Root(b, size);
            PoolInteractionHelper helper = root.AddComponent<PoolInteractionHelper>();
            AIInteractionPoint boardEnd = Point("BoardEnd", root.transform, new Vector3(0f, 1f, -1.5f));
            AIInteractionPoint board = Point("JumpBoard", boardEnd.transform, new Vector3(0f, -1f, -1.6f));
            helper.jumpBoard = board;
            helper.parents = new[] { board };
            helper.points = new[]
            {
                boardEnd,
                Point("Swim0", root.transform, new Vector3(-1.5f, 0f, 0.5f)),
                Point("Swim1", root.transform, new Vector3(0f, 0f, 1f)),
                Point("Swim2", root.transform, new Vector3(1.5f, 0f, 0.5f))
            };
            return Finish(root);
        }

        #endregion

        #region parts

        static GameObject Root(Building b, Vector3 size)
        {
            GameObject root = Engine.Prefab(b.Name);
            root.layer = FarmWorld.BuildingsLayer;

            // Children first, then the components
            GameObject[] levels = new GameObject[Mathf.Max(1, b.MaxLevel)];
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = Play.Build.Object("Level" + (i + 1), root.transform);
                levels[i].AddComponent<MeshRenderer>();
                levels[i].SetActive(i == 0);
            }

            BuildingInScene bis = root.AddComponent<BuildingInScene>();
            bis.thisBuilding = new Building { Name = b.Name, IncEggID = -1 };
            bis.LevelModels = levels;
            bis.currentRenderer = levels[0].GetComponent<MeshRenderer>();

            string kind = Kind(b);
            if (kind == "Coop" || kind == "Incubator")
            {
                bis.chickenSpawnPoint = Play.Build.Object(kind == "Coop" ? "Door" : "SpawnPoint", root.transform).transform;
                bis.chickenSpawnPoint.localPosition = new Vector3(0f, 0f, -(size.z / 2f + 0.8f));
            }
            else
                Play.Build.None(bis, "chickenSpawnPoint");
            if (kind == "Incubator")
            {
                bis.isIncubator = true;
                bis.EggModels = new GameObject[3];
                string[] eggs = { "NormalEgg", "RareEgg", "GoldenEgg" };
                for (int i = 0; i < 3; i++)
                {
                    bis.EggModels[i] = Play.Build.Object(eggs[i], root.transform);
                    bis.EggModels[i].transform.localPosition = new Vector3(0f, size.y, 0f);
                    bis.EggModels[i].AddComponent<MeshRenderer>();
                    bis.EggModels[i].SetActive(false);
                }
            }
            if (b.DoesDrain())
            {
                bis.ResourceAlert = Play.Build.Object("ResourceAlert", root.transform);
                bis.ResourceAlert.transform.localPosition = new Vector3(0f, size.y + 1f, 0f);
                bis.ResourceAlert.SetActive(false);
            }
            else
                Play.Build.None(bis, "ResourceAlert");

            BoxCollider box = root.AddComponent<BoxCollider>();
            box.size = size;
            box.center = new Vector3(0f, size.y / 2f, 0f);
            return root;
        }

        static GameObject Finish(GameObject root)
        {
            root.GetComponent<BuildingInScene>().myHelpers = root.GetComponentsInChildren<InteractionHelperBase>();
            Play.Build.Wire(root);
            return root;
        }

        // An interaction point: a small trigger tagged "AIInteraction", off the buildings layer (it must not block the grid)
        public static AIInteractionPoint Point(string name, Transform parent, Vector3 local)
        {
            GameObject go = Play.Build.Object(name, parent);
            go.transform.localPosition = local;
            go.tag = "AIInteraction";
            go.layer = FarmWorld.PointsLayer;
            SphereCollider trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.3f;
            AIInteractionPoint p = go.AddComponent<AIInteractionPoint>();
            p.triggerCollider = trigger;
            p.myTransform = go.transform;
            return p;
        }

        // The i-th of n spots spread round the footprint, gap outside its edge, on the ground
        static Vector3 Around(Vector3 size, int i, int n, float gap)
        {
            float angle = -Mathf.PI / 2f + i * 2f * Mathf.PI / n;
            float cos = System.MathF.Cos(angle), sin = System.MathF.Sin(angle);
            float a = size.x / 2f + gap, c = size.z / 2f + gap;
            float scale = 1f / Mathf.Max(Mathf.Abs(cos) / a, Mathf.Abs(sin) / c);
            return new Vector3(cos * scale, 0f, sin * scale);
        }

        #endregion

        #region events

        // The pumpkin of the pumpkin attack: a solid collider on layer 14 (the event's sphere cast), child 0 its explosion
        public static GameObject Pumpkin()
        {
            GameObject root = Engine.Prefab("Pumpkin");
            root.layer = 14;
            GameObject explosion = Play.Build.Object("Explosion", root.transform);
            explosion.AddComponent<ParticleSystem>();
            explosion.SetActive(false);
            root.AddComponent<MeshRenderer>();
            root.AddComponent<SphereCollider>().radius = 0.5f;
            root.AddComponent<PumpkinScript>();
            Play.Build.Wire(root);
            return root;
        }

        // The fox, waiting inactive at its den outside the gate: a trigger tagged "Fox" (chickens flee it) that taps reach
        public static GameObject Fox(Transform parent, Vector3 den)
        {
            GameObject fox = Play.Build.Object("Fox", parent);
            fox.transform.position = den;
            fox.tag = "Fox";
            fox.layer = FarmWorld.FoxLayer;
            fox.SetActive(false);
            SphereCollider trigger = fox.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;
            trigger.center = new Vector3(0f, 0.5f, 0f);
            fox.AddComponent<FoxScript>();
            return fox;
        }

        #endregion
    }
}
