/*
 * Drives a fresh scene through text commands to test bots. A bot moved to (0, -3) must turn
 * downward and drain the player's money. Lowering its life lets one player bullet kill it, giving
 * an explosion, a camera shake, a reward text and points. Two bullets landing together must count
 * that kill once. Other tests block the bot's shot, let the player regenerate and then die, and
 * sample random colours.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BotTests : Scene
{
    Vector3 CameraPosition => Camera.main.transform.position;

    /// <summary>
    /// Quiet parks every bot at (6, 3), so the first bot is moved to (0, -3) only after it runs.
    /// Moving the bot earlier would be undone.
    /// </summary>
    Bot BotAbovePlayer()
    {
        Do("run 1");
        Quiet();
        Bot bot = All<Bot>()[0];
        bot.transform.position = new Vector3(0, -3, 0);
        return bot;
    }

    [Fact]
    public void BotFiresAtThePlayerAndDiesToItsBullets()
    {
        Bot bot = BotAbovePlayer();
        bot.bulletDelay = 0.5f;
        bot.bulletDamage = 5;
        bot.bulletSpeed = 5;
        // The money is read before running because the assertion below needs the bot's hits to
        // have lowered tempEntityMoney from this value.
        float money = game.player.tempEntityMoney;
        Do("run 50");
        Assert.True(bot.transform.up.y < -0.99f);
        Assert.True(game.player.tempEntityMoney < money);
        Assert.Contains(All<FloatingTextDamage>(), t => t.damage.StartsWith("- ") && t.transform.position.x < 0.1f);
        // A delay of 1e6 stops new shots, so after 80 more frames no "- " damage text from earlier
        // hits may remain.
        bot.bulletDelay = 1e6f;
        Do("run 80");
        Assert.DoesNotContain(All<FloatingTextDamage>(), t => t.damage.StartsWith("- "));

        int startLife = bot.entityMoney;
        // With entityMoney at 1, one bullet is enough to kill the bot, while startLife keeps the
        // real value for the reward checks.
        bot.entityMoney = 1;
        // Pixel (640, 225) is the bot's world position (0, -3): 45 pixels per unit about the
        // centre (640, 360). The left button is held for one frame.
        Do("mouse 640 225", "run 1", "down mouse0", "run 1", "up mouse0", "run 10");
        Assert.DoesNotContain(bot, All<Bot>());
        Assert.Contains(All<ParticleSystem>(), p => p.name == "Explosion(Clone)");
        Assert.NotEqual(new Vector3(0, 0, -10), CameraPosition);
        // The reward text is 70 % of the starting life, rounded: a startLife of 100 gives " + 70".
        // The points are a quarter of it by integer division, so 100 gives 25 and 99 gives 24.
        Assert.Contains(All<FloatingTextDamage>(), t => t.damage == " + " + Mathf.RoundToInt(startLife * 0.7f));
        Assert.Equal(startLife / 4, game.player.points);
        Assert.Equal("Points : " + startLife / 4, Text("Points"));
        // The camera moved away by the kill must be back at its default (0, 0, -10) within 50
        // frames.
        Do("run 50");
        Assert.Equal(new Vector3(0, 0, -10), CameraPosition);

        // With a second player started, two bullets of the first that land in one step kill a bot once.
        Object.Instantiate(game.player, new Vector3(5, -5.5f, 0), Quaternion.identity);
        bot = Object.Instantiate(game.waveManager.bot, new Vector3(0, -3, 0), Quaternion.identity);
        Do("run 1");
        Quiet();
        bot.transform.position = new Vector3(0, -3, 0);
        // The bot count and points are taken after the new bot exists, so one kill must lower the
        // count by exactly one and add exactly one reward.
        int bots = Bot.amountOfBots, points = game.player.points;
        startLife = bot.entityMoney;
        bot.entityMoney = 1;
        // Both bullets are made on the bot's position with the first player's id, so they overlap
        // it in the same physics step.
        for (int i = 0; i < 2; i++)
            Object.Instantiate(game.player.bulletPrefab, bot.transform.position, Quaternion.identity).GetComponent<Bullet>().setParameters(0, 5, 0.1f, Color.white, game.player.id);
        Do("run 2");
        Assert.DoesNotContain(bot, All<Bot>());
        Assert.Equal(bots - 1, Bot.amountOfBots);
        Assert.Equal(points + startLife / 4, game.player.points);
    }

    [Fact]
    public void TerrainOrAnotherBotOnTheLineBlocksTheShot()
    {
        Bot bot = BotAbovePlayer();
        bot.bulletDelay = 0.1f;
        // A rock tagged terrain with radius 0.3 at (0, -4.2) lies just below the bot at (0, -3),
        // on the downward line the bot faced in the first test.
        GameObject rock = Game.Make("Rock", 0, -4.2f, tag: "terrain");
        rock.AddComponent<CircleCollider2D>().radius = 0.3f;
        Do("run 20");
        Assert.DoesNotContain(All<Bullet>(), b => b.id == bot.id);

        Object.Destroy(rock);
        Bot other = Object.Instantiate(game.waveManager.bot, new Vector3(0, -4.2f, 0), Quaternion.identity);
        Do("run 1");
        // The second bot gets one frame to start, then its Bot component is disabled, so only its
        // presence on the line is tested.
        other.enabled = false;
        Do("run 20");
        Assert.DoesNotContain(All<Bullet>(), b => b.id == bot.id);

        Object.Destroy(other.gameObject);
        // Once the blocking bot is destroyed, a bullet with the bot's id must appear within 8
        // frames at the 0.1 delay set above.
        Do("run 8");
        Assert.Contains(All<Bullet>(), b => b.id == bot.id);
    }

    [Fact]
    public void PlayerMoneyRegeneratesToItsMaxAndThePlayerDiesAtZero()
    {
        ClearWave();
        // Starting from 50, 50 frames must add about 1 money (one decimal place). From 99.5, the
        // same span must stop exactly at the maximum of 100.
        game.player.tempEntityMoney = 50;
        Do("run 50");
        Assert.Equal(51, game.player.tempEntityMoney, 1);
        game.player.tempEntityMoney = 99.5f;
        Do("run 50");
        Assert.Equal(100, game.player.tempEntityMoney);

        // Standard error is captured so that the exceptions logged after the player's death can be
        // counted.
        var errors = new StringWriter();
        System.Console.SetError(errors);
        Bot bot = Object.Instantiate(game.waveManager.bot, new Vector3(0, -3, 0), Quaternion.identity);
        // Three hits of 40 damage exceed the 100 money reached above.
        bot.bulletDelay = 0.2f;
        bot.bulletDamage = 40;
        bot.bulletSpeed = 5;
        Do("run 100");
        Assert.Empty(All<Player>());
        Assert.Contains(All<ParticleSystem>(), p => p.name == "Explosion(Clone)");
        Assert.Contains(All<SpriteRenderer>(), s => s.name == "Splatter(Clone)" && s.transform.position.y < -5);
        Do("run 50");
        // Splitting on the name yields one piece more than the number of occurrences. Skipping the
        // first piece and expecting a single remainder means exactly one MissingReferenceException
        // was logged.
        Assert.Single(errors.ToString().Split("MissingReferenceException").Skip(1));
        Assert.DoesNotContain("NullReferenceException", errors.ToString());
        // Escape must still pause the game once no player is left.
        Do("down escape", "run 1", "up escape");
        Assert.True(PauseMenu.isPaused);
    }

    [Fact]
    public void ColourIsDrawnFromAllSixRows()
    {
        // 300 colours, each from a new RandomColor, are joined into strings. They must give
        // exactly 6 distinct values.
        var colours = Enumerable.Range(0, 300).Select(i => string.Join(",", new RandomColor().getRandomColor())).Distinct();
        Assert.Equal(6, colours.Count());
    }
}
