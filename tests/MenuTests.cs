/*
 * Tests the shop opened by right-clicking the chest, and the pause menu. The shop must list
 * starting stats, show prices in a popup and charge or refund money per change. It must refuse
 * buys the player cannot afford, keep stats within fixed limits and close when the player walks
 * away or presses escape. Escape must then pause, freezing energy, money and bullets, until escape
 * or Resume. AtBase clears the wave before any menu is used.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Scene
{
    Mana Mana => game.mana;

    /// <summary>The wave is cleared and the player stands at (x, y) in the base, with money to spend.</summary>
    void AtBase(float x, float y, float money)
    {
        ClearWave();
        game.player.transform.position = new Vector3(x, y, 0);
        game.player.tempEntityMoney = money;
        Do("run 1");
    }

    // The Chest at world (-11, 2) is pixel (145, 450).
    void RightClickChest() => Do("mouse 145 450", "down mouse1", "run 1", "up mouse1");

    /// <summary>
    /// Every click is followed by one frame before the next assertion reads a text.
    /// </summary>
    void Click(string button) => Do("click " + button, "run 1");

    [Fact]
    public void ShopBuysAndSellsStatsForMoney()
    {
        AtBase(-11, 1, 100);
        RightClickChest();
        Assert.True(UpgradeMenu.isInUpgradeMenu && !TurretUpgrade.isInTurretMenu && !StatsNextWave.isInStatsNextWave);
        // The nine labels are read in order and compared with the starting values: for example,
        // Max money shows 100 and Energy per shot 7.
        Assert.Equal(new[] { "2", "2", "30", "4", "100", "10", "1", "7", "14" }, new[] { "Rate of fire", "Energy regeneration", "Max energy", "Damage per bullet", "Max money", "Bullet speed", "Money regeneration", "Energy per shot", "Energy per second" }.Select(Text));
        Do("click setPopupDamagePerShot");
        // The damage popup shows its first price, 25. setPopupInActive then hides the popup, so
        // Text, which skips disabled texts, gives null.
        Assert.Equal("Price : 25 money", Text("Popup"));
        Do("click setPopupInActive");
        Assert.Null(Text("Popup"));
        // Max money is raised to 1000 before the money itself, so every purchase below can be
        // paid.
        game.player.entityMoneyMax = 1000;
        game.player.tempEntityMoney = 1000;
        Do("run 1");

        // Each pair is a button and the price the popup shows after buying it once. The seven
        // purchases cost 153 in all, as the money check below expects.
        var buys = new[] { ("DecreaseTimeBetweenBullet", 4), ("IncreaseEnergyRegeneration", 9), ("increaseMaxEnergy", 1), ("increaseDamagePerShot", 45), ("increaseMaxMoney", 54), ("increaseBulletSpeed", 32), ("increaseMoneyRegeneration", 60) };
        foreach (var (button, nextPrice) in buys)
        {
            Click(button);
            Assert.Equal("Price : " + nextPrice + " money", Text("Popup"));
        }
        Assert.Equal(1000 - 153, game.player.tempEntityMoney, 0);
        // After one purchase each, the expected values include a delay of 0.475 and max money
        // 1080, up from the 1000 set above.
        Assert.Equal((0.475f, 2.21f, 37.5f, 5, 1080, 10.5f, 1.35f), (game.player.bulletDelay, Mana.multi, Mana.maxMana, game.player.bulletDamage, game.player.entityMoneyMax, game.player.bulletSpeed, game.player.multi));

        float money = game.player.tempEntityMoney;
        foreach (string button in new[] { "IncreaseTimeBetweenBullet", "DecreaseEnergyRegeneration", "DecreaseMaxEnergy", "DecreaseDamagePerShot", "DecreaseMaxMoney", "DecreaseBulletSpeed", "DecreaseMoneyRegeneration" })
            Click(button);
        // Selling fire rate refunds 2; energy regeneration refunds 9 × 0.8334; max energy inside the band refunds nothing.
        Assert.Equal(money + 2 + 7.5f, game.player.tempEntityMoney, 0);
        Assert.Equal(0.5f, game.player.bulletDelay, 3);
        // Max energy falls back to 30 although its sale refunded nothing. Damage, max money,
        // bullet speed and money regeneration also return to their values before the buys, but
        // energy regeneration stops at 2.06 instead of 2.21.
        Assert.Equal((2.06f, 30f, 4, 1000, 10f, 1f), (Mana.multi, Mana.maxMana, game.player.bulletDamage, game.player.entityMoneyMax, game.player.bulletSpeed, game.player.multi));
    }

    [Fact]
    public void ShopRulesForShortMoneyTheEnergyBandAndTheFloors()
    {
        // 24 money is one below the 25 price of damage per shot, so the click must change neither
        // the damage nor the money.
        AtBase(-11, 1, 24);
        RightClickChest();
        Click("increaseDamagePerShot");
        Assert.Equal(4, game.player.bulletDamage);
        Assert.Equal(24, game.player.tempEntityMoney, 0);

        // From 30 to 50 max energy costs 1 money; past 50 the price is back to 21.
        game.player.tempEntityMoney = 100;
        Click("increaseMaxEnergy");
        Click("increaseMaxEnergy");
        // Of the two purchases, the first costs 8 and the second 1.
        Assert.Equal(100 - 8 - 1, game.player.tempEntityMoney, 0);
        Click("increaseMaxEnergy");
        // The third purchase takes max energy to about 58.59, above 50, so the popup shows the
        // price of 21.
        Assert.Equal(58.59f, Mana.maxMana, 2);
        Assert.Equal("Price : 21 money", Text("Popup"));

        // Forty sales of each stat must reach its floor. The floors are max energy 30, damage 3,
        // max money 20, bullet speed 2, money regeneration 1 and energy regeneration 0.5.
        foreach (string button in new[] { "DecreaseMaxEnergy", "DecreaseDamagePerShot", "DecreaseMaxMoney", "DecreaseBulletSpeed", "DecreaseMoneyRegeneration", "DecreaseEnergyRegeneration" })
        {
            for (int i = 0; i < 40; i++)
                Click(button);
        }
        Assert.Equal((30f, 3, 20, 2f, 1f, 0.5f), (Mana.maxMana, game.player.bulletDamage, game.player.entityMoneyMax, game.player.bulletSpeed, game.player.multi, Mana.multi));
        // One more sale at the money regeneration floor must not throw. Then 60 fire-rate sales
        // must stop the delay at 4.
        Click("DecreaseMoneyRegeneration");
        for (int i = 0; i < 60; i++)
            Click("IncreaseTimeBetweenBullet");
        Assert.Equal(4f, game.player.bulletDelay);
    }

    [Fact]
    public void MenusCloseAwayOrOnEscapeAndEscapePauses()
    {
        // The chest is at (-11, 2). At a distance of 3 the click opens nothing, at 1 it opens, and
        // stepping to 3.1 closes the open shop within a frame.
        AtBase(-11, -1, 50);
        RightClickChest();
        Assert.False(UpgradeMenu.isInUpgradeMenu);
        game.player.transform.position = new Vector3(-11, 1, 0);
        RightClickChest();
        Assert.True(UpgradeMenu.isInUpgradeMenu);
        game.player.transform.position = new Vector3(-11, -1.1f, 0);
        Do("run 1");
        Assert.False(UpgradeMenu.isInUpgradeMenu);

        game.player.transform.position = new Vector3(-11, 1, 0);
        RightClickChest();
        // Escape with the shop open must close it without also pausing, so both flags are checked
        // together.
        Do("down escape", "run 1", "up escape");
        Assert.False(UpgradeMenu.isInUpgradeMenu || PauseMenu.isPaused);

        // 10 energy covers a 7-energy shot. Pixel (640, 360) is world (0, 0), and escape after ten
        // held frames pauses with a bullet in flight.
        Mana.count = 10;
        game.player.tempEntityMoney = 50;
        Do("mouse 640 360", "run 1", "down mouse0", "run 10", "up mouse0", "down escape", "run 1", "up escape");
        Assert.True(PauseMenu.isPaused);
        Vector3 bullet = All<Bullet>()[0].transform.position;
        float energy = Mana.count, money = game.player.tempEntityMoney;
        Do("run 50");
        Assert.Equal((energy, money, bullet), (Mana.count, game.player.tempEntityMoney, All<Bullet>()[0].transform.position));
        // A second escape unpauses, and ten frames must then add some energy.
        Do("down escape", "run 1", "up escape", "run 10");
        Assert.False(PauseMenu.isPaused);
        Assert.True(Mana.count > energy);

        // Resume must unpause like escape: over ten frames energy must rise more than 0.5 above
        // the paused value.
        Do("down escape", "run 1", "up escape", "click Resume", "run 10");
        Assert.True(Mana.count > energy + 0.5f);
        Do("down escape", "run 1", "up escape", "click QuitGame");
        Assert.True(Host.quit);
    }
}
