/*
 * Drives the game through text commands, where "run N" advances N frames and mouse and key
 * commands give input, and checks the wave cycle. Bots spawn inside the arena, clearing a wave
 * opens the base and starts a countdown, and the next wave arrives with higher stats. The info
 * point previews that wave, leaving the arena while bots live kills the player, and bats spawn and
 * leave on timers that stop while paused. The frame counts used here match 50 frames per second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests : Scene
{
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so a deactivated Gate or Room counts as not shown.
    /// </summary>
    bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

    [Fact]
    public void WaveClearedOpensTheBaseThenTheNextStrongerWaveComes()
    {
        Do("run 1");
        Bot[] bots = All<Bot>();
        Assert.All(bots, b => Assert.True(b.transform.position.x >= -7 && b.transform.position.x <= 7 && b.transform.position.y >= -4 && b.transform.position.y <= 4));
        Assert.Equal("Wave : 1", Text("Wave"));
        Assert.True(Shown("Gate") && Shown("Room"));
        // The x scale of the wave's health bar must shrink once a bot takes damage.
        float bar = game.waveManager.image.transform.localScale.x;
        bots[0].takeDamage(1000, 0);
        Do("run 1");
        Assert.True(game.waveManager.image.transform.localScale.x < bar);
        ClearWave();
        Assert.Equal("Open base for 30 seconds !", Text("Splash"));
        Assert.False(Shown("Gate") || Shown("Room"));
        Assert.Equal("Time to next wave : 30", Text("Time to next wave"));
        Do("run 200");
        Assert.Null(Text("Splash"));
        // 1150 frames after the clear is 23 seconds, leaving 7 of the 30-second countdown.
        Do("run 950");
        Assert.Equal("Time to next wave : 7", Text("Time to next wave"));
        // The countdown text turns red by the time 7 seconds remain.
        Assert.Equal(Color.red, Object.FindObjectsOfType<TMPro.TextMeshPro>().Single(t => t.name == "Time to next wave").color);
        Do("run 360");
        Assert.Equal("Wave : 2", Text("Wave"));
        Assert.NotEmpty(All<Bot>());
        Assert.True(Shown("Gate") && Shown("Room"));
        Assert.Equal("Total bots damage per sec : 9", game.waveManager.tbotDamagePerSecond.text);
        Assert.Equal("Total bots hit points : 52", game.waveManager.tbotHitPoints.text);
        Assert.StartsWith("Bot average bullet speed : 3.3", game.waveManager.tbotBulletSpeed.text);
    }

    [Fact]
    public void LeavingTheArenaWhileBotsLiveKills()
    {
        Do("run 1");
        // y = 5.6 is beyond the arena; with bots alive, the player is gone one frame later.
        game.player.transform.position = new Vector3(0, 5.6f, 0);
        Do("run 1");
        Assert.Empty(All<Player>());

        // A fresh game whose bots are all dead lets the player stand well outside the arena at x =
        // -11 for 10 frames.
        var game2 = new Game();
        game2.Command("run 1");
        foreach (Bot bot in All<Bot>())
            bot.takeDamage(1000, 0);
        game2.Command("run 1");
        game2.player.transform.position = new Vector3(-11, 0, 0);
        game2.Command("run 10");
        Assert.NotEmpty(All<Player>());
    }

    [Fact]
    public void InfoShowsTheNextWaveWhichMatchesIt()
    {
        ClearWave();
        game.player.transform.position = new Vector3(-11, -1, 0);
        // Info at world (-11, 0) is pixel (145, 360).
        Do("mouse 145 360", "down mouse1", "run 1", "up mouse1");
        Assert.True(StatsNextWave.isInStatsNextWave);
        Assert.Equal("Total bots damage per sec : 7", Text("Bots damage per sec"));
        Assert.Equal("Bot average bullet speed : 3.15", Text("Bots bullet speed"));
        Assert.Equal("Total bots hit points : 41", Text("Bots hit points"));
        Assert.Equal("There will be : 1 - 4 bot(s)", Text("Bots amount"));
        game.player.transform.position = new Vector3(0, -5.5f, 0);
        // 1500 frames is the 30-second break, so the wave checked next is the one the info point
        // previewed.
        Do("run 1500");
        AssertWave(All<Bot>(), 4, 7, 41, 3.15f);
    }

    /// <summary>1 to max bots, each with a share of the health within 30 %, all firing the wave's damage per second.</summary>
    static void AssertWave(Bot[] bots, int max, int damagePerSecond, int health, float bulletSpeed)
    {
        int n = bots.Length;
        Assert.InRange(n, 1, max);
        // The expected damage per second uses integer division; for example 7 damage per second
        // over 3 bots gives 7/3 = 2 each, 6 in total, compared to 3 decimal places.
        Assert.Equal(n * System.Math.Max(damagePerSecond / n, 1), bots.Sum(b => b.bulletDamage / b.bulletDelay), 3);
        // entityMoney holds each bot's health share; for 41 over 3 bots, 41/3 = 13, giving a range
        // of 9 to 17.
        Assert.All(bots, b => Assert.InRange(b.entityMoney, Mathf.RoundToInt(health / n * 0.7f), Mathf.RoundToInt(health / n * 1.3f)));
        Assert.All(bots, b => Assert.InRange(b.bulletSpeed, bulletSpeed * 0.5f, bulletSpeed * 1.5f));
    }

    [Fact]
    public void FirstWaveHasOneToThreeBotsSharingItsStats()
    {
        // Bot counts are random, so 40 fresh games are sampled and the full count of 3 must appear
        // at least once.
        var counts = Enumerable.Range(0, 40).Select(i =>
        {
            new Game().Command("run 1");
            AssertWave(All<Bot>(), 3, 5, 30, 3);
            return All<Bot>().Length;
        }).ToList();
        Assert.Contains(3, counts);
    }

    [Fact]
    public void BatsComeEveryTwelveSecondsAndLeaveAfterForty()
    {
        Do("run 1");
        Quiet();
        Do("run 597");
        Assert.Empty(All<Bat>());
        // The first bat appears around frame 600, which is 12 seconds.
        Do("run 3");
        Bat bat = All<Bat>().Single();
        Vector3 spawn = bat.transform.position;
        var points = new[] { (-12f, -7f), (0.5f, -12f), (13f, -9f), (15f, 0.6f), (13f, 10f), (3f, 11.7f), (-8.7f, 12.1f) };
        Assert.Contains(points, p => Vector2.Distance(new Vector2(p.Item1, p.Item2), spawn) < 0.2f);
        Do("run 50");
        // In 50 frames the bat moves about 2.5 units from its spawn point.
        Assert.Equal(2.5f, Vector2.Distance(spawn, bat.transform.position), 1);
        Do("run 1940");
        Assert.Contains(bat, All<Bat>());
        // 2010 frames after spawning passes 40 seconds, so the bat is gone.
        Do("run 20");
        Assert.DoesNotContain(bat, All<Bat>());

        Bat[] bats = All<Bat>();
        // 700 paused frames, more than 12 seconds, must bring no new bat.
        Do("down escape", "run 1", "up escape", "run 700");
        Assert.True(PauseMenu.isPaused);
        Assert.Equal(bats, All<Bat>());
        Do("down escape", "run 1", "up escape", "run 600");
        Assert.NotEmpty(All<Bat>().Except(bats));
    }
}
