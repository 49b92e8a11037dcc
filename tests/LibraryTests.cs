/*
 * Exercises library parts against the booted game and the stub engine: screen snapshots written as
 * PNG and JPEG, object pools that preallocate, reuse, refuse past a hard limit and cull, the stage
 * save file across restarts, and the connection check against a local TCP listener. Frames run
 * only when a test calls Engine.Step, RunSeconds or RunUntil, so each assertion sees exactly the
 * frames before it, and a second Boot.Start on the same DataPath stands for the next start of the
 * game. A second class boots nothing and checks the text cipher and curve tangents.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CurveExtended;
using Example;
using Managers;
using Modules;
using Ralleria.Defaults;
using SkiaSharp;
using UnityEngine;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>The library jobs that need the hub: snapshots, pools, the save file, the connection check.</summary>
    public class LibraryTests : GameTest
    {
        string StageFile
        {
            get { return Path.Combine(DataPath, "stage.dat"); }
        }

        [Fact]
        public void SnapshotWritesTheScaledScreenAndCallsBack()
        {
            Snapshot snapshot = null;
            // The component starts in the next Step, so the handler is attached before its first
            // frame.
            Engine.Build(() => snapshot = new GameObject("Snapshot").AddComponent<Snapshot>());
            int finished = 0;
            snapshot.OnSnapshotFinished += () => finished++;
            Engine.Step();

            snapshot.Capture(320);
            string png = Path.Combine(DataPath, "snapshot.png");
            string jpg = Path.Combine(DataPath, "snapshot.jpg");
            // Capture writes nothing itself; the files appear only as frames run, and by the time
            // the JPEG exists the PNG does too.
            Assert.False(File.Exists(png));
            RunUntil(() => File.Exists(jpg));

            Assert.Equal(1, finished);
            // The screen is 1280×720, so width 320 gives 320 × 720 / 1280 = 180 rows.
            Assert.Equal(180, snapshot.GetTexture().height);
            using (SKBitmap image = SKBitmap.Decode(png))
            {
                Assert.Equal(320, image.Width);
                Assert.Equal(180, image.Height);
                // The stub's ReadPixels fills the copied area with opaque black, which the centre
                // pixel of the file shows.
                Assert.Equal(new SKColor(0, 0, 0, 255), image.GetPixel(160, 90));
            }
            using (SKBitmap image = SKBitmap.Decode(jpg))
            {
                Assert.Equal(320, image.Width);
            }
        }

        [Fact]
        public void SnapshotKeepsTheScreenSizeAndScalesNoSmallerThan50()
        {
            Snapshot snapshot = null;
            Engine.Build(() => snapshot = new GameObject("Snapshot").AddComponent<Snapshot>());
            Engine.Step();

            snapshot.Capture();
            Engine.Step();
            Assert.Equal(1280, snapshot.GetTexture().width);
            Assert.Equal(720, snapshot.GetTexture().height);

            // 10 is raised to the minimum of 50, and 50 × 720 / 1280 = 28.125 comes out as 29
            // rows.
            snapshot.Capture(10);
            Engine.Step();
            Assert.Equal(50, snapshot.GetTexture().width);
            Assert.Equal(29, snapshot.GetTexture().height);
        }

        /// <summary>A scene object holding a SpawnPool with one configured pool of a "Spark" prefab.</summary>
        static SpawnPool PlacePool(GameObject prefab, PrefabPool pool)
        {
            SpawnPool spawn = null;
            // The pool finds its prefab through the PoolObject; the SpawnPool registers and
            // preallocates when it starts in the Step below.
            pool.prefab = prefab.GetComponent<PoolObject>();
            Engine.Build(() =>
            {
                spawn = new GameObject("Pools").AddComponent<SpawnPool>();
                spawn.prefabPoolCollection = new List<PrefabPool> { pool };
            });
            Engine.Step();
            return spawn;
        }

        static int Children(Component parent)
        {
            int count = 0;
            // Counts every child, active or not, so despawned objects count until they are culled.
            foreach (Transform child in parent.transform)
            {
                count++;
            }
            return count;
        }

        static GameObject SparkPrefab()
        {
            return Engine.Prefab(() =>
            {
                GameObject go = new GameObject("Spark");
                // PrefabName is the name the pool is registered and spawned by.
                go.AddComponent<PoolObject>().PrefabName = "Spark";
                return go;
            });
        }

        [Fact]
        public void SpawnPoolRegistersAndHandsOutPooledObjects()
        {
            GameObject prefab = SparkPrefab();
            SpawnPool spawn = PlacePool(prefab, new PrefabPool { preAlloc = 3 });
            Assert.True(PoolManager.PoolExists("Spark"));
            Assert.Equal(3, Children(spawn));

            GameObject first = Manager.Pool.Spawn("Spark");
            GameObject second = Manager.Pool.Spawn(prefab);
            Assert.Same(spawn.transform, first.transform.parent);
            Assert.NotSame(first, second);
            Manager.Pool.Despawn(first);
            Assert.False(first.activeSelf);
            // Despawn deactivates and keeps the object, and the next Spawn hands the same one
            // back, active again.
            Assert.Same(first, Manager.Pool.Spawn("Spark"));
            Assert.True(first.activeSelf);
            Manager.Pool.Spawn("Spark");
            Manager.Pool.Spawn("Spark");
            // Four are out (first, second and two more), one past the three preallocated, so the
            // pool grew by one.
            Assert.Equal(4, Children(spawn));

            Application.LoadLevel(SceneNames.MenuStart.ToString());
            Engine.Step();
            // Loading a scene drops the pool's registration, so spawning by name then gives null.
            Assert.False(PoolManager.PoolExists("Spark"));
            Assert.Null(Manager.Pool.Spawn("Spark"));
        }

        [Fact]
        public void ObjectsWithoutAPoolAreInstantiatedAndDestroyed()
        {
            GameObject prefab = SparkPrefab();
            // With no pool for the prefab, Spawn makes a plain scene object and Despawn destroys
            // it; it compares equal to null after the next Step.
            GameObject spark = Manager.Pool.Spawn(prefab);
            Assert.Contains(spark, Engine.SceneObjects);
            Manager.Pool.Despawn(spark);
            Engine.Step();
            Assert.True(spark == null);

            // A pool added from the prefab alone keeps its clones under the pool manager.
            Manager.Pool.AddPrefabPool(prefab);
            Assert.Same(Manager.Pool.transform, Manager.Pool.Spawn("Spark").transform.parent);
        }

        [Fact]
        public void HardLimitRefusesPastIt()
        {
            SpawnPool spawn = PlacePool(SparkPrefab(), new PrefabPool { preAlloc = 4, hardLimit = true, limit = 2 });
            // limit 2 holds the preallocation of 4 to two clones, and with both out the third
            // Spawn gives null.
            Assert.Equal(2, Children(spawn));
            GameObject first = Manager.Pool.Spawn("Spark");
            Assert.NotNull(Manager.Pool.Spawn("Spark"));
            Assert.Null(Manager.Pool.Spawn("Spark"));
            Manager.Pool.Despawn(first);
            Assert.Same(first, Manager.Pool.Spawn("Spark"));
        }

        [Fact]
        public void CullingBringsThePoolDownToCullAboveAfterItsDelay()
        {
            SpawnPool spawn = PlacePool(SparkPrefab(), new PrefabPool { preAlloc = 6, cull = true, cullAbove = 2, cullDelay = 5f });
            // An empty entry, as the inspector's list may hold, is passed over.
            spawn.prefabPoolCollection.Insert(0, null);
            Engine.Step();
            // Two clones are left after this frame, though preAlloc asks for 6.
            Assert.Equal(2, Children(spawn));

            List<GameObject> out4 = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                out4.Add(Manager.Pool.Spawn("Spark"));
            }
            out4.ForEach(Manager.Pool.Despawn);
            // Spawning four grew the pool to 4; with all back, nothing goes within the 5 s
            // cullDelay, and 6 s in it is down to cullAbove.
            Engine.RunSeconds(1f);
            Assert.Equal(4, Children(spawn));
            Engine.RunSeconds(5f);
            Assert.Equal(2, Children(spawn));
        }

        [Fact]
        public void StagesChosenInTheTeamRoomAreLoadedOnTheNextStart()
        {
            // The boot has already written the stage file before any menu is used.
            Assert.True(File.Exists(StageFile));
            Run("press UIMenuStart.OnClick _buttonStart");
            RunUntil(() => Engine.CurrentScene == "MenuMain", 120);
            Run("press UIMenuMain.OnClick buttonMainTeam");
            Run("press UISubMenuTeam.OnGearSelect buttonGearRalleria2");
            Run("press UISubMenuTeam.OnClick buttonTeamGarage");

            // The fresh boot reads the stages back from the file, so the rider colour chosen in
            // the team room must have been saved by now.
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            Assert.Equal(RiderColors.Ralleria2, Module.Stages.Data.CurrentRiderColor);
        }

        [Fact]
        public void UnreadableOrOtherVersionStagesGiveTheDefaults()
        {
            File.WriteAllText(StageFile, "not a stage file");
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            AssertDefaultStages();
            StageData read;
            // The boot rewrote the unreadable file, since it now reads back.
            Assert.True(FileSerializer.DeSerialize("stage.dat", SaveMode.Normal, out read));

            // A well-formed file whose Version differs from the preference's DataVersion is
            // ignored too, even with R25 unlocked in it.
            StageData other = new StageData { Version = Manager.Preference.DataVersion + 1 };
            other.R25.Locked = false;
            FileSerializer.Serialize("stage.dat", other, SaveMode.Normal);
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            AssertDefaultStages();
        }

        [Fact]
        public void ADebugBuildOpensEveryStageAndItsDataIsResetAfter()
        {
            // A Debug build differs only in the release its preferences hold when the stages start.
            Manager.Preference.Release = ReleaseSetting.Debug;
            // Reruns StageModule's private Start by reflection, so the Debug release takes effect
            // without a new boot.
            typeof(StageModule).GetMethod("Start", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Module.Stages, null);
            Assert.False(Module.Stages.Data.R25.Locked);
            Assert.False(Module.Stages.Data.R25.Japan.Locked);
            Assert.True(Module.Stages.Data.Y15.Malaysia.Passed);

            // After a normal boot the default stages come back, so the Debug build's open stages
            // were not kept.
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            AssertDefaultStages();
        }

        static void AssertDefaultStages()
        {
            // The defaults: Y15 and its Malaysia stage open, Malaysia not passed, Indonesia and
            // R25 locked.
            StageData data = Module.Stages.Data;
            Assert.False(data.Y15.Locked);
            Assert.False(data.Y15.Malaysia.Locked);
            Assert.True(data.Y15.Indonesia.Locked);
            Assert.True(data.R25.Locked);
            Assert.False(data.Y15.Malaysia.Passed);
        }

        [Fact]
        public void NetworkManagerReportsAConnectionOnlyWhenItsUrlAnswers()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the system pick a free port, read back from the listener's endpoint.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                // The answering task is waiting before the boot sends its check.
                Task<string> request = Answer(listener);
                Boot.Start(DataPath, "http://127.0.0.1:" + port + "/check");
                RunUntil(() => Manager.Network.WasConnected);
                // The flag is set once the game's request got the answer, so the request line has
                // been read by now.
                Assert.StartsWith("GET /check ", request.Result);
            }
            finally
            {
                listener.Stop();
            }

            // Nothing listens there now: a later request to the same url ends, then the game's has too.
            Boot.Start(DataPath, "http://127.0.0.1:" + port + "/check");
            WWW probe = new WWW("http://127.0.0.1:" + port + "/check");
            RunUntil(() => probe.isDone);
            Engine.Step();
            Assert.NotNull(probe.error);
            Assert.False(Manager.Network.WasConnected);
        }

        /// <summary>Answers one request with 200 OK; returns its request line.</summary>
        static async Task<string> Answer(TcpListener listener)
        {
            using (TcpClient client = await listener.AcceptTcpClientAsync())
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string first = await reader.ReadLineAsync();
                // Skips the header lines up to the blank line that ends them; ReadLineAsync gives
                // null at end of stream, which also stops it.
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                }
                // Content-Length 2 is the length of the body "ok"; Connection: close asks the
                // client not to reuse the connection.
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                await stream.WriteAsync(answer, 0, answer.Length);
                return first;
            }
        }
    }

    /// <summary>The library jobs that need no boot: the device-key cipher and the curve tangents.</summary>
    public class CipherAndCurveTests
    {
        [Fact]
        public void PengekodanRoundTripsATextWithTheDeviceKey()
        {
            string text = "Pemain 1: masa terbaik 01:23.45 " + new string('x', 1000) + " akhir";
            string secret = new Pengekodan().Create(text);
            Assert.NotEqual(text, secret);
            Assert.DoesNotContain("masa", secret);
            // A new instance reveals the text, so the key isn't held by the instance that
            // encrypted it.
            Assert.Equal(text, new Pengekodan().Reveal(secret));
        }

        [Fact]
        public void LinearKeysTakeTheSlopesToTheirNeighboursAndSmoothKeysAreSmoothed()
        {
            // Linear is 20 and Smooth 10: the mode 2 or 1 put in both the field starting at bit 1
            // and the one starting at bit 3.
            const int Linear = (2 << 1) | (2 << 3), Smooth = (1 << 1) | (1 << 3);
            AnimationCurve curve = new AnimationCurve(
                new Keyframe(0f, 0f) { tangentMode = Linear },
                new Keyframe(1f, 2f) { tangentMode = Linear },
                new Keyframe(3f, 3f) { tangentMode = Smooth },
                new Keyframe(4f, 7f) { tangentMode = Linear },
                new Keyframe(5f, 0f) { inTangent = 9f, outTangent = 9f });
            // A linear side takes the slope to its neighbour, e.g. key 1 out: (3 − 2) / (3 − 1) =
            // 0.5; the smooth key 2 takes the mean of its slopes, (0.5 + 4) / 2 = 2.25; key 4,
            // mode 0, keeps its 9.
            curve.UpdateAllLinearTangents();

            Assert.Equal(2f, curve[0].outTangent);
            Assert.Equal(2f, curve[1].inTangent);
            Assert.Equal(0.5f, curve[1].outTangent);
            Assert.Equal(2.25f, curve[2].inTangent);
            Assert.Equal(2.25f, curve[2].outTangent);
            Assert.Equal(4f, curve[3].inTangent);
            // Key 3 out is the slope to key 4: (0 − 7) / (5 − 4) = −7.
            Assert.Equal(-7f, curve[3].outTangent);
            Assert.Equal(9f, curve[4].inTangent);
        }
    }
}
