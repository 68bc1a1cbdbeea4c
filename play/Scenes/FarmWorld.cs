/*
 * Build makes a World object, adds GameController and the managers beneath it, then fills them.
 * Cameras runs first because Construction copies gc.MainCamera and Audio reads gc.CameraHolder and
 * gc.MainVirtualCamera, and Game runs before Construction, which copies the masks Game makes. The
 * layer constants feed both the ground's layer and those masks, and BuildingSlots sizes both the
 * building slots and the incubating eggs so that an egg's index can be its building's ID. Named
 * data sets supply buildings, eggs, names, farm levels and weather; the audio clips and materials
 * are blank ones made in code.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace Play
{
    // The farm's world: GameController and the managers, cameras, ground, gate, fox, audio, building prefabs and data.
    // Components are added in the order their Start needs (GameController and AudioManager set the instances others read).
    // The canvas (FarmUI) comes next; Wire then fills what is left, as the scene file would hold it.
    public static class FarmWorld
    {
        /// <summary>
        /// Layer numbers shared by objects and masks: a mask is 1 shifted left by the layer, so
        /// ground on layer 8 gives GroundMask 256.
        /// </summary>
        public const int GroundLayer = 8;
        public const int BuildingsLayer = 9;
        public const int ChickensLayer = 10;
        public const int PointsLayer = 11;
        public const int FlyingChickensLayer = 15;
        public const int FoxLayer = 16;
        // The chicken's feet: found by a tap (ChickensMask), meet nothing else
        public const int ChickenFeetLayer = 17;

        // Pool of building slots
        public const int BuildingSlots = 100;

        public static GameObject Build()
        {
            GameObject world = Play.Build.Object("World");
            Transform w = world.transform;

            GameController gc = Play.Build.Add<GameController>("GameController", w);
            AudioManager audio = Play.Build.Add<AudioManager>("AudioManager", w);
            ConstructionHandler construction = Play.Build.Add<ConstructionHandler>("ConstructionHandler", w);
            ChickenHandler chickens = Play.Build.Add<ChickenHandler>("ChickenHandler", w);
            FarmBoundsHandler bounds = Play.Build.Add<FarmBoundsHandler>("FarmBoundsHandler", w);
            WeatherHandler weather = Play.Build.Add<WeatherHandler>("WeatherHandler", w);
            GlobalEventManager events = Play.Build.Add<GlobalEventManager>("GlobalEventManager", w);
            SaveLoadHandler save = Play.Build.Add<SaveLoadHandler>("SaveLoadHandler", w);
            // The SceneLoader is given only the name of the AI scene here.
            Play.Build.Add<SceneLoader>("SceneLoader", w).AISceneName = "AI";

            Cameras(gc, w);
            Ground(w);
            Game(gc);
            Gate(gc, w);
            Construction(construction, gc);
            Chickens(chickens, gc);
            Audio(audio, gc);

            // Farm levels and weather come straight from named data sets.
            bounds.FarmLevels = Play.Build.Data<FarmBoundsHandler.FarmLevel[]>("FarmLevels");
            weather.AllWeather = Play.Build.Data<WeatherProperties[]>("Weather");

            events.PumpkinPrefab = BuildingPrefabs.Pumpkin();
            // The fox starts at z = -16, six and a half units south of the gate at z = -9.5.
            events.foxInScene = BuildingPrefabs.Fox(w, new Vector3(0f, 0f, -16f));
            events.EventInfos = new[]
            {
                Info("PumpkinSmash", "Pumpkin Attack!", "Pumpkins are popping up all over the farm! Tap them to smash them before your chickens get scared.", 60),
                Info("Fox Attack", "A Fox!", "A fox is prowling the farm tonight. Tap it to chase it away, tap your chickens to send them to their coop.", 0),
                Info("Conga", "Conga Line!", "Your chickens are doing the conga.", 30),
                Info("ChickenDance", "Chicken Dance!", "Your chickens are dancing.", 30)
            };

            // The save is loaded at start and written on exit, on pause, and every AutoSaveTime
            // interval of 60.
            save.LoadAtStart = true;
            save.SaveOnExit = true;
            save.SaveOnPause = true;
            save.AutoSave = true;
            save.AutoSaveTime = 60f;

            return world;
        }

        /// <summary>
        /// Only eventTime is set on each event's data.
        /// </summary>
        static GlobalEventManager.EventInfo Info(string id, string title, string description, float time) =>
            new GlobalEventManager.EventInfo { NameID = id, Title = title, Description = description, Data = new EventData { eventTime = time } };

        #region GameController

        static void Game(GameController gc)
        {
            gc.BaseBuildings = Play.Build.Data<Building[]>("Buildings");
            // The prefabs are built from the building array just loaded, so the data must be in
            // place first.
            gc.BuildingPrefabs = BuildingPrefabs.Build(gc.BaseBuildings);

            // Empty building slots: a freed slot looks like this too (Building.ResetEverything)
            gc.Buildings = new Building[BuildingSlots];
            // Every slot starts empty, with all four IDs at -1, which is never a valid index.
            for (int i = 0; i < gc.Buildings.Length; i++)
                gc.Buildings[i] = new Building { ID = -1, BaseBuildingID = -1, PrefabPointID = -1, IncEggID = -1 };

            gc.GroundMask = 1 << GroundLayer;
            gc.BuildingsMask = 1 << BuildingsLayer;
            // Taps on chickens also reach flying chickens, the fox and chicken feet: 1024 | 32768
            // | 65536 | 131072 = 230400; AnyMask adds ground 256 and buildings 512 for 231168.
            gc.ChickensMask = (1 << ChickensLayer) | (1 << FlyingChickensLayer) | (1 << FoxLayer) | (1 << ChickenFeetLayer);
            gc.AnyMask = gc.GroundMask | gc.BuildingsMask | gc.ChickensMask;
            gc.DefaultMaterial = new Material();
            gc.OutlineMaterial = new Material();

            gc.CurrentCash = 300;
            gc.TickRate = 0.25f;

            gc.panSpeed = 6f;
            gc.mouseZoomSpeed = 10f;
            gc.mouseRotateSpeed = 3f;
            gc.touchZoomSpeed = 0.5f;
            gc.touchRotateSpeed = 0.3f;
            gc.zoomLerpSpeed = 5f;
            gc.mouseZoomLerpSpeed = 10f;
            // Zoom stays between 5 and 20 around the lens size of 10; panning stays within ±22 on
            // x and z, the half-width of the largest farm level (44 x 44).
            gc.ZoomBounds = new Vector2(5f, 20f);
            gc.PanBoundsX = new Vector2(-22f, 22f);
            gc.PanBoundsZ = new Vector2(-22f, 22f);
            gc.dpiScale = 1f;
        }

        // CameraHolder at the farm's centre (pans, rotates); the virtual cameras look down at it from its south-west;
        // the main camera follows the live one
        static void Cameras(GameController gc, Transform w)
        {
            GameObject main = Play.Build.Object("Main Camera", w);
            main.tag = "MainCamera";
            Camera cam = main.AddComponent<Camera>();
            // Orthographic size 10 matches the virtual cameras' lens size set below.
            cam.orthographicSize = 10f;

            gc.CameraHolder = Play.Build.Object("CameraHolder", w).transform;
            // The holder is yawed 45°, so the virtual cameras' local offset (0, 30, -30) sits at
            // about (-21.2, 30, -21.2) in the world.
            gc.CameraHolder.rotation = Quaternion.Euler(0f, 45f, 0f);
            // Pitch and offset aim at the holder: 30 up and 30 back at 45° down. The construction
            // camera's 35 up and 20 back at 60° lands near it too (tan 60° ≈ 1.73, 35/20 = 1.75).
            // Cinemachine makes the highest priority live, so the main camera at 10 wins over 9
            // and 8.
            gc.MainVirtualCamera = VirtualCamera("MainVirtualCamera", gc.CameraHolder, new Vector3(0f, 30f, -30f), 45f, 10);
            gc.ConstructionVirtualCamera = VirtualCamera("ConstructionVirtualCamera", gc.CameraHolder, new Vector3(0f, 35f, -20f), 60f, 9);
            gc.TargetCamera = VirtualCamera("TargetCamera", gc.CameraHolder, new Vector3(0f, 30f, -30f), 45f, 8);
            // The target camera shares the main camera's pose but shows half the area, with size 5
            // against 10.
            gc.TargetCamera.m_Lens.OrthographicSize = 5f;
            gc.MainCamera = cam;

            // The real camera starts at the main virtual camera's pose.
            main.transform.position = gc.MainVirtualCamera.transform.position;
            main.transform.rotation = gc.MainVirtualCamera.transform.rotation;
        }

        static CinemachineVirtualCamera VirtualCamera(string name, Transform holder, Vector3 local, float pitch, int priority)
        {
            CinemachineVirtualCamera v = Play.Build.Add<CinemachineVirtualCamera>(name, holder);
            v.transform.localPosition = local;
            v.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
            v.m_Priority = priority;
            v.m_Lens.OrthographicSize = 10f;
            // No follow target is set; the holder moves each virtual camera as its parent.
            Play.Build.None(v, "m_Follow");
            return v;
        }

        // The ground: top at y = 0, a margin round the largest farm level (44 x 44)
        static void Ground(Transform w)
        {
            GameObject ground = Play.Build.Object("Ground", w);
            ground.layer = GroundLayer;
            BoxCollider box = ground.AddComponent<BoxCollider>();
            // The ground is 60 x 60 wide and 1 deep, centred at y = -0.5 so its top lies at y = 0;
            // that leaves 8 units past each side of the 44 x 44 level.
            box.size = new Vector3(60f, 1f, 60f);
            box.center = new Vector3(0f, -0.5f, 0f);
        }

        // The gate on the south edge of the first farm level: chickens leave through it, the fox comes in by it
        static void Gate(GameController gc, Transform w)
        {
            GameObject gate = Play.Build.Object("Gate", w);
            // The three gate points are a unit apart along x (-1, 0, 1), half a unit north of the
            // gate at z = -9; the middle one becomes GateHelperPoint.
            gate.transform.position = new Vector3(0f, 0f, -9.5f);
            BuildingInteractionHelper helper = gate.AddComponent<BuildingInteractionHelper>();
            helper.points = new AIInteractionPoint[3];
            for (int i = 0; i < 3; i++)
                helper.points[i] = BuildingPrefabs.Point("GatePoint" + i, gate.transform, new Vector3(i - 1f, 0f, 0.5f));
            gc.GateHelper = helper;
            gc.GateHelperPoint = helper.points[1];
        }

        #endregion

        #region managers

        // Both checkers start off; construction turns them on
        static void Construction(ConstructionHandler ch, GameController gc)
        {
            ch.mainCamera = gc.MainCamera;
            // These are masks rather than layer numbers, copied from the controller after Game has
            // made them.
            ch.BuildingLayer = gc.BuildingsMask;
            ch.GroundLayer = gc.GroundMask;
            ch.BuildingNormalMaterial = new Material();
            ch.BuildingGoodMaterial = new Material();
            ch.BuildingErrorMaterial = new Material();
            ch.DustSystem = Play.Build.Add<ParticleSystem>("DustSystem", ch.transform);
            ch.CollisionCheckerAudio = Play.Build.Add<AudioSource>("CollisionCheckerAudio", ch.transform);
            // What is being built is set at run time
            Play.Build.None(ch, "CurrentBuildingObj", "CurrentUI");

            // Each checker starts inactive with a kinematic, gravity-free Rigidbody: Unity needs a
            // Rigidbody on one side for trigger events, and kinematic keeps physics from moving
            // it.
            GameObject box = Checker("BuildingCollisionChecker", ch.transform);
            BoxCollider boxTrigger = box.AddComponent<BoxCollider>();
            boxTrigger.isTrigger = true;
            boxTrigger.enabled = false;
            ch.collisionChecker = box.AddComponent<BuildingContructionCollisionChecker>();
            SetChecker(ch.collisionChecker, boxTrigger, ch);

            GameObject sphere = Checker("InteractionPointChecker", ch.transform);
            SphereCollider sphereTrigger = sphere.AddComponent<SphereCollider>();
            sphereTrigger.isTrigger = true;
            sphereTrigger.radius = 0.3f;
            sphereTrigger.enabled = false;
            ch.interactionColChecker = sphere.AddComponent<InteractionPointColChecker>();
            SetChecker(ch.interactionColChecker, sphereTrigger, ch);
        }

        static GameObject Checker(string name, Transform parent)
        {
            GameObject go = Play.Build.Object(name, parent);
            go.SetActive(false);
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            return go;
        }

        // triggerCollider and constructionHandler are [SerializeField] protected: what the inspector would hold
        static void SetChecker<T>(ConstructionCollisionBase<T> checker, T trigger, ConstructionHandler ch) where T : Collider
        {
            // The fields are declared on the generic base ConstructionCollisionBase<T>, so they
            // are looked up on that closed type with NonPublic | Instance; a renamed field makes
            // GetField return null and SetValue throw.
            System.Type t = typeof(ConstructionCollisionBase<T>);
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            t.GetField("triggerCollider", flags).SetValue(checker, trigger);
            t.GetField("constructionHandler", flags).SetValue(checker, ch);
            Play.Build.None(checker, "currentBuilding");
        }

        static void Chickens(ChickenHandler ch, GameController gc)
        {
            ch.gameController = gc;
            ch.ChickenPrefab = Play.ChickenPrefab.Build();
            // a name for every chicken the farm can hold
            ch.AvaliableNames = new List<string>(Play.Build.Data<string[]>("ChickenNames"));
            // There is one chicken entry per name: with N names there are N entries, each a fresh
            // Chicken.
            ch.Chickens = new Chicken[ch.AvaliableNames.Count];
            for (int i = 0; i < ch.Chickens.Length; i++)
                ch.Chickens[i] = new Chicken();
            // an egg slot for every building slot: an incubator's egg sits at its building's ID
            ch.IncubatingEggs = new Egg[BuildingSlots];
            for (int i = 0; i < ch.IncubatingEggs.Length; i++)
                ch.IncubatingEggs[i] = new Egg();

            // The egg data must hold at least three entries, in the order normal, rare, golden;
            // fewer throws IndexOutOfRangeException.
            Egg[] eggs = Play.Build.Data<Egg[]>("Eggs");
            ch.BaseEggNormal = eggs[0];
            ch.BaseEggRare = eggs[1];
            ch.BaseEggGolden = eggs[2];
        }

        #endregion

        #region audio

        // Sources (music tagged "Music": AudioManager finds it by tag), performers, and blank clips with a length
        static void Audio(AudioManager am, GameController gc)
        {
            Transform t = am.transform;
            am.gameController = gc;
            am.UIAudioSource = Play.Build.Add<AudioSource>("UIAudioSource", t);
            am.MusicAudioSource = Play.Build.Add<AudioSource>("MusicAudioSource", t);
            am.MusicAudioSource.tag = "Music";
            am.AmbientAudioSource = Play.Build.Add<AudioSource>("AmbientAudioSource", t);

            // The listener hangs under the camera holder, and CameraLocalPosition records the main
            // virtual camera's local offset, (0, 30, -30).
            am.AudioListener = Play.Build.Add<AudioListener>("AudioListener", gc.CameraHolder).transform;
            am.CameraLocalPosition = gc.MainVirtualCamera.transform.localPosition;

            am.UISounds = Sounds(AudioClass.audioType.UISound, "Click", "Confirm");
            am.SpecificUISounds = Sounds(AudioClass.audioType.UISound, "MissionComplete");
            am.SpacialSounds = Sounds(AudioClass.audioType.SpacialSound, "Spacial");
            am.AmbientSounds = Sounds(AudioClass.audioType.Ambient, "Birds", "Rain");
            am.MusicSounds = Sounds(AudioClass.audioType.Music, "FarmTheme");
            am.ChookSounds = Sounds(AudioClass.audioType.SpacialSound, "Cluck1", "Cluck2", "Cluck3");
            am.SpeechSounds = Sounds(AudioClass.audioType.SpacialSound, "Chatter1", "Chatter2");
            am.BuildingSounds = Sounds(AudioClass.audioType.SpacialSound, "Build");
            am.SpacialSoundPitchRange = new Vector2(0.9f, 1.1f);
            am.ChookPerformerTimes = new Vector2(4f, 12f);
            Play.Build.None(am, "debugPos");

            // Clucks and speech get three performers each and building sounds get two, each
            // performer with its own AudioSource.
            am.ChookPerformers = Performers(am, "ChookPerformer", 3);
            am.SpeechPerformers = Performers(am, "SpeechPerformer", 3);
            am.BuildingPerformers = Performers(am, "BuildingPerformer", 2);
        }

        static AudioClass[] Sounds(AudioClass.audioType type, params string[] names)
        {
            AudioClass[] sounds = new AudioClass[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Clips are mono at 44100 Hz: music gets 44100 * 120 samples, which is 120
                // seconds, and every other type gets 22050 samples, half a second; ClipTime takes
                // that length.
                AudioClip clip = AudioClip.Create(names[i], type == AudioClass.audioType.Music ? 44100 * 120 : 44100 / 2, 1, 44100, false);
                sounds[i] = new AudioClass { AudioType = type, Clip = clip, ClipTime = clip.length, PitchRange = new Vector2(0.95f, 1.05f), VolumeAffector = 1f };
            }
            return sounds;
        }

        static AudioPerformer[] Performers(AudioManager am, string name, int count)
        {
            AudioPerformer[] performers = new AudioPerformer[count];
            for (int i = 0; i < count; i++)
            {
                // Performers are named by suffixing the index, for example ChookPerformer0 to
                // ChookPerformer2.
                GameObject go = Play.Build.Object(name + i, am.transform);
                AudioSource source = go.AddComponent<AudioSource>();
                performers[i] = go.AddComponent<AudioPerformer>();
                performers[i].audioManager = am;
                performers[i].source = source;
                Play.Build.None(performers[i], "currentTarget");
            }
            return performers;
        }

        #endregion
    }
}
