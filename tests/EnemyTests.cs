/*
 * Checks the patrolling enemy in scenes built with the Level helpers and advanced with Play, frame
 * by frame: turning at drops and walls, the alert and then the charge when the player is ahead,
 * the shortest attack, and touching it against stomping on it. Each test rebuilds the scene, so
 * the shared fields point at that test's objects.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    Player player;
    PatrollingEnemy enemy;

    Animator Animator => enemy.GetComponent<Animator>();
    Rigidbody2D Body => enemy.GetComponent<Rigidbody2D>();

    // The enemy stopped at the right end of a ground from -5 to 5, the player at (x, y).
    void AtTheDrop(float x, float y)
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 10, 2);
            enemy = Level.Enemy(4.5f, 0.5f);
            player = Level.Player(x, y);
        });
    }

    [Fact]
    public void PatrolStopsAtTheDropWaitsTurnsAndWalksBack()
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 10, 2);
            enemy = Level.Enemy(0, 0.5f);
            player = Level.Player(-30, 1);
        });
        // Ten frames are enough for the enemy to reach its patrol speed of 2 to the right.
        Play.Frames(10);
        Assert.Equal(2, Body.velocity.x, 0.01);
        int walked = 0, waited = 0;
        // This counts the frames until the enemy stops at the drop, then the frames until its
        // scale flips, and each loop ends at 200 so that a stuck enemy cannot hang it. A wait of
        // 48 to 52 frames of 0.02 seconds is about one second.
        for (; Body.velocity.x > 0 && walked < 200; walked++)
            Play.Frames(1);
        for (; enemy.transform.localScale.x > 0 && waited < 200; waited++)
            Play.Frames(1);
        // The stop falls between 4 and 4.5, inside the ground's right edge at 5.
        Assert.InRange(enemy.transform.position.x, 4, 4.5);
        Assert.InRange(waited, 48, 52);
        Play.Frames(5);
        Assert.Equal(-2, Body.velocity.x, 0.01);
    }

    [Fact]
    public void SteepWallTurnsIt()
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 10, 2);
            // This wall spans x 3 to 4 and y -1 to 3, so it stands in the enemy's path to the
            // right.
            Level.Box(3.5f, 1, 1, 4);
            enemy = Level.Enemy(0, 0.5f);
            player = Level.Player(-30, 1);
        });
        Play.Frames(150);
        Assert.True(enemy.transform.localScale.x < 0);
        Assert.Equal(-2, Body.velocity.x, 0.01);
    }

    // The enemy on a ground from -10 to 0, the player beyond a drop on a ground from 2 to 8.
    void AcrossTheDrop()
    {
        Play.Scene(() =>
        {
            Level.Box(-5, -1, 10, 2);
            Level.Box(5, -1, 6, 2);
            enemy = Level.Enemy(-2, 0.5f);
            player = Level.Player(2.5f, 1);
        });
    }

    [Fact]
    public void PlayerAheadIsChargedAfterTheAlertUntilGone()
    {
        AcrossTheDrop();
        // The player is 4.5 to the right across the drop. By frame 3 the enemy is alerted and
        // stands still, and by frame 30 it charges at 4, twice its patrol speed.
        Play.Frames(3);
        Assert.True(Animator.GetBool("Alerted"));
        Assert.Equal(0, Body.velocity.x);
        Play.Frames(27);
        Assert.True(Animator.GetBool("Attack"));
        Assert.False(Animator.GetBool("Alerted"));
        Assert.Equal(4, Body.velocity.x, 0.01);
        Play.Frames(80);
        Assert.True(Animator.GetBool("Attack"));

        // Holding D for 30 frames carries the player off, and the attack ends.
        Play.Frames(30, KeyCode.D);
        Assert.False(Animator.GetBool("Attack"));

        Play.Scene(() =>
        {
            Level.Box(0, -1, 40, 2);
            enemy = Level.Enemy(0, 0.5f);
            // The player stands 3 behind the enemy and is never noticed, so the enemy sees only
            // forward.
            player = Level.Player(-3, 1);
        });
        Play.Frames(30);
        Assert.False(Animator.GetBool("Alerted"));
    }

    [Fact]
    public void AttackLastsMinAttackTimeWithNoPlayerAhead()
    {
        AcrossTheDrop();
        // The player runs away first, so the count measures only the shortest attack: 49 to 52
        // frames, about one second.
        Play.Frames(25, KeyCode.D);
        int attacking = 0;
        for (int i = 0; i < 200; i++)
        {
            Play.Frames(1);
            attacking += Animator.GetBool("Attack") ? 1 : 0;
        }
        Assert.InRange(attacking, 49, 52);
    }

    [Fact]
    public void TouchingItsBodyCostsAHeart()
    {
        // The player at x 3.8 is beside the enemy at 4.5, so the two touch within two frames.
        AtTheDrop(3.8f, 1);
        Play.Frames(2);
        Assert.Equal(1, Level.HeartsLost());
    }

    [Fact]
    public void FallingAgainstItsSideHurtsBeforeTheFeetLand()
    {
        AtTheDrop(3.6f, 3);
        // The loop ends at the first of three events: the feet land, a heart is lost, or 60 frames
        // pass. The hurt must come while the feet are still null.
        for (int i = 0; i < 60 && player.playerInteraction.feetInteraction == null && Level.HeartsLost() == 0; i++)
            Play.Frames(1);
        Assert.Equal(1, Level.HeartsLost());
        Assert.Null(player.playerInteraction.feetInteraction);
    }

    [Fact]
    public void StompKillsItBouncesThePlayerAndHurtsNoMore()
    {
        AtTheDrop(4.5f, 4);
        for (int i = 0; i < 100 && !Animator.GetBool("Dead"); i++)
            Play.Frames(1);
        Assert.Equal(0, Body.velocity.x);
        Assert.True(player.rb.velocity.y > 0);

        // Once the enemy is dead, moving onto it costs no heart, and 30 frames later it has been
        // destroyed.
        player.transform.position = enemy.transform.position;
        Play.Frames(5);
        Assert.Equal(0, Level.HeartsLost());
        Play.Frames(25);
        Assert.False(enemy);
    }
}
