using UnityEngine;
using Xunit;

public class HealthTests
{
    [Fact]
    public void TesterAddsHealsAndHurtsThePlayerStats()
    {
        HealthBarHUDTester tester = null;
        Play.Scene(() => tester = Level.Stats());
        Play.Frames(1);
        PlayerStats stats = PlayerStats.Instance;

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
