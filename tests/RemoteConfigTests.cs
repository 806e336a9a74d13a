/*
 * Checks how the game's remote config component copies fetched values into its static fields and
 * passes the rubber-banding stages to the table manager, and that a failed fetch changes nothing.
 * The server is a temp file whose path reaches the Firebase remote config library through an
 * environment variable; deleting the file makes the fetch fail. Frames run under an inline task
 * scheduler, so the fetch's continuations finish before the call returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : SceneTest
{
    /// <summary>Runs task continuations at once, so the fetch has ended when a call returns.</summary>
    class InlineScheduler : TaskScheduler
    {
        protected override void QueueTask(Task task) { TryExecuteTask(task); }
        protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return TryExecuteTask(task); }
        protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
    }

    static void RunInline(Action action)
    {
        // Waits on a task run by the inline scheduler; continuations queued through the current
        // scheduler run on this thread before Wait returns.
        Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, new InlineScheduler()).Wait();
    }

    readonly FirebaseRemoteConfig remoteConfig;
    readonly string server = Path.GetTempFileName();

    public RemoteConfigTests()
    {
        DemoScene.Tables();
        remoteConfig = DemoScene.Load<FirebaseRemoteConfig>("FirebaseRemoteConfig");
        Environment.SetEnvironmentVariable(Firebase.RemoteConfig.FirebaseRemoteConfig.ServerFileVariable, server);
    }

    [Fact]
    public void AFetchCopiesTheValuesAndHandsTheStagesOn()
    {
        File.WriteAllText(server, "{\"rubber_banding_stages\": \"0.1;0.2;0.3\", \"skip_stage_cost\": 25.9, \"first_moto_slow\": 0.5, \"tut_case_fixed\": \"2;4;6\"}");
        RunInline(() => FrameLoop.Step(0.02f));

        Assert.Equal("0.1;0.2;0.3", FirebaseRemoteConfig.rubber_banding_stages);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, InGameTSVManager.instance.rubberBandingStages);
        // 25.9 is stored as 25, so the fractional part is dropped, not rounded.
        Assert.Equal(25, FirebaseRemoteConfig.skip_stage_cost);
        Assert.Equal(0.5f, FirebaseRemoteConfig.first_moto_slow);
        Assert.Equal("2;4;6", FirebaseRemoteConfig.tut_case_fixed);
    }

    [Fact]
    public void AFailedFetchKeepsThePreviousValues()
    {
        File.Delete(server);
        // These values, set before the failed fetch, must survive it.
        FirebaseRemoteConfig.skip_stage_cost = 12;
        FirebaseRemoteConfig.rubber_banding_stages = "1;2;3";
        RunInline(() => FrameLoop.Step(0.02f));

        Assert.Equal(Firebase.RemoteConfig.LastFetchStatus.Failure, Firebase.RemoteConfig.FirebaseRemoteConfig.Info.LastFetchStatus);
        Assert.Equal(12, FirebaseRemoteConfig.skip_stage_cost);
        Assert.Equal("1;2;3", FirebaseRemoteConfig.rubber_banding_stages);
    }

    [Fact]
    public void TestKeepsFirstMotoSlowWhenTheServerLacksIt()
    {
        File.WriteAllText(server, "{\"first_moto_slow\": 0.7}");
        RunInline(() => FrameLoop.Step(0.02f));
        Assert.Equal(0.7f, FirebaseRemoteConfig.first_moto_slow);

        File.WriteAllText(server, "{\"skip_stage_cost\": 30}");
        // test fetches again; first_moto_slow keeps 0.7 when the new server data lacks it.
        RunInline(remoteConfig.test);
        Assert.Equal(30, FirebaseRemoteConfig.skip_stage_cost);
        Assert.Equal(0.7f, FirebaseRemoteConfig.first_moto_slow);
    }
}
