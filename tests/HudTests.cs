using UnityEngine;
using Xunit;

// The engine is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HudTests
{
    [Fact]
    public void TesterAddsHealsAndHurtsThePlayerStats()
    {
        HealthBarHUDTester tester = null;
        PlayerStats stats = null;
        Engine.Register("Hud", () =>
        {
            GameObject go = new GameObject("Stats");
            stats = go.AddComponent<PlayerStats>();
            Engine.Set(stats, "health", 2f);
            Engine.Set(stats, "maxHealth", 3f);
            Engine.Set(stats, "maxTotalHealth", 4f);
            tester = go.AddComponent<HealthBarHUDTester>();
        });
        Engine.Load("Hud");
        Engine.Step();

        tester.AddHealth();
        Assert.Equal((4f, 4f), (stats.Health, stats.MaxHealth));
        tester.AddHealth();
        Assert.Equal(4f, stats.MaxHealth);
        tester.Hurt(3);
        Assert.Equal(1f, stats.Health);
        tester.Heal(10);
        Assert.Equal(4f, stats.Health);
        tester.Hurt(10);
        Assert.Equal(0f, stats.Health);
    }
}
