/*
 * Drives scene 2 through the host's typed commands. One test saves two levels and reloads them
 * through the generated buttons. The other drags the ball into a pin and follows its fall, respawn
 * and rolling. Objects are fetched once and kept, so each later assertion reads what the game
 * changed on those same instances.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDemoTests : GameTest
{
    /// <summary>
    /// Grabs the ball with a left press and holds it against Pin1 for one second. The button stays
    /// down, so each caller decides when to release.
    /// </summary>
    private const string DragBallOntoPin = "point Ball\npress left\nframes 1\npoint Pin1\nwait 1\n";

    private static string[] LevelButtons()
    {
        // Collects the labels of every text under LevelButtons in hierarchy order, so an equality
        // check covers both which levels exist and their order.
        return Find("LevelButtons").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text).ToArray();
    }

    [Fact]
    public void SavedLevelsGetButtonsThatLoadThem()
    {
        Run("scene 2\nframes 1\nui Btn_SaveLevel\nframes 1");
        Assert.Equal(new[] { "Level1" }, LevelButtons());
        Pin pin = Get<Pin>("Pin1");

        // Level2 is saved after the ball has struck the pin, so it stores a nonzero hit count that
        // Level1, saved first, does not.
        Run(DragBallOntoPin + "release left\nwait 0.5\nui Dropdown_LevelName Level2\nui Btn_SaveLevel\nframes 1");
        int hits = pin.hits;
        Assert.True(hits > 0);
        Assert.Equal(new[] { "Level1", "Level2" }, LevelButtons());
        Assert.True(File.Exists(Path.Combine(SaveFolder, "levels", "Level2.json")));

        // The Pin fetched before loading is checked again, so loading a level must update that
        // same component: 0 hits for Level1, the saved count for Level2.
        Run("ui Level1");
        Assert.Equal(0, pin.hits);
        Run("wait 1\nui Level2");
        Assert.Equal(hits, pin.hits);
        Assert.InRange(Get<Rigidbody>("Ball").velocity.magnitude, 0f, 0.5f);
    }

    [Fact]
    public void PinsFlashWhenHitTheBallRollsAndRespawnsAndTheAnchorFollowsItsNode()
    {
        Run("scene 2\nframes 2");
        Assert.Equal(new Vector3(-2, 1, 2), Find("Anchor").transform.position);

        Run("point Ball\npress left\nframes 1");
        Rigidbody ball = Get<Rigidbody>("Ball");
        Assert.Same(ball, Get<ObjectMover>("Main Camera").movingRb);
        Run("point Pin1\nwait 1");
        Renderer pin = Get<Renderer>("Pin1");
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        pin.GetPropertyBlock(block);
        Assert.Equal(1, Get<Pin>("Pin1").hits);
        Assert.InRange(block.GetColor("_Color").r, 0f, 0.5f);

        Run("release left\nwait 2.5");
        pin.GetPropertyBlock(block);
        Assert.InRange(block.GetColor("_Color").r, 0.95f, 1f);
        // The ball has to fall below -9 within 120 frames and come back above -1 within 10 more,
        // at x and z within 0.01 of the origin.
        Until(() => ball.position.y < -9, 120);
        Until(() => ball.position.y > -1, 10);
        Assert.InRange(new Vector2(ball.position.x, ball.position.z).magnitude, 0f, 0.01f);

        // A Horizontal value of 1 moves the ball towards +x and -z, not along world x alone.
        Run("axis Horizontal 1\nframes 20");
        Assert.True(ball.position.x > 0.05f && ball.position.z < -0.05f);
    }
}
