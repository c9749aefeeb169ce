/*
 * Checks hearts and game over. A spike costs a heart and is followed by a flashing spell of
 * invincibility, and a heart's hit animation stops time while it plays. The third hit, or the
 * killzone, shows the game over screen, and a new key press reloads the scene. The last test
 * checks the stats tester's health arithmetic.
 */
using UnityEngine;
using Xunit;

public class HealthTests
{
    Player player;

    // The player standing in a spike on flat ground.
    void Spiked()
    {
        Play.Scene(() =>
        {
            Level.Box(0, -1, 40, 2);
            player = Level.Player(0, 1);
            Level.Spike(0.9f, 0);
            Level.GameManager();
        });
    }

    [Fact]
    public void SpikeCostsAHeartThenFlashesInvincibleThenHurtsAgain()
    {
        Spiked();
        // The first heart goes within 2 frames. Over frames 28 to 117 the sprite's alpha reaches
        // both 0 and 1 with no new loss, and by frame 129 the invincibility has ended and the
        // second heart goes.
        Play.Frames(2);
        Assert.Equal(1, Level.HeartsLost());
        Play.Frames(25);
        bool hidden = false, shown = false;
        for (int i = 0; i < 90; i++)
        {
            Play.Frames(1);
            hidden |= player.spriteRenderer.color.a == 0;
            shown |= player.spriteRenderer.color.a == 1;
        }
        Assert.True(hidden && shown);
        Assert.Equal(1, Level.HeartsLost());
        Play.Frames(12);
        Assert.Equal(2, Level.HeartsLost());
    }

    [Fact]
    public void HeartHitStopsTimeUntilItsAnimationEnds()
    {
        GameObject heart = null;
        Play.Scene(() => heart = Level.Heart(0));
        // Setting HitTrigger stops time at once, and it starts again only on the 25th frame.
        heart.GetComponent<Animator>().SetFloat("HitTrigger", 1);
        Assert.Equal(0, Time.timeScale);
        Play.Frames(24);
        Assert.Equal(0, Time.timeScale);
        Play.Frames(1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ThirdHitShowsGameOverAndAnyKeyReloadsAfresh()
    {
        Spiked();
        GameObject screen = GameManager.GetReference().gameOverScreen;
        // This steps until the screen shows, ending at 300 frames, which by then have cost three
        // hearts.
        for (int i = 0; i < 300 && !screen.activeSelf; i++)
            Play.Frames(1);
        Assert.Equal(3, Level.HeartsLost());
        Assert.Equal(0, Time.timeScale);

        Play.Frames(10);
        Assert.True(screen.activeSelf);
        Player before = player;
        // S goes down after 10 frames with no key held, so it counts as a new press. The reload
        // builds a new Player and restores every heart.
        Play.Frames(1, KeyCode.S);
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(before, Player.GetReference());
        Assert.False(GameManager.GetReference().gameOverScreen.activeSelf);
        Assert.Equal(0, Level.HeartsLost());
    }

    [Fact]
    public void KillzoneEndsTheGameWithOneWaitHoweverOftenCalled()
    {
        Play.Scene(() =>
        {
            player = Level.Player(0, 1);
            Level.Killzone(0, -3, 4);
            Level.GameManager();
        });
        // S is held as the player falls in: the screen waits for a new press.
        Play.Frames(40, KeyCode.S);
        GameManager manager = GameManager.GetReference();
        Assert.True(manager.gameOverScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);

        manager.gameOverScreen.SetActive(false);
        Time.timeScale = 1;
        // A second GameOver call leaves the screen hidden and time running.
        manager.GameOver();
        Assert.False(manager.gameOverScreen.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TesterAddsHealsAndHurtsThePlayerStats()
    {
        HealthBarHUDTester tester = null;
        Play.Scene(() => tester = Level.Stats());
        Play.Frames(1);
        PlayerStats stats = PlayerStats.Instance;

        // One AddHealth takes 3/3 to 4/4, and Hurt(3) leaves 1. Heal(10) stops at the maximum of
        // 4. Two more AddHealth calls reach only 5/5, and Hurt(10) stops at 0.
        tester.AddHealth();
        Assert.Equal((4f, 4f), (stats.Health, stats.MaxHealth));
        tester.Hurt(3);
        Assert.Equal(1f, stats.Health);
        tester.Heal(10);
        Assert.Equal(4f, stats.Health);
        tester.AddHealth();
        tester.AddHealth();
        Assert.Equal((5f, 5f), (stats.Health, stats.MaxHealth));
        tester.Hurt(10);
        Assert.Equal(0f, stats.Health);
    }
}
