/*
 * Checks the player's controls and contacts on flat ground, a ramp and adjoining boxes: running
 * and facing with A and D, tap and held jumps, following the ramp's slope while swapping friction
 * materials, and the body-part contacts that set and clear feetInteraction, rightInteraction and
 * InteractingWith.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    Player player;
    BoxCollider2D ground;

    Animator Animator => player.GetComponent<Animator>();

    void Flat()
    {
        Play.Scene(() =>
        {
            ground = Level.Box(0, -1, 40, 2);
            player = Level.Player(0, 1);
        });
    }

    [Fact]
    public void AAndDRunThePlayerFacingTheWayItRuns()
    {
        Flat();
        Play.Frames(20, KeyCode.D);
        Assert.True(player.transform.position.x > 2);
        Assert.True(player.transform.localScale.x > 0);
        // Speed is 40 while running and drops to 0 one frame after the key is released.
        Assert.Equal(40, Animator.GetFloat("Speed"));

        Play.Frames(40, KeyCode.A);
        Assert.True(player.transform.position.x < 0);
        Assert.True(player.transform.localScale.x < 0);
        Play.Frames(1);
        Assert.Equal(0, Animator.GetFloat("Speed"));
    }

    // Steps until the player falls and returns the highest point it reached.
    float Rise()
    {
        float peak = 0;
        // The cap of 100 frames keeps the loop from running forever if isFalling never becomes
        // true.
        for (int i = 0; i < 100 && !Animator.GetBool("isFalling"); i++)
        {
            Play.Frames(1);
            peak = System.Math.Max(peak, player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void SpaceJumpsFromTheGroundHigherWhileHeldAndLands()
    {
        Flat();
        Play.Frames(5);
        Play.Frames(1, KeyCode.Space);
        Assert.True(Animator.GetBool("isJumping"));
        float tapped = Rise();
        Assert.True(Animator.GetBool("isFalling"));

        // Pressing Space again in the air gives no lift: the velocity stays downward.
        Play.Frames(1, KeyCode.Space);
        Assert.True(player.rb.velocity.y < 0);
        Play.Frames(60);
        Assert.False(Animator.GetBool("isFalling"));
        Assert.Equal(1, player.transform.position.y, 2);

        // Holding Space for 20 frames must rise more than 0.5 above the tapped jump's peak.
        Play.Frames(20, KeyCode.Space);
        Assert.True(Rise() > tapped + 0.5f);
    }

    [Fact]
    public void OnTheRampThePlayerAndTheEnemyFollowTheSurface()
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 40, 2);
            Level.Ramp(2, -0.05f, 10, 3);
            player = Level.Player(0, 1);
        });
        // The expected slope is 3.05 / 8 ≈ 0.381, checked against the velocity's y / x.
        float slope = 3.05f / 8;
        Play.Frames(40, KeyCode.D);
        Assert.Equal(slope, player.rb.velocity.y / player.rb.velocity.x, 2);
        // While running the player uses noFriction, and 5 frames after release it uses
        // fullFriction, which holds it within 0.3 of its place over 50 frames.
        Assert.Equal("noFriction", player.rb.sharedMaterial.name);
        Play.Frames(5);
        Assert.Equal("fullFriction", player.rb.sharedMaterial.name);
        float x = player.transform.position.x;
        Play.Frames(50);
        Assert.Equal(x, player.transform.position.x, 0.3);

        Rigidbody2D enemy = null;
        Play.Scene(() =>
        {
            Level.Box(0, -1, 40, 2);
            Level.Ramp(2, -0.05f, 10, 3);
            player = Level.Player(-10, 1);
            enemy = Level.Enemy(0, 0.5f).GetComponent<Rigidbody2D>();
        });
        Play.Frames(150);
        Assert.True(enemy.transform.position.y > 1);
        Assert.Equal(slope, enemy.velocity.y / enemy.velocity.x, 2);
        // Here cos(atan(0.381)) ≈ 0.934, so an x velocity near 1.87 means a speed of 2 along the
        // surface.
        Assert.Equal(2, enemy.velocity.x / System.MathF.Cos(System.MathF.Atan(slope)), 0.1);
    }

    [Fact]
    public void BodyPartsReportWhatTheyTouchAndClearOnExit()
    {
        BoxCollider2D wall = null;
        Play.Scene(() =>
        {
            ground = Level.Box(0, -1, 40, 2);
            // The wall's left face is at x 0.55, against the player's right side.
            wall = Level.Box(1.05f, 1, 1, 2);
            player = Level.Player(0, 1);
        });
        PlayerInteraction interaction = player.playerInteraction;
        Play.Frames(2);
        Assert.Same(ground, interaction.feetInteraction.Other);
        Assert.Same(wall, interaction.rightInteraction.Other);
        Assert.True(interaction.InteractingWith(wall));

        // After 25 frames of jumping the player touches nothing, so every part reads null or
        // false.
        Play.Frames(25, KeyCode.Space);
        Assert.Null(interaction.feetInteraction);
        Assert.Null(interaction.rightInteraction);
        Assert.False(interaction.InteractingWith(ground));
        Assert.False(interaction.InteractingWith(wall));

        // Feet that walk from one box onto the next keep the next.
        BoxCollider2D next = null;
        Play.Scene(() =>
        {
            // These boxes meet at x 0: the first spans -2 to 0 and the next 0 to 10.
            ground = Level.Box(-1, -1, 2, 2);
            next = Level.Box(5, -1, 10, 2);
            player = Level.Player(-0.5f, 1);
        });
        Play.Frames(20, KeyCode.D);
        Assert.Same(next, player.playerInteraction.feetInteraction.Other);
    }
}
