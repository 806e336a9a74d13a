using System;
using UnityEngine;
using Xunit;

// The engine's scene and the game's flags are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts in an empty scene and leaves the game's flags as it found them.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        FrameLoop.ClearScene();
    }

    public void Dispose()
    {
        Global.playModeType = Global.PlayModeType.normal_race;
        Global.isVipMode = false;
        KIllSwitch.dailyUpdate = false;
        OneWheelDrivingButton.IsOnOneWheel = false;
        VipModeWindows.turnnsAmountLvl = 0;
    }
}
