/*
 * Tests turrets placed with space. The first must land 0.5 below the player in its colour, for 30
 * energy, and kill a nearby bot for the player's points. It must then die to an attacking bot.
 * Each later turret must cost 18 energy more, up to five. The turret menu at (-11, -2) must sell
 * upgrades for money that change existing turrets, with prices that rise after each purchase.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TurretTests : Scene
{
    [Fact]
    public void SpacePlacesATurretThatKillsForItsOwnerAndDies()
    {
        Do("run 1");
        Quiet();
        // Space is held for two frames, and Single requires that exactly one turret results.
        Do("down space", "run 2", "up space");
        Turret turret = All<Turret>().Single();
        Assert.Equal(game.player.transform.position.y - 0.5f, turret.transform.position.y, 1);
        Assert.Equal(game.player.GetComponent<SpriteRenderer>().color, turret.GetComponent<SpriteRenderer>().color);
        Assert.True(game.mana.count < 1);
        Assert.Equal("Turret : 1 / 5", Text("Turret count"));
        // The next price, 48, is 18 above the 30 the first turret cost.
        Assert.Equal("Energy required for next turret : 48", Text("Next turret"));

        // The player steps aside so that it does not block the turret's line.
        game.player.transform.position = new Vector3(5, -5.5f, 0);
        Bot bot = All<Bot>()[0];
        // The bot is placed at offset (1, 2.5) from the turret, and the turret must turn to that
        // direction, normalized, within 0.01.
        bot.transform.position = turret.transform.position + new Vector3(1, 2.5f, 0);
        int startLife = bot.entityMoney;
        bot.entityMoney = 1;
        Do("run 2");
        Assert.Equal((3, 3f, 1f), (turret.bulletDamage, turret.bulletSpeed, turret.bulletDelay));
        Assert.True(Vector2.Distance(turret.transform.up, new Vector2(1, 2.5f).normalized) < 0.01f);
        // Its first shot may have gone at a bot before it was moved: the next comes a second later.
        Do("run 90");
        Assert.DoesNotContain(bot, All<Bot>());
        // The kill was the turret's, yet the player must get a quarter of the bot's starting life
        // in points.
        Assert.Equal(startLife / 4, game.player.points);

        // An attacker 2.5 above the turret deals 4 damage every 0.2. Within 40 frames the turret's
        // life bar must fall below 0.2, and within 150 more the turret must explode below y -5.5.
        Bot attacker = Object.Instantiate(game.waveManager.bot, turret.transform.position + new Vector3(0, 2.5f, 0), Quaternion.identity);
        attacker.bulletDelay = 0.2f;
        attacker.bulletDamage = 4;
        attacker.bulletSpeed = 5;
        Do("run 40");
        Assert.True(turret.lifeBar.transform.localScale.x < 0.2f);
        Do("run 150");
        Assert.Empty(All<Turret>());
        Assert.Contains(All<ParticleSystem>(), p => p.name == "Explosion(Clone)" && p.transform.position.y < -5.5f);
        // One more frame runs before the turret count text is read.
        Do("run 1");
        Assert.Equal("Turret : 0 / 5", Text("Turret count"));
    }

    [Fact]
    public void TurretsCostMoreEachAndStopAtFiveTenSecondsApart()
    {
        ClearWave();
        // Energy of 1000 with no regeneration makes the final energy exactly 1000 minus the five
        // prices.
        game.mana.maxMana = game.mana.count = 1000;
        game.mana.multi = 0;
        // After 499 held frames only the first turret may exist. Two more frames must bring the
        // second.
        Do("down space", "run 499");
        Assert.Single(All<Turret>());
        Do("run 2");
        Assert.Equal(2, All<Turret>().Length);
        // With timeBetweenTurret at 0, ten frames must fill up to five turrets and no more.
        game.player.timeBetweenTurret = 0;
        Do("run 10");
        Assert.Equal(5, All<Turret>().Length);
        // Prices rise by 18 each: 30 + 48 + 66 + 84 + 102 = 330, leaving 670.
        Assert.Equal(1000 - (30 + 48 + 66 + 84 + 102), game.mana.count, 0);
        Assert.Equal("Can't place anymore turret", Text("Next turret"));
    }

    [Fact]
    public void TurretUpgradesArePaidWithMoneyAndReachEveryTurret()
    {
        ClearWave();
        game.player.transform.position = new Vector3(-11, -1, 0);
        game.player.tempEntityMoney = 100;
        // Turret Upgrade at world (-11, -2) is pixel (145, 270).
        Do("mouse 145 270", "down mouse1", "run 1", "up mouse1", "click IncreaseLife");
        Assert.True(TurretUpgrade.isInTurretMenu);
        // The first life upgrade must cost 35, taking money from 100 to 65, and the next life
        // price must be 46.
        Assert.Equal(65, game.player.tempEntityMoney, 0);
        Assert.Equal("Price : 46 money", game.turretUpgrade.popupText.text);
        // The upgrade raised the first turret's energy to 32.
        game.mana.maxMana = game.mana.count = 40;
        // Damage and bullet speed are upgraded after the turret exists, yet it must show 4 and
        // 3.6, against the 3 and 3 of an unupgraded turret in the first test.
        Do("down space", "run 2", "up space", "click increaseDamagePerShot", "click increaseBulletSpeed", "run 1");
        Turret turret = All<Turret>().Single();
        Assert.Equal(20, turret.startLife);
        Assert.Equal((4, 3.6f), (turret.bulletDamage, turret.bulletSpeed));
        Assert.Equal("Energy for the first turret : 43", Text("First turret energy"));
        Assert.Equal("4", Text("Turret damage"));
        float money = game.player.tempEntityMoney;
        Do("click IncreaseLife");
        Assert.Equal(money, game.player.tempEntityMoney);
        Assert.Equal("20", Text("Turret life"));
    }

    [Fact]
    public void TurretUpgradePricesGrow()
    {
        ClearWave();
        game.player.transform.position = new Vector3(-11, -1, 0);
        Do("mouse 145 270", "down mouse1", "run 1", "up mouse1");
        // A fire-rate click with too little money leaves its price as it was.
        game.player.tempEntityMoney = 10;
        Do("click DecreaseTimeBetweenBullet", "click setPopupFireRate");
        Assert.Equal("Price : 18 money", game.turretUpgrade.popupText.text);
        // Each row holds a button and the prices shown after its first and second purchase. Money
        // is reset to 1000 before each pair.
        var prices = new[] { ("IncreaseLife", 46, 60), ("increaseDamagePerShot", 63, 113), ("increaseBulletSpeed", 32, 51), ("DecreaseTimeBetweenBullet", 23, 28) };
        foreach (var (button, second, third) in prices)
        {
            game.player.tempEntityMoney = 1000;
            Do("click " + button);
            Assert.Equal("Price : " + second + " money", game.turretUpgrade.popupText.text);
            Do("click " + button);
            Assert.Equal("Price : " + third + " money", game.turretUpgrade.popupText.text);
        }
        Do("run 1");
        // After the two fire-rate purchases, the rate-of-fire text must read 1.29 once a frame has
        // run.
        Assert.Equal("1.29", Text("Turret rate of fire"));
    }
}
