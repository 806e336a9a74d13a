/*
 * Checks small scene scripts one by one on bare game objects: a material fade, the bay trigger
 * flag, a blinker, a timed camera cycle, floating score text, spawn helpers and a day page. Each
 * test builds only the objects it needs in the empty scene the base class gives. It then steps the
 * frame loop with fixed deltas, so expected values follow from rate times elapsed time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneScriptTests : SceneTest
{
    [Fact]
    public void AlphaDownFadesItsOwnMaterialTwoAlphaASecondDownToZero()
    {
        GameObject smoke = new GameObject("Smoke");
        Renderer renderer = smoke.AddComponent<Renderer>();
        Renderer other = new GameObject("Other").AddComponent<Renderer>();
        smoke.AddComponent<AlphaDown>();

        // Fading from 1 at two alpha a second gives 0.5 after 0.25 s. The other renderer is
        // untouched, so only the script's own object fades.
        FrameLoop.Run(0.25f, 0.05f);
        Assert.Equal(0.5f, renderer.material.color.a, 3);
        Assert.Equal(1f, other.material.color.a);
        FrameLoop.Run(1);
        // Alpha stops at zero instead of going negative.
        Assert.Equal(0f, renderer.material.color.a);
    }

    [Fact]
    public void BayFlagFollowsOnlyThePlayer()
    {
        // The flag starts true to show the script clears it on its first frame.
        BayController.s_InBay = true;
        GameObject bay = new GameObject("Bay");
        bay.AddComponent<BayController>();
        FrameLoop.Step(0.02f);
        Assert.False(BayController.s_InBay);

        Collider player = new GameObject("Car") { tag = "Player" }.AddComponent<Collider>();
        Collider rival = new GameObject("Rival") { tag = "Enemy" }.AddComponent<Collider>();
        // Only the collider tagged Player sets or clears the flag; the rival's enter and exit
        // change nothing.
        bay.SendMessage("OnTriggerEnter", rival);
        Assert.False(BayController.s_InBay);
        bay.SendMessage("OnTriggerEnter", player);
        Assert.True(BayController.s_InBay);
        bay.SendMessage("OnTriggerExit", rival);
        Assert.True(BayController.s_InBay);
        bay.SendMessage("OnTriggerExit", player);
        Assert.False(BayController.s_InBay);
    }

    [Fact]
    public void BlinkFlipsEveryTotalTimeCarryingTheLeftover()
    {
        GameObject lamp = new GameObject("Lamp");
        BlinkController blink = new GameObject("Blinker").AddComponent<BlinkController>();
        blink.totalTime = 0.5f;
        blink.gameObjects = new[] { lamp };

        // 0.375 s is short of 0.5, so no flip; the second step makes 0.75 s and flips once.
        FrameLoop.Step(0.375f);
        Assert.True(lamp.activeSelf);
        FrameLoop.Step(0.375f);
        Assert.False(lamp.activeSelf);
        // 0.25 s were left over, so 0.25 s more make the next flip.
        FrameLoop.Step(0.25f);
        Assert.True(lamp.activeSelf);
    }

    /// <summary>
    /// Names of the active cameras joined in array order, so "AB" means both are on.
    /// </summary>
    static string CamerasOn(Camera[] cameras)
    {
        return string.Concat(cameras.Where(c => c.gameObject.activeSelf).Select(c => c.gameObject.name));
    }

    [Fact]
    public void EachCameraStaysOnForItsOwnTimeThenTheFirstComesBackAndStays()
    {
        Camera[] cameras = { new GameObject("A").AddComponent<Camera>(), new GameObject("B").AddComponent<Camera>(), new GameObject("C").AddComponent<Camera>() };
        CameraController controller = new GameObject("Cameras").AddComponent<CameraController>();
        controller.Cameras = cameras;
        controller.Time = new float[] { 1, 2, 1 };

        // A stays on for 1 s, B for 2 s and C for 1 s. A then returns and is still the only one on
        // 6 s later, so the cycle does not repeat.
        FrameLoop.Run(1, 0.25f);
        Assert.Equal("A", CamerasOn(cameras));
        FrameLoop.Run(2, 0.25f);
        Assert.Equal("B", CamerasOn(cameras));
        FrameLoop.Run(1, 0.25f);
        Assert.Equal("C", CamerasOn(cameras));
        FrameLoop.Run(6, 0.25f);
        Assert.Equal("A", CamerasOn(cameras));
    }

    [Fact]
    public void CamerasDoNotSwitchWhenTheArraysDifferInLength()
    {
        Camera[] cameras = { new GameObject("A").AddComponent<Camera>(), new GameObject("B").AddComponent<Camera>() };
        CameraController controller = new GameObject("Cameras").AddComponent<CameraController>();
        controller.Cameras = cameras;
        controller.Time = new float[] { 1 };

        // With two cameras and one time, nothing is switched and both stay active.
        FrameLoop.Run(3, 0.25f);
        Assert.Equal("AB", CamerasOn(cameras));
    }

    /// <summary>
    /// A text rising 2 units a second with a 2 s life, its glyph renderer a child so the fade
    /// reaches it.
    /// </summary>
    static FloatingText Text(out Renderer renderer)
    {
        FloatingText text = new GameObject("+100").AddComponent<FloatingText>();
        renderer = new GameObject("Glyphs").AddComponent<Renderer>();
        renderer.transform.SetParent(text.transform);
        text.speed = 2;
        text.timeLife = 2;
        return text;
    }

    [Fact]
    public void FloatingTextRisesFadesInItsSecondHalfInItsColourAndDies()
    {
        // A GameController is present because the text follows its isPaused flag, as the next test
        // shows.
        new GameObject("Game").AddComponent<GameController>();
        Renderer renderer;
        FloatingText text = Text(out renderer);
        text.SetColor(new Color(1, 0, 0));

        // After 1 s it has risen 2 at full colour. Fading starts at half of its 2 s life, so 0.5 s
        // into the fade alpha is 0.5, and at 2 s the object is destroyed.
        FrameLoop.Run(1, 0.25f);
        Assert.Equal(2f, text.transform.position.y, 3);
        Assert.Equal(new Color(1, 0, 0, 1), renderer.material.color);
        FrameLoop.Run(0.5f, 0.25f);
        Assert.Equal(0.5f, renderer.material.color.a, 3);
        FrameLoop.Run(0.5f, 0.25f);
        Assert.False(text);
    }

    [Fact]
    public void FloatingTextHidesAndHoldsWhilePausedAndComesBack()
    {
        GameController game = new GameObject("Game").AddComponent<GameController>();
        Renderer renderer;
        FloatingText text = Text(out renderer);
        FrameLoop.Step(0.5f);

        // While paused, the renderer is off and the text neither rises nor dies, though 5 s pass
        // beyond its life. One unpaused step moves it from 1 to 2 and shows it.
        game.isPaused = true;
        FrameLoop.Run(5, 0.5f);
        Assert.False(renderer.enabled);
        Assert.Equal(1f, text.transform.position.y, 3);
        Assert.True(text);

        game.isPaused = false;
        FrameLoop.Step(0.5f);
        Assert.True(renderer.enabled);
        Assert.Equal(2f, text.transform.position.y, 3);
    }

    [Fact]
    public void CreationHelperSpawnsUnderAnAnchorOrInTheWorld()
    {
        Transform anchor = new GameObject("Anchor").transform;
        anchor.position = new Vector3(10, 0, 0);
        // The script gets a new object named after its type, parented to the anchor.
        BlinkController script = CreationHelper.SpawnScriptInstance<BlinkController>(anchor);
        Assert.Equal("BlinkController", script.gameObject.name);
        Assert.Same(anchor, script.transform.parent);

        GameObject prefab = new GameObject("Coin");
        prefab.AddComponent<Renderer>();
        // Makes the path resolve to this prefab for the spawn calls below.
        Resources.Register("Prefabs/Coin", prefab);
        // SpawnLocal clones the prefab and treats the offset as local to the anchor: (10,0,0) plus
        // (1,2,3) gives (11,2,3).
        GameObject local = CreationHelper.SpawnLocal("Prefabs/Coin", anchor, new Vector3(1, 2, 3));
        Assert.NotSame(prefab, local);
        Assert.Same(anchor, local.transform.parent);
        Assert.Equal(new Vector3(11, 2, 3), local.transform.position);

        // Spawn puts the clone at the given world position with no parent. SpawnLocal for a
        // component the prefab lacks gives null.
        Renderer inWorld = CreationHelper.Spawn<Renderer>("Prefabs/Coin", new Vector3(1, 2, 3));
        Assert.Null(inWorld.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), inWorld.transform.position);
        Assert.Null(CreationHelper.SpawnLocal<AlphaDown>(prefab, null));
    }

    [Fact]
    public void DayPaginationRunsWithoutTouchingItsReferences()
    {
        DayPagination day = new GameObject("Monday").AddComponent<DayPagination>();
        day.checkIcon = new GameObject("Check");
        // The check icon stays active after the script runs.
        FrameLoop.Run(0.1f);
        Assert.True(day.checkIcon.activeSelf);
    }
}
