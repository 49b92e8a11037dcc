/*
 * Builds the game's scenes and prefabs in code and registers them with Engine, so that loading a
 * scene by name runs its builder. Register must run before any scene loads: it makes the bike,
 * leaderboard, country and marker prefabs first and keeps four of them in static fields that the
 * MenuMain and GameHud builders read. Each builder adds the scene's components, sets the
 * references the game reads by hand, and lets the Placeholders Fill pass create blank children for
 * the rest. Because Fill skips fields that are already set, builders set fields before filling and
 * fill canvas fields before the parts placed under those canvases. The tracks are straight strips
 * along +z, with checkpoints and pickups spaced by lap length.
 */
using Ralleria.Common;
using Ralleria.Common.MSK;
using Ralleria.Control;
using Ralleria.CrossPlatformInput;
using Ralleria.Defaults;
using Ralleria.Race;
using UnityEngine;
using UnityEngine.UI;
using static Example.Placeholders;

namespace Example
{
    /// <summary>The game's scenes and prefabs, built as the editor had them (scenes are not files here).</summary>
    static class Scenes
    {
        /// <summary>Riders ride along +z at the grid's x plus RaceController's spawn offset (-0.9).</summary>
        const float Lane = -0.9f;

        // Prefabs the scenes reference (made by Register, outside the scene).
        static UILeaderboardItem row, blankRow;
        /// <summary>
        /// Set once by Register and shared by every later build of MenuMain and GameHud, so they
        /// stay null if a scene is built before Register runs.
        /// </summary>
        static GameObject countryItem, raceMarker;

        /// <summary>The prefabs, then a builder per scene in SceneNames order (its build index).</summary>
        public static void Register()
        {
            BikePrefab(BikePrefabs.Y15_Race, BikeClass.Y15, true);
            BikePrefab(BikePrefabs.Y15_Race_Droid, BikeClass.Y15, false);
            BikePrefab(BikePrefabs.R25_Race, BikeClass.R25, true);
            BikePrefab(BikePrefabs.R25_Race_Droid, BikeClass.R25, false);
            // Each Prefab call runs its factory to make a template object; only the component or
            // object is kept for the scene builders to hand to the menus.
            row = Engine.Prefab(() => Part<UILeaderboardItem>(null, "LeaderboardItem").gameObject).GetComponent<UILeaderboardItem>();
            blankRow = Engine.Prefab(() => Part<UILeaderboardItem>(null, "LeaderboardItemBlank").gameObject).GetComponent<UILeaderboardItem>();
            countryItem = Engine.Prefab(() => Part<Button>(null, "CountryItem").gameObject);
            raceMarker = Engine.Prefab(() => Part<Image>(null, "RaceMarker").gameObject);

            // The lambdas defer building, so no scene object exists until Engine loads that scene
            // by name.
            Engine.RegisterScene(SceneNames.MenuStart.ToString(), MenuStart);
            Engine.RegisterScene(SceneNames.MenuLoading.ToString(), () => Part<UIMenuLoading>(null, "MenuLoading"));
            Engine.RegisterScene(SceneNames.MenuMain.ToString(), MenuMain);
            Engine.RegisterScene(SceneNames.MenuEnd.ToString(), () => new GameObject("MenuEnd").AddComponent<QuitOnStart>());
            Engine.RegisterScene(SceneNames.GameHUD.ToString(), GameHud);
            Engine.RegisterScene(SceneNames.TrackMalaysia.ToString(), () => Track(TrackLocation.Malaysia));
            Engine.RegisterScene(SceneNames.TrackIndonesia.ToString(), () => Track(TrackLocation.Indonesia));
            Engine.RegisterScene(SceneNames.TrackJapan.ToString(), () => Track(TrackLocation.Japan));
        }

        static void MenuStart()
        {
            MainCamera("MainCamera").AddComponent<Animator>();
            UIMenuStart start = Child(null, "MenuStart", true).AddComponent<UIMenuStart>();
            // Set before Fill so the start menu skips its introduction, and Fill leaves this field
            // as it is.
            Set(start, "_playIntroduction", false);
            // Place creates canvasStart first, so the start menu's remaining placeholders become
            // children of that canvas and not of the menu root.
            Fill(start, Place<UICanvasSwitcher>(start, "_canvasStart"));
            Leathers(Child(null, "Rider").AddComponent<RiderLeathers>());
        }

        /// <summary>The garage and team room: the menu camera, bikes, rider and music cues; the menus and
        /// their canvases on one object, each menu's parts under its canvas.</summary>
        static void MenuMain()
        {
            GameObject camera = MainCamera("MainCamera");
            camera.AddComponent<Animator>();
            CameraDrag drag = camera.AddComponent<CameraDrag>();
            // Assigned before Fill(drag) so Fill keeps the real camera instead of making a blank
            // Camera child.
            drag.dragCam = camera.GetComponent<Camera>();
            Fill(drag);
            UICameraSwitcher switcher = camera.AddComponent<UICameraSwitcher>();
            Set(switcher, "cameraDrag", drag);

            BikesParent bikes = Child(null, "Bikes").AddComponent<BikesParent>();
            // The array order decides each class's index: Y15 first at 0, R25 at 1.
            bikes.bikes = new[] { GarageBike(bikes, BikeClass.Y15), GarageBike(bikes, BikeClass.R25) };
            // Saved showing the default bike only: BikesParent switches models on a change of class.
            bikes.bikes[1].bikeParent.SetActive(false);
            GameObject character = Child(null, "Character");
            character.AddComponent<Animator>();
            CharacterParent rider = character.AddComponent<CharacterParent>();
            Leathers(rider);
            // The cue times 0, 8 and 20 seconds all fall inside the 30-second blank clips that
            // Placeholders makes.
            Child(null, "AudioEvents").AddComponent<AudioEvents>().events = new[]
            {
                new Trigger { activity = AudioActivity.Standby, time = 0f },
                new Trigger { activity = AudioActivity.Chorus_Starts, time = 8f },
                new Trigger { activity = AudioActivity.Chorus_Ends, time = 20f }
            };
            Part<UIRaceBackground>(null, "RaceBackground");

            GameObject root = Child(null, "MenuMain", true);
            UIMenuMain main = root.AddComponent<UIMenuMain>();
            Set(main, "cameraSwitcher", switcher);
            // Only the fields whose names start with "canvas" are filled here, so each canvas
            // exists before the next lines read it with Get and put parts under it.
            Fill(main, null, "canvas");
            // This second pass gives every field that is still null a child of canvasMain; the
            // canvases filled above are skipped because they are no longer null.
            Fill(main, Get<Component>(main, "canvasMain"));
            Fill(root.AddComponent<UISubMenuRace>(), Get<Component>(main, "canvasRace"));

            UISubMenuTeam team = root.AddComponent<UISubMenuTeam>();
            Set(team, "characterParent", rider);
            Set(team, "bikesParent", bikes);
            Set(team, "countryItem", countryItem);
            // The team menu uses the same order as the main menu: canvases first, then its
            // Keyboard and CountryGrid under their canvases, then prefix-limited passes for each
            // canvas, and last a catch-all pass under canvasTeam.
            Fill(team, null, "canvas");
            Part<Keyboard>(Get<Component>(team, "canvasCustomKeyboard").transform, "Keyboard");
            Part<GridLayoutGroup>(Get<Component>(team, "canvasSelectCountry").transform, "CountryGrid");
            Fill(team, Get<Component>(team, "canvasSelectCountry"), "textSelectCountry");
            Fill(team, Get<Component>(team, "canvasProfileEdit"), "textProfileEdit", "inputProfileEdit", "buttonProfileEdit");
            // The profile inputs are plain Text placeholders; a Selectable lets Commands.Press
            // find them by their label and check that they are interactable before it calls a
            // handler.
            foreach (string input in new[] { "inputProfileEditName", "inputProfileEditNumber", "inputProfileEditCountry" })
                Get<Text>(team, input).gameObject.AddComponent<Selectable>();
            Fill(team, Get<Component>(main, "canvasTeam"));

            UISubMenuGarage garage = root.AddComponent<UISubMenuGarage>();
            Set(garage, "bikesParent", bikes);
            Fill(garage, Get<Component>(main, "canvasGarage"));
            UISubMenuLeaderboard leaderboard = root.AddComponent<UISubMenuLeaderboard>();
            Set(leaderboard, "leaderboardItem", row);
            Set(leaderboard, "leaderboardItemBlank", blankRow);
            Fill(leaderboard, Get<Component>(main, "canvasLeaderboard"));
            Fill(root.AddComponent<UISubMenuOptions>(), Get<Component>(main, "canvasOptions"));
        }

        /// <summary>The race HUD, loaded additively by RaceController: the start prompt, the lights, the
        /// race display with its logo letters and map, the results.</summary>
        static void GameHud()
        {
            GameObject root = Child(null, "GameHUD", true);
            UIMenuGame game = root.AddComponent<UIMenuGame>();
            Fill(game, null, "canvas");
            // Only the start prompt's text and button go under canvasStartRace; the catch-all pass
            // on the next line puts every other HUD field under canvasGame.
            Fill(game, Get<Component>(game, "canvasStartRace"), "textStartRace", "buttonStart");
            Component display = Get<Component>(game, "canvasGame");
            Fill(game, display);
            // Six Text children of the race display, each with an Outline, which the RaceLogo gets
            // as its logo array.
            Text[] letters = new Text[6];
            for (int i = 0; i < letters.Length; i++)
            {
                letters[i] = Part<Text>(display.transform, "logo" + i);
                letters[i].gameObject.AddComponent<Outline>();
            }
            Set(root.AddComponent<RaceLogo>(), "logo", letters);
            Fill(root.AddComponent<RaceLights>(), Get<Component>(game, "canvasLights"));
            UIMenuResults results = root.AddComponent<UIMenuResults>();
            // The results panel is an Animator, and the results fields are filled under it;
            // Commands.OnScreen treats that panel as hidden until its animator reaches
            // Results_reveal.
            Fill(results, Place<Animator>(results, "panelResults"));

            RaceMap map = Child(display.transform, "RaceMap").AddComponent<RaceMap>();
            map.raceMarker = raceMarker;
            // Every map entry pairs 200 map units along x with one lap's world length, so the
            // details match the lap lengths the track builder uses.
            map.trackDetails = new[] { Details(TrackLocation.Malaysia), Details(TrackLocation.Indonesia), Details(TrackLocation.Japan) };
            Fill(map);
            // panelTrack is only available after Fill(map) has created it, so the Image has to be
            // added after that call.
            map.panelTrack.gameObject.AddComponent<Image>();
            Part<MobileControlRigSetup>(root.transform, "MobileControlRig");
        }

        /// <summary>
        /// A circuit unrolled along +z: the grid behind the start line, then per lap checkpoints 0, 1, 2
        /// with a time, a logo and a boost pickup between them, then checkpoint 0 at the finish, and one
        /// more lap's checkpoints past it (a circuit goes on: a crossing the race drops is followed by another).
        /// </summary>
        static void Track(TrackLocation location)
        {
            float lap = LapLength(location);
            GameObject controller = new GameObject("RaceController");
            controller.AddComponent<QualityMode>();
            Fill(controller.AddComponent<RaceCountdown>());
            RaceController race = controller.AddComponent<RaceController>();
            // The bike camera is created and filled before Fill(race), so race keeps this camera;
            // raceIntroduction and the two flags are set before Fill for the same reason.
            race.bikeCamera = MainCamera("BikeCamera").AddComponent<BikeCamera>();
            Fill(race.bikeCamera);
            // The per-frame path: the fixed-step one keeps the camera level (no roll with the steering).
            race.bikeCamera.unityFixedUpdate = false;
            RaceIntroduction introduction = Child(controller.transform, "RaceIntroduction").AddComponent<RaceIntroduction>();
            Child(introduction.transform, "IntroductionCamera").AddComponent<Camera>();
            Set(race, "raceIntroduction", introduction);
            Set(race, "playOpeningAnimation", false);
            Set(race, "useDroids", true);
            Fill(race);

            RaceGrid grid = new GameObject("RaceGrid").AddComponent<RaceGrid>();
            // One spawn point for each of Riders.Advanced + 1 riders, spaced 6 m apart behind the
            // start line: point 0 at z = -8, point 2 at z = -20.
            GameObject[] spawnPoints = new GameObject[Riders.Advanced + 1];
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                spawnPoints[i] = Child(grid.transform, "SpawnPoint" + i);
                spawnPoints[i].transform.position = new Vector3(0f, 0f, -8f - 6f * i);
            }
            Set(grid, "spawnPoint", spawnPoints);

            int laps = race.TotalLaps;
            GameObject ground = new GameObject("Track");
            ground.tag = "Track";
            BoxCollider floor = ground.AddComponent<BoxCollider>();
            // The box runs from z = -100 to (laps + 1) * lap + 100; for example, with 2 laps of
            // 550 m, the center is at 825 and the length is 1850, covering -100 to 1750.
            floor.center = new Vector3(0f, -0.5f, (laps + 1) * lap / 2f);
            floor.size = new Vector3(40f, 1f, (laps + 1) * lap + 200f);

            Transform checkpoints = new GameObject("Checkpoints").transform;
            CollectableParent pickups = new GameObject("Collectables").AddComponent<CollectableParent>();
            // Trace for 2 laps: i = 0 and i = 1 each add checkpoints 0, 1 and 2 plus three
            // pickups; i = 2 adds the finish checkpoint 0 and checkpoints 1 and 2 but no pickups;
            // i = 3 adds only checkpoint 0 at 3 * lap, then the loop breaks.
            for (int i = 0; i <= laps + 1; i++)
            {
                float start = i * lap;
                Checkpoint(checkpoints, 0, start);
                if (i == laps + 1)
                    break;
                Checkpoint(checkpoints, 1, start + lap / 3f);
                Checkpoint(checkpoints, 2, start + lap * 2f / 3f);
                if (i == laps)
                    continue;
                // Within a lap the order is time at 1/6, checkpoint 1 at 1/3, logo at 1/2,
                // checkpoint 2 at 2/3 and boost at 5/6, and the pickup's sequence number is the
                // lap index.
                Pickup(pickups, CollectableType.Time, i, start + lap / 6f);
                Pickup(pickups, CollectableType.Logo, i, start + lap / 2f);
                Pickup(pickups, CollectableType.Boost, i, start + lap * 5f / 6f);
            }
        }

        static void Checkpoint(Transform parent, int id, float z)
        {
            GameObject go = Child(parent, "Checkpoint" + id);
            // The tag and the trigger box are what let a rider's crossing be detected; the 40 m
            // width matches the floor, so a rider anywhere across the track meets it.
            go.tag = "Checkpoint";
            go.transform.position = new Vector3(0f, 0f, z);
            Set(go.AddComponent<RaceCheckpoint>(), "checkPointId", id);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(40f, 10f, 2f);
        }

        static void Pickup(CollectableParent parent, CollectableType type, int sequenceNumber, float z)
        {
            GameObject go = Child(parent.transform, type.ToString());
            // Pickups sit on the riders' lane x at the parent's set height, so a rider going
            // straight along +z passes through them.
            go.transform.position = new Vector3(Lane, parent.HeightAboveGround, z);
            go.AddComponent<BoxCollider>().isTrigger = true;
            Collectable collectable = go.AddComponent<Collectable>();
            Set(collectable, "type", type);
            Set(collectable, "sequenceNumber", sequenceNumber);
            Fill(collectable);
        }

        /// <summary>Metres per lap: a tenth of the real circuit, so a race takes about a minute.</summary>
        static float LapLength(TrackLocation location)
        {
            // Every track scales its TracksInfo length by 100; a length of 5.5, for example, gives
            // a 550 m lap. Any other location falls back to Malaysia.
            if (location == TrackLocation.Indonesia)
                return TracksInfo.Indonesia.length * 100f;
            if (location == TrackLocation.Japan)
                return TracksInfo.Japan.length * 100f;
            return TracksInfo.Malaysia.length * 100f;
        }

        static TrackDetails Details(TrackLocation location)
        {
            return new TrackDetails
            {
                spriteName = "map" + location,
                mapZero = new Vector2(0f, 0f),
                mapScaleDistance = new Vector2(200f, 0f),
                worldScaleDistance = LapLength(location)
            };
        }

        /// <summary>A race bike prefab under Resources "Bikes/&lt;name&gt;": the player's or a droid.</summary>
        static void BikePrefab(string name, BikeClass bike, bool player)
        {
            // The factory builds the template once; RegisterPrefab then makes it loadable from the
            // Resources path under the bikes directory.
            GameObject prefab = Engine.Prefab(() =>
            {
                GameObject go = new GameObject(name);
                // The player's prefab and the droid prefab differ only in this tag and in the
                // control parts below: telemetry and player input, or AI control.
                go.tag = player ? "Player" : "Droid";
                go.AddComponent<BoxCollider>().size = new Vector3(1f, 1.5f, 2f);
                go.AddComponent<Rigidbody>();
                Fill(go.AddComponent<BikeControl>());
                go.AddComponent<WaypointProgressTracker>();
                go.AddComponent<RaceId>();
                if (player)
                {
                    go.AddComponent<RaceTelemetry>();
                    go.AddComponent<BikePlayerControl>();
                }
                else
                {
                    go.AddComponent<BikeAIControl>();
                }
                BikeRaceColors colors = go.AddComponent<BikeRaceColors>();
                Set(colors, "bike", bike);
                // Body and Tank meshes as child Renderers, which BikeRaceColors receives as its
                // bike parts.
                Set(colors, "bikeParts", new[] { Model(go.transform, "Body"), Model(go.transform, "Tank") });
                RaceNumber number = go.AddComponent<RaceNumber>();
                number.frontPlate = Model(go.transform, "FrontPlate");
                number.rearPlateLeft = Model(go.transform, "RearPlateLeft");
                number.rearPlateRight = Model(go.transform, "RearPlateRight");
                return go;
            });
            Engine.RegisterPrefab(BikePrefabs.Directory + "/" + name, prefab);
        }

        static Bike GarageBike(BikesParent parent, BikeClass bikeClass)
        {
            // Each garage bike's meshes sit under a child named after its class, which becomes
            // bikeParent, the object BikesParent switches on and off.
            Transform model = Child(parent.transform, bikeClass.ToString()).transform;
            return new Bike
            {
                bikeClass = bikeClass,
                bikeParent = model.gameObject,
                bikeParts = new[] { Model(model, "Body"), Model(model, "Tank") },
                numberPlate = new[] { Model(model, "NumberPlate") }
            };
        }

        /// <summary>The rider's body and helmet meshes (RiderLeathers, CharacterParent).</summary>
        static void Leathers(Component rider)
        {
            // The same helper serves RiderLeathers and CharacterParent, since both read "body" and
            // "helmet" fields that Set finds by name.
            Set(rider, "body", Model(rider.transform, "Body"));
            Set(rider, "helmet", Model(rider.transform, "Helmet"));
        }
    }

    /// <summary>The end scene: the player quits.</summary>
    public class QuitOnStart : MonoBehaviour
    {
        void Start()
        {
            // MenuEnd holds only this component, so loading that scene quits the application on
            // its first Start.
            Application.Quit();
        }
    }
}
