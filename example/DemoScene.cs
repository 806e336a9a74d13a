/*
 * Builds the race's objects in code. Load makes a GameObject, keeps it inactive while it adds the
 * component and lets the caller set fields, then activates it so the component's Awake runs with
 * those fields in place. Tables, Race, CurvedWorld and ChaseCamera each assemble one part of the
 * scene this way. Race creates the car before the GameController so the controller can be handed
 * it. Tables reads its two tab-separated files from a Data folder next to the program.
 */
using System;
using System.IO;
using UnityEngine;
using VacuumShaders.CurvedWorld;

/// <summary>
/// Builds the game's objects in code with their fields set, as Unity loads them from a scene:
/// each object is filled in while inactive and then activated, so its Awake sees its fields.
/// </summary>
public static class DemoScene
{
    /// <summary>
    /// The component comes back already active. When fields is null it keeps only its defaults.
    /// </summary>
    public static T Load<T>(string name, Action<T> fields = null) where T : Component
    {
        GameObject go = new GameObject(name);
        // An inactive object defers Awake, so the component's Awake does not run on the
        // AddComponent below.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (fields != null)
            fields(component);
        // Activating here runs Awake. For example, the shown managers set their static instance at
        // this point.
        go.SetActive(true);
        return component;
    }

    public static InGameTSVManager Tables()
    {
        return Load<InGameTSVManager>("InGameTSVManager", tables =>
        {
            // InGameTSVManager parses both tables in its Awake, so they must be assigned in this
            // callback. A missing file already throws in Table below.
            tables.cameraTable = Table("CameraTuning.tsv");
            tables.worldTable = Table("WorldBending.tsv");
        });
    }

    static TextAsset Table(string file)
    {
        // For example, "CameraTuning.tsv" resolves to BaseDirectory/Data/CameraTuning.tsv.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }

    /// <summary>The race: the player's car with its shaking camera holder, the controller and the sounds.</summary>
    public static GameController Race()
    {
        GameObject player = new GameObject("Player") { tag = "Player" };
        // Program later passes this Collider to the bay's trigger messages.
        player.AddComponent<Collider>();
        Transform holder = new GameObject("CameraHolder").transform;
        // The holder becomes a child of the player, so it moves with the car while ShakeCam
        // offsets it locally.
        holder.SetParent(player.transform);
        holder.gameObject.AddComponent<ShakeCam>();
        PlayerCarControl car = player.AddComponent<PlayerCarControl>();
        car.cameraHolder = holder;
        car.isMoving = true;
        // Half of top speed, since SpeedRatio runs from 0 to 1.
        car.SpeedRatio = 0.5f;

        Load<SoundManager>("SoundManager", sounds =>
        {
            // Two sources keep the looping horn apart from the one-shot crash sounds.
            sounds.hornSource = sounds.gameObject.AddComponent<AudioSource>();
            sounds.effectsSource = sounds.gameObject.AddComponent<AudioSource>();
            sounds.crashClip = new AudioClip { name = "crash" };
            sounds.crashLandingClip = new AudioClip { name = "crash_landing" };
        });
        Load<EngineSoundController>("EngineSound", engine =>
        {
            engine.engineSource = engine.gameObject.AddComponent<AudioSource>();
            engine.engineSource.clip = new AudioClip { name = "engine" };
            // The engine is playing from the start, so Program's crash print can show whether it
            // was stopped.
            engine.engineSource.Play();
        });
        return Load<GameController>("GameController", game =>
        {
            // The car is built above, before this, so the controller's Awake already sees
            // playerObj.
            game.playerObj = car;
            game.gameReady = true;
        });
    }

    public static CurveWorldManager CurvedWorld()
    {
        // The CurvedWorld_Controller sits on the same object as the manager. Program reads its
        // pivotPoint from there.
        return Load<CurveWorldManager>("CurvedWorld", world => world.gameObject.AddComponent<CurvedWorld_Controller>());
    }

    /// <summary>The chase camera with its police light flares and its two crash clips of 2 s.</summary>
    public static CarCamera ChaseCamera()
    {
        return Load<CarCamera>("CarCamera", camera =>
        {
            // Program finds this child by the name "PoliceLightFlares" and prints whether it is
            // active.
            new GameObject("PoliceLightFlares").transform.SetParent(camera.transform);
            Animation animation = camera.gameObject.AddComponent<Animation>();
            // The clip names match the CrashDirection members, and Program crashes with
            // Crash_Left.
            animation.AddClip(new AnimationClip { length = 2 }, "Crash_Right");
            animation.AddClip(new AnimationClip { length = 2 }, "Crash_Left");
            // These two fields are set by name rather than assigned directly.
            FrameLoop.SetSerializedField(camera, "_Animation", animation);
            // The turn curve rises from 0.2 at 0 to 1 at 1, while the plain curve below is linear.
            FrameLoop.SetSerializedField(camera, "_TurnRotation", new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(1, 1)));
            camera.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            camera.cameraDeltaStarting = new Vector3(0, 2, -5);
            camera.cameraRotationStarting = new Vector3(10, 0, 0);
            camera.cameraDelta = new Vector3(0, 4, -3);
        });
    }
}
