/*
 * Checks platforms. A moving platform carries a still player as its child and lets go when the
 * player runs or jumps. One-way platforms let the player jump up through them, land on them and
 * drop through both with S. The last test follows the chain of joined one-way platforms from one
 * to the next.
 */
using UnityEngine;
using Xunit;

public class PlatformTests
{
    Player player;
    MovingPlatform platform;
    OneWayPlatform left, right;

    void Moving()
    {
        Play.Scene(() =>
        {
            platform = Level.MovingPlatform(0, 4, 0);
            player = Level.Player(0, 1.2f);
        });
        // Fifty frames let the player land on the platform and become its child.
        Play.Frames(50);
    }

    [Fact]
    public void PlayerStandingStillRidesThePlatformBackAndForth()
    {
        Moving();
        Assert.Same(platform.transform, player.transform.parent);
        Assert.Equal(2, platform.transform.position.x, 0.1);
        Assert.Equal(platform.transform.position.x, player.transform.position.x, 0.1);

        Play.Frames(75);
        Assert.Equal(3, platform.transform.position.x, 0.15);
        Assert.Same(platform.transform, player.transform.parent);
        Assert.Equal(platform.transform.position.x, player.transform.position.x, 0.1);
    }

    [Fact]
    public void MovingOrLeavingThePlatformLetsGo()
    {
        Moving();
        // Running for two frames unparents the player, standing still reparents it, and jumping
        // unparents it again.
        Play.Frames(2, KeyCode.D);
        Assert.Null(player.transform.parent);
        Play.Frames(5);
        Assert.Same(platform.transform, player.transform.parent);
        Play.Frames(10, KeyCode.Space);
        Assert.Null(player.transform.parent);
    }

    void OneWay(float x)
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 40, 2);
            left = Level.OneWayPlatform(0, 2.6f);
            right = Level.OneWayPlatform(2.6f, 2.6f);
            player = Level.Player(x, 1);
        });
        // The player settles for 2 frames, holds Space for 20 and then has 40 frames to land, on
        // the platforms at y 3.7 in the first test.
        Play.Frames(2);
        Play.Frames(20, KeyCode.Space);
        Play.Frames(40);
    }

    /// <summary>
    /// This tests the player layer's bit in the effector's colliderMask. Pressing S clears the bit
    /// on both joined platforms, and landing on the ground sets it again.
    /// </summary>
    static bool Holds(OneWayPlatform platform)
    {
        return (platform.GetComponent<PlatformEffector2D>().colliderMask & Level.PlayerMask) != 0;
    }

    [Fact]
    public void PlayerJumpsUpThroughLandsDropsThroughBothWithSAndLandsAgain()
    {
        OneWay(0.5f);
        Assert.Equal(3.7, player.transform.position.y, 0.05);

        Play.Frames(3, KeyCode.S);
        Assert.False(Holds(left) || Holds(right));
        Play.Frames(40);
        Assert.Equal(1, player.transform.position.y, 0.05);
        Assert.True(Holds(left) && Holds(right));

        Play.Frames(20, KeyCode.Space);
        Play.Frames(40);
        Assert.Equal(3.7, player.transform.position.y, 0.05);
    }

    [Fact]
    public void FindTouchingFollowsTheJoinedPlatformsOneWay()
    {
        // At x 2.6 the player stands only on the right platform. From the left platform, a search
        // to the right reaches it, but a search to the left does not.
        OneWay(2.6f);
        Assert.True(right.playerTouching);
        Assert.False(left.playerTouching);
        Assert.True(left.FindTouching(left, OneWayPlatform.Direction.Right));
        Assert.False(left.FindTouching(left, OneWayPlatform.Direction.Left));
    }
}
