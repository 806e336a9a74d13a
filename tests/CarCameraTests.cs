/*
 * Checks the chase camera in a demo race: police light flares, start placement, the slide, shake
 * and roll that Accelerate and Turn apply, the timed stand blend, and the crash animation with its
 * sounds. The constructor loads the tables, starts a race, and takes its chase camera and the
 * ShakeCam on the player's camera holder. Tests set static flags such as the car id; the base
 * class's Dispose resets the play mode, the daily update flag and the one-wheel flag, but not the
 * car id.
 */
using System.Linq;
using UnityEngine;
using VacuumShaders.CurvedWorld;
using Xunit;

public class CarCameraTests : SceneTest
{
    readonly GameController game;
    readonly CarCamera camera;
    readonly ShakeCam shake;

    public CarCameraTests()
    {
        DemoScene.Tables();
        game = DemoScene.Race();
        camera = DemoScene.ChaseCamera();
        shake = game.playerObj.cameraHolder.GetComponent<ShakeCam>();
    }

    [Theory]
    [InlineData(Global.PlayModeType.normal_race, false, "Police", false)]
    [InlineData(Global.PlayModeType.daily_race, false, "Taxi", true)]
    [InlineData(Global.PlayModeType.daily_race, true, "Police", true)]
    [InlineData(Global.PlayModeType.daily_race, true, "Taxi", false)]
    public void PoliceLightsShowOnlyInADailyRaceAndWithTheDailyUpdateOnlyForThePoliceCar(Global.PlayModeType mode, bool dailyUpdate, string questCar, bool on)
    {
        // Per the four rows, flares need a daily race. With the daily update off they showed for
        // the taxi quest car; with it on, only for the police car.
        Global.playModeType = mode;
        KIllSwitch.dailyUpdate = dailyUpdate;
        DailyQuestsManager.missions = new[] { new DailyQuestMissionInfo { carId = questCar } };
        // Reuses the manager that outlives an earlier test's scene, or creates one if none exists.
        CurveWorldManager world = CurveWorldManager.Instance ?? DemoScene.CurvedWorld();

        // One frame lets the camera apply the flags and register itself as the curved world's
        // pivot.
        FrameLoop.Step(0.02f);
        Assert.Equal(on, camera.transform.Find("PoliceLightFlares").gameObject.activeSelf);
        Assert.Same(camera.transform, world.GetComponent<CurvedWorld_Controller>().pivotPoint);
    }

    [Fact]
    public void StartCameraTakesTheCarsTuningAndHangsUnderTheCameraHolder()
    {
        game.playerObj.transform.position = new Vector3(3, 1, 7);
        camera.targetTrans = game.playerObj.transform;
        camera.SetStartValues();
        // A target at (3,1,7) puts the camera at (3,3,0), yawed 90 and pitched -5.
        Assert.Equal(new Vector3(3, 3, 0), camera.transform.position);
        Assert.Equal(new Vector3(-5, 90, 0), camera.transform.eulerAngles);

        // StartCamera parents the camera under the holder at the starting offset and rotation and
        // picks Dual shake noise.
        PlayerCarControl.carID = 2;
        camera.StartCamera();
        Assert.Same(game.playerObj.cameraHolder, camera.transform.parent);
        Assert.Equal(camera.cameraDeltaStarting, camera.transform.localPosition);
        Assert.Equal(camera.cameraRotationStarting, camera.transform.localEulerAngles);
        Assert.Equal(ShakeCam.NoiseType.Dual, shake.type);
        // Car 2's braking move in the shipped table is 0.4.
        camera.Accelerate(-1);
        Assert.Equal(-0.4f, camera.transform.localPosition.z, 4);
    }

    [Fact]
    public void AccelerateAndTurnSlideShakeAndRollButNotSlideOnOneWheel()
    {
        PlayerCarControl.carID = 1;
        camera.StartCamera();
        game.playerObj.SpeedRatio = 0.5f;

        // For car 1, full throttle moves it forward 0.2 and braking back 0.3. Throttle also sets a
        // rotation shake of 2.5 on each axis and a position shake x of 0.075.
        camera.Accelerate(1);
        Assert.Equal(0.2f, camera.transform.localPosition.z, 4);
        Assert.Equal(new Vector3(2.5f, 2.5f, 2.5f), shake.rotationShakeRange);
        Assert.Equal(0.075f, shake.positionShakeRange.x, 4);
        camera.Accelerate(-1);
        Assert.Equal(-0.3f, camera.transform.localPosition.z, 4);

        // Roll: turn x max angle 6 x curve 0.6 at speed ratio 0.5.
        camera.Turn(0.5f);
        Assert.Equal(1.8f, camera.transform.localEulerAngles.z, 4);
        // The sideways slide for this half turn is 0.075.
        Assert.Equal(0.075f, camera.transform.localPosition.x, 4);

        // On one wheel the roll still follows the turn (1 x 6 x 0.6 = 3.6), but x and z keep their
        // last values, so turning and accelerating no longer slide the camera.
        OneWheelDrivingButton.IsOnOneWheel = true;
        camera.Turn(1);
        camera.Accelerate(1);
        Assert.Equal(3.6f, camera.transform.localEulerAngles.z, 4);
        Assert.Equal(new Vector3(0.075f, 2, -0.3f), camera.transform.localPosition);
    }

    [Fact]
    public void StandBlendsUpAndDownNotCountingPausedFramesAndReversesMidway()
    {
        camera.StartCamera();
        camera.Stand(true);
        FrameLoop.Run(0.75f, 0.25f);
        // Half of the 1.5 s rise: halfway from (0,2,-5) to (0,4,-3).
        Assert.Equal(3f, camera.transform.localPosition.y, 3);

        // Frames while paused do not advance the blend.
        game.isPaused = true;
        FrameLoop.Run(1, 0.25f);
        Assert.Equal(3f, camera.transform.localPosition.y, 3);
        game.isPaused = false;

        // Reversing at y 3 starts the fall from there. A linear fall of the full 2 units over
        // 1.333 s drops 0.5 in a quarter of that time, giving 2.5.
        camera.Stand(false);
        FrameLoop.Step(1.333f / 4);
        Assert.Equal(2.5f, camera.transform.localPosition.y, 3);
    }

    [Fact]
    public void CrashStopsTheSoundsPlaysItsClipLandsLaterAndIsIgnoredWhilePlaying()
    {
        camera.StartCamera();
        SoundManager.instance.hornSource.Play();
        Animation animation = camera.GetComponent<Animation>();

        // The second crash arrives while the first animation plays and is ignored.
        camera.Crash(CarCamera.CrashDirection.Crash_Left);
        camera.Crash(CarCamera.CrashDirection.Crash_Right);
        Assert.True(animation.IsPlaying("Crash_Left"));
        Assert.False(SoundManager.instance.hornSource.isPlaying);
        Assert.False(EngineSoundController.instance.engineSource.isPlaying);
        Assert.Equal(ShakeCam.NoiseType.None, shake.type);
        // Only the crash clip plays at first; the landing clip follows between 1.3 and 1.4 s
        // later.
        Assert.Equal(new[] { "crash" }, SoundManager.instance.effectsSource.played.Select(c => c.name));

        FrameLoop.Run(1.3f);
        Assert.Single(SoundManager.instance.effectsSource.played);
        FrameLoop.Run(0.1f);
        Assert.Equal(new[] { "crash", "crash_landing" }, SoundManager.instance.effectsSource.played.Select(c => c.name));

        // After StopAnimation, a new crash is accepted and plays its own direction's clip.
        camera.StopAnimation();
        Assert.False(animation.isPlaying);
        camera.Crash(CarCamera.CrashDirection.Crash_Right);
        Assert.True(animation.IsPlaying("Crash_Right"));
    }
}
