/*
 * Runs the Sandbox scene and checks keyboard steering, dragging and the opening fade by reading
 * object positions, rotations and the fade image's alpha.
 */
using UnityEngine;
using Xunit;

public class SandboxTests
{
    static Transform Find(string name) { return GameObject.Find(name).transform; }

    [Fact]
    public void KeysSteerThePilotAndDragsMoveTheirObjects()
    {
        Play.Launch("Sandbox");
        // W held for 1 s moves the pilot above y 400; A then turns it, and D held for half as long
        // turns it partly back.
        Play.Do("key W 1");
        Assert.True(Find("Pilot").position.y > 400);
        Play.Do("key A 0.5");
        Assert.InRange(Find("Pilot").eulerAngles.z, 20, 90);
        Play.Do("key D 0.25");
        Assert.InRange(Find("Pilot").eulerAngles.z, 5, 60);
        // Only the object under the drag's start point moves: the first drag carries Draggable to
        // the release point, and the second shifts Mover by 50 and leaves Draggable alone.
        Play.Do("drag 300 500 400 450");
        Assert.Equal(400, Find("Draggable").position.x, 0);
        Assert.Equal(450, Find("Draggable").position.y, 0);
        Assert.Equal(1000, Find("Mover").position.x, 0);
        Play.Do("drag 800 650 850 650");
        Assert.Equal(400, Find("Draggable").position.x, 0);
        Assert.Equal(1050, Find("Mover").position.x, 0);
        Assert.Null(GameObject.Find("Fade"));
    }

    [Fact]
    public void TheFadeFadesThenRemovesItself()
    {
        Play.Launch("Sandbox");
        var image = GameObject.Find("Fade").GetComponent<UnityEngine.UI.Image>();
        // Alpha falls over about half a second, and the object removes itself between 0.55 and
        // 0.65 s.
        Play.Do("wait 0.15");
        Assert.InRange(image.canvasRenderer.GetAlpha(), 0.5f, 0.99f);
        Play.Do("wait 0.4");
        Assert.NotNull(GameObject.Find("Fade"));
        Assert.InRange(image.canvasRenderer.GetAlpha(), 0, 0.2f);
        Play.Do("wait 0.1");
        Assert.Null(GameObject.Find("Fade"));
    }
}
