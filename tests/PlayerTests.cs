/*
 * Tests the player in a fresh scene. The d, z, q and s keys must move it, and it must face the
 * cursor with its money label 0.8 to the right. A held left button must fire toward the cursor
 * every half second for energy, but not with too little energy or the shop open. A shot must hurt
 * a bot, and the middle button must halve the energy gained per frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Scene
{
    Vector3 Position => game.player.transform.position;

    [Fact]
    public void KeysMoveThePlayerAndItFacesTheCursorWithItsLabel()
    {
        // Each key is held 50 frames, then released for 50. The displacement along (dx, dy) must
        // exceed 2, so drift at right angles does not count.
        foreach (var (key, dx, dy) in new[] { ("d", 1, 0), ("z", 0, 1), ("q", -1, 0), ("s", 0, -1) })
        {
            Vector3 before = Position;
            Do("down " + key, "run 50", "up " + key, "run 50");
            Assert.True((Position.x - before.x) * dx + (Position.y - before.y) * dy > 2, key);
        }
        // The cursor straight above the player: world (0, 2) is pixel (640, 450).
        game.player.transform.position = new Vector3(0, -2, 0);
        Do("mouse 640 450", "run 2");
        Assert.True(game.player.transform.up.y > 0.99f);
        // The money label must sit 0.8 to the right of the player, to three decimals.
        Assert.Equal(0.8f, game.player.money.transform.position.x - Position.x, 3);
    }

    [Fact]
    public void HeldButtonShootsTowardTheCursorOncePerDelayForEnergy()
    {
        Do("run 1");
        Quiet();
        // Pixel (640, 0) is world (0, -8), straight below the player, so the shots must head
        // downward.
        Do("mouse 640 0", "run 1", "down mouse0", "run 60", "up mouse0");
        Bullet[] shots = All<Bullet>().Where(b => b.id == game.player.id).ToArray();
        // Shots at the first frame and after each 0.5 s, each costing (4 + 10) / 2 = 7 energy.
        Assert.Equal(3, shots.Length);
        // A y velocity below -9.9 means each shot moves straight down at about the starting bullet
        // speed of 10 listed in the shop.
        Assert.All(shots, b => Assert.True(b.rb.velocity.y < -9.9f));
        // 30 - 21 + 2.4 = 11.4, which the HUD must show as "Energy : 11".
        Assert.Equal(30 - 3 * 7 + 1.2f * 2, game.mana.count, 1);
        Assert.Equal("Energy : 11", Text("Energy"));
    }

    [Fact]
    public void NoShotWithShortEnergyOrAnOpenShop()
    {
        ClearWave();
        // 6.9 is just under the 7 a shot costs, so no bullet may appear.
        game.mana.count = 6.9f;
        Do("down mouse0", "run 1");
        Assert.DoesNotContain(All<Bullet>(), b => b.id == game.player.id);
        game.mana.count = 30;
        game.player.transform.position = new Vector3(-11, 1, 0);
        // The button is released, then pressed again once the shop is open at (-11, 1), so a fresh
        // press with 30 energy meets the open menu.
        Do("up mouse0", "mouse 145 450", "down mouse1", "run 1", "up mouse1", "down mouse0", "run 5");
        Assert.True(UpgradeMenu.isInUpgradeMenu);
        Assert.DoesNotContain(All<Bullet>(), b => b.id == game.player.id);
    }

    [Fact]
    public void BulletHitsABot()
    {
        Do("run 1");
        Quiet();
        Bot bot = All<Bot>()[0];
        bot.transform.position = new Vector3(0, -3, 0);
        int health = bot.entityMoney;
        // The bot at world (0, -3) is pixel (640, 225).
        Do("mouse 640 225", "run 1", "down mouse0", "run 1", "up mouse0", "run 25");
        Assert.DoesNotContain(All<Bullet>(), b => b.id == game.player.id);
        // One bullet must take between 3 and 5 from the bot, and the damage text must show exactly
        // that loss.
        Assert.InRange(health - bot.entityMoney, 3, 5);
        Assert.Contains(All<FloatingTextDamage>(), t => t.damage == " - " + (health - bot.entityMoney));
        Assert.True(bot.lifeBar.transform.localScale.x < 0.2f);
        Assert.True(bot.entityRb.velocity.y > 0);
        Assert.Contains(All<SpriteRenderer>(), s => s.name == "Splatter(Clone)" && Vector2.Distance(s.transform.position, bot.transform.position) < 0.6f);
        Assert.Contains(All<ParticleSystem>(), p => p.name == "Impact(Clone)");
    }

    [Fact]
    public void HeldMiddleButtonHalvesTheGameSpeed()
    {
        Do("run 1");
        // Energy is zeroed again after the first held frame, so only the 50 slowed frames count.
        // They must add 1 energy, against 2 for 50 frames at normal speed.
        game.mana.count = 0;
        Do("down mouse2", "run 1");
        game.mana.count = 0;
        Do("run 50");
        Assert.Equal(1, game.mana.count, 2);
        Do("up mouse2", "run 1");
        game.mana.count = 0;
        Do("run 50");
        Assert.Equal(2, game.mana.count, 2);
    }
}
