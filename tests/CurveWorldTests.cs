using UnityEngine;
using Xunit;

public class CurveWorldTests : SceneTest
{
    // Row 0 always bends right (2..4) and down (-3..-1); row 1, for VIP turns level 3, always bends
    // left (-9..-8) and up (8..9). Both start after 1 s and wait 100 s between bends.
    const string Table =
        "id\tleft_chance\tright_chance\tstraight_chance\tup_chance\tdown_chance\tflat_chance\tmin_init_time\tmax_init_time\tmin_up_angle\tmax_up_angle\tmin_down_angle\tmax_down_angle\tmin_right_angle\tmax_right_angle\tmin_left_angle\tmax_left_angle\tmin_time_next\tmax_time_next\tbend_mod\tvip_turns_lvl\n" +
        "0\t0\t1\t0\t0\t1\t0\t1\t1\t8\t9\t-3\t-1\t2\t4\t-9\t-8\t100\t100\t1\t0\n" +
        "1\t1\t0\t0\t1\t0\t0\t1\t1\t8\t9\t-3\t-1\t2\t4\t-9\t-8\t100\t100\t1\t3\n";

    readonly GameController game;
    readonly CurveWorldManager world;

    public CurveWorldTests()
    {
        DemoScene.Load<InGameTSVManager>("Tables", tables =>
        {
            tables.cameraTable = new TextAsset("id\n0\n");
            tables.worldTable = new TextAsset(Table);
        });
        game = DemoScene.Race();
        world = CurveWorldManager.Instance ?? DemoScene.CurvedWorld();
    }

    [Fact]
    public void CurvingBendsWithinTheRowsRangesPacedBySpeedOnlyWhileTheRaceRuns()
    {
        world.ResetBend();
        game.playerObj.SpeedRatio = 0.5f;
        world.StartCurving();
        FrameLoop.Run(0.9f);
        Assert.Equal(Vector3.zero, world.CurrentBend);

        game.isPaused = true;
        FrameLoop.Run(2);
        Assert.Equal(Vector3.zero, world.CurrentBend);
        game.isPaused = false;

        // With a bend speed of 1, one running second at speed ratio 0.5 travels 0.5 of the bend,
        // less the frame whose step is set before the timer moves.
        FrameLoop.Run(1);
        Assert.Equal(0.49f, Vector3.Distance(Vector3.zero, world.CurrentBend), 2);

        FrameLoop.Run(20);
        Assert.InRange(world.CurrentBend.x, 2, 4);
        Assert.InRange(world.CurrentBend.y, -3, -1);
        world.StopAllCoroutines();
    }

    [Fact]
    public void VipModeBendsWithTheRowOfItsTurnsLevel()
    {
        Global.isVipMode = true;
        VipModeWindows.turnnsAmountLvl = 3;
        world.ResetBend();
        game.playerObj.SpeedRatio = 1;
        world.StartCurving();
        FrameLoop.Run(20);
        Assert.InRange(world.CurrentBend.x, -9, -8);
        Assert.InRange(world.CurrentBend.y, 8, 9);
        world.StopAllCoroutines();
    }

    [Fact]
    public void OnlyTheFirstManagerRegistersAndItOutlivesTheScene()
    {
        DemoScene.CurvedWorld();
        FrameLoop.ClearScene();
        Assert.Same(world, CurveWorldManager.Instance);
        Assert.True(world);
    }
}
