/*
 * Drives the game's components the way the engine and the game's own code would, then prints each
 * result. Main builds the scene first and takes one frame so the remote-config fetch can settle.
 * It then drives the chase camera through start, accelerate, turn and stand, and reads the timers
 * at about 3 s of elapsed time. After that come a crash, world curving, the bay trigger and
 * spawning. RunAds and RunQueue then exercise the ad wrappers and a cross-thread queue.
 */
using System;
using System.Threading;
using MIVEFEN.Ads;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Networking;
using UnityEngine;

/// <summary>
/// Plays the host's part: builds one scene in code, runs frames of 20 ms while making the calls
/// that the game's own driving code makes, and prints what each piece did.
/// </summary>
static class Program
{
    static void Main()
    {
        // This runs first because InGameTSVManager.instance is read later for the handed-on
        // rubber-banding stages.
        DemoScene.Tables();
        GameController game = DemoScene.Race();
        CurveWorldManager world = DemoScene.CurvedWorld();
        CarCamera carCamera = DemoScene.ChaseCamera();
        // An unqualified FirebaseRemoteConfig means the game's component. The SDK class is always
        // written out in full as Firebase.RemoteConfig.FirebaseRemoteConfig.
        DemoScene.Load<FirebaseRemoteConfig>("FirebaseRemoteConfig");
        GameObject bay = new GameObject("Bay");
        bay.AddComponent<BayController>();

        FloatingText text = DemoScene.Load<FloatingText>("+100", floating =>
        {
            floating.speed = 1;
            // A lifetime of 2 s is under the roughly 3.02 s run by the print below, which checks
            // that the text is gone.
            floating.timeLife = 2;
            floating.gameObject.AddComponent<Renderer>();
        });
        CameraController cameras = DemoScene.Load<CameraController>("Cameras", switcher =>
        {
            switcher.Cameras = new[] { new GameObject("Camera A").AddComponent<Camera>(), new GameObject("Camera B").AddComponent<Camera>() };
            switcher.Time = new float[] { 2, 3 };
        });
        GameObject lamp = new GameObject("Lamp");
        DemoScene.Load<BlinkController>("Blinker", blink =>
        {
            blink.totalTime = 0.5f;
            blink.gameObjects = new[] { lamp };
        });
        GameObject smoke = new GameObject("Smoke");
        Renderer smokeRenderer = smoke.AddComponent<Renderer>();
        smoke.AddComponent<AlphaDown>();

        Console.WriteLine("Remote config before the fetch: rubber_banding_stages={0} first_moto_slow={1} skip_stage_cost={2}",
            FirebaseRemoteConfig.rubber_banding_stages, FirebaseRemoteConfig.first_moto_slow, FirebaseRemoteConfig.skip_stage_cost);
        FrameLoop.Step(0.02f);
        // The wait ends once the fetch status leaves Pending and first_moto_slow has changed from
        // 1, or after 2000 ms. If it times out, the run carries on and prints whatever values
        // stand.
        SpinWait.SpinUntil(() => Firebase.RemoteConfig.FirebaseRemoteConfig.Info.LastFetchStatus != Firebase.RemoteConfig.LastFetchStatus.Pending
            && FirebaseRemoteConfig.first_moto_slow != 1, 2000);
        Console.WriteLine("Remote config after the fetch ({0}): rubber_banding_stages={1} first_moto_slow={2} skip_stage_cost={3}, stages handed on: {4}",
            Firebase.RemoteConfig.FirebaseRemoteConfig.Info.LastFetchStatus, FirebaseRemoteConfig.rubber_banding_stages, FirebaseRemoteConfig.first_moto_slow,
            FirebaseRemoteConfig.skip_stage_cost, string.Join(", ", InGameTSVManager.instance.rubberBandingStages ?? new float[0]));

        Console.WriteLine("Police light flares on in a {0}: {1}; curved world pivot: {2}", Global.playModeType, carCamera.transform.Find("PoliceLightFlares").gameObject.activeSelf,
            world.GetComponent<VacuumShaders.CurvedWorld.CurvedWorld_Controller>().pivotPoint.gameObject.name);

        // carID is static and shared by every car. Camera tuning rows are looked up by this id, so
        // CameraTuning.tsv needs a row with id 1.
        PlayerCarControl.carID = 1;
        // The target is set before SetStartValues and StartCamera.
        carCamera.targetTrans = game.playerObj.transform;
        carCamera.SetStartValues();
        carCamera.StartCamera();
        Console.WriteLine("StartCamera: parent {0}, local position {1}", carCamera.transform.parent.gameObject.name, carCamera.transform.localPosition);
        carCamera.Accelerate(1);
        carCamera.Turn(0.5f);
        Console.WriteLine("Accelerate(1), Turn(0.5): local position {0}, roll {1:F2}", carCamera.transform.localPosition, carCamera.transform.localEulerAngles.z);
        carCamera.Stand(true);
        // Elapsed time is now 0.02 + 1.6 s, and after the next run it reaches 3.02 s.
        FrameLoop.Run(1.6f);
        Console.WriteLine("Stand(true) after 1.6 s: local position {0}", carCamera.transform.localPosition);
        carCamera.Stand(false);
        FrameLoop.Run(1.4f);
        Console.WriteLine("Stand(false) after 1.4 s: local position {0}", carCamera.transform.localPosition);

        // Once the object is destroyed, !text is true, because Unity objects compare as false
        // after destruction.
        Console.WriteLine("At 3 s: floating text destroyed {0}, camera on: {1}, lamp on: {2}, smoke alpha {3:F2}",
            !text, cameras.Cameras[0].gameObject.activeSelf ? "A" : "B", lamp.activeSelf, smokeRenderer.material.color.a);

        carCamera.Crash(CarCamera.CrashDirection.Crash_Left);
        FrameLoop.Run(1.5f);
        // The print lists the names of the one-shot clips effectsSource recorded, then whether the
        // horn and engine are still playing.
        Console.WriteLine("Crash: effects played {0}; horn on {1}; engine on {2}", string.Join(", ", Array.ConvertAll(SoundManager.instance.effectsSource.played.ToArray(), c => c.name)),
            SoundManager.instance.hornSource.isPlaying, EngineSoundController.instance.engineSource.isPlaying);
        carCamera.StopAnimation();

        world.StartCurving();
        FrameLoop.Run(8);
        Console.WriteLine("Curved world bend after 8 s: {0}", world.CurrentBend);

        // SendMessage calls the handler by name with the player's Collider, as a physics trigger
        // would.
        bay.SendMessage("OnTriggerEnter", game.playerObj.GetComponent<Collider>());
        Console.WriteLine("Player entered the bay: s_InBay={0}", BayController.s_InBay);
        bay.SendMessage("OnTriggerExit", game.playerObj.GetComponent<Collider>());
        Console.WriteLine("Player left the bay: s_InBay={0}", BayController.s_InBay);

        GameObject coin = new GameObject("Coin");
        coin.AddComponent<Renderer>();
        // Registering the coin makes it loadable by the path that SpawnLocal is given.
        Resources.Register("Prefabs/Coin", coin);
        Transform anchor = new GameObject("Anchor").transform;
        anchor.position = new Vector3(10, 0, 0);
        DayPagination spawned = CreationHelper.SpawnScriptInstance<DayPagination>(anchor);
        GameObject local = CreationHelper.SpawnLocal("Prefabs/Coin", anchor, new Vector3(1, 0, 0));
        // Both spawns use the same (1,0,0) offset, one relative to an anchor at (10,0,0) and one
        // without, so the printed positions can be compared.
        Renderer inWorld = CreationHelper.Spawn<Renderer>(coin, new Vector3(1, 0, 0));
        Console.WriteLine("Spawned {0} under {1}; {2} at {3}; {4} at {5}", spawned.gameObject.name, spawned.transform.parent.gameObject.name,
            local.name, local.transform.position, inWorld.gameObject.name, inWorld.transform.position);

        RunAds();
        RunQueue();
    }

    static void RunAds()
    {
        // The screen is 1080 by 1920 pixels at 420 dpi. Its diagonal is about 2203 pixels, or
        // roughly 5.2 inches.
        Screen.dpi = 420;
        Screen.width = 1080;
        Screen.height = 1920;
        Console.WriteLine("Device: connected {0}, {1:F1} inches, tablet {2}", AdHelper.IsConnected(), AdHelper.GetScreenInchSize(), AdHelper.IsTablet());
        AdMobManager.onInterstitialReceivedEvent += () => Console.WriteLine("  interstitial received");
        AdMobManager.onInterstitialDismissedEvent += () => Console.WriteLine("  interstitial dismissed");
        AdMobManager.onRewardedVideoReceivedEvent += () => Console.WriteLine("  rewarded video received");
        AdMobManager.onRewardedVideoReceivedRewardEvent += () => Console.WriteLine("  reward earned");
        AdMobManager.onBannerReceivedEvent += () => Console.WriteLine("  banner received");

        IAdSetter ads = new AdMobWrapper();
        // The arguments are the app id, then the entry interstitial, in-game interstitial,
        // rewarded video, banner and an empty native unit id.
        ads.Init("ca-app-pub-1000000000000000~1", "ca-app-pub-1000000000000000/1", "ca-app-pub-1000000000000000/2",
            "ca-app-pub-1000000000000000/3", "ca-app-pub-1000000000000000/4", "");
        // Load callbacks are queued, not run at once, so frames must pass before the handlers
        // above print.
        FrameLoop.Run(0.1f);
        AdMobManager.Instance.MarkLoaderFinished();
        ads.LoadBanner();
        FrameLoop.Run(0.1f);
        Console.WriteLine("Banner visible: {0}", AdMobManager.Instance.IsBannerVisible());
        ads.HideBanner();
        Console.WriteLine("Banner visible after HideBanner: {0}", AdMobManager.Instance.IsBannerVisible());
        // A shown ad is spent, so its IsLoaded stays false until a new load succeeds.
        ads.ShowInterstitial();
        FrameLoop.Run(0.1f);
        ads.ShowRewardedVideo();
        // Three seconds of frames give the closed and reward callbacks, and any reloads, time to
        // be delivered.
        FrameLoop.Run(3);
        Console.WriteLine("Interstitial loaded again: {0}, rewarded video loaded again: {1}", ads.IsInterstitialLoaded(), ads.IsRewardedVideoLoaded());
    }

    static void RunQueue()
    {
        BlockingQueue<string> queue = new BlockingQueue<string>();
        ManualResetEvent shutdown = new ManualResetEvent(false);
        // The producer's final step sets this handle after its three messages.
        queue.SetShutdownWaitHandle(shutdown);
        Thread producer = new Thread(() =>
        {
            foreach (string message in new[] { "one", "two", "three" })
            {
                Thread.Sleep(20);
                queue.Enqueue(message);
            }
            Thread.Sleep(20);
            shutdown.Set();
        });
        producer.Start();
        string received;
        // The loop ends when Dequeue returns null, which here comes after the shutdown handle is
        // set.
        while ((received = queue.Dequeue()) != null)
            Console.WriteLine("Queue consumer got: {0}", received);
        // The join comes before Close, so the producer has finished enqueueing.
        producer.Join();
        queue.Close();
        Console.WriteLine("Queue closed after the shutdown handle was set");
    }
}
