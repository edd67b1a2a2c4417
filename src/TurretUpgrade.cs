/*
 * Turret upgrade menu. Its buttons spend the player's tempEntityMoney to raise turret damage,
 * bullet speed, fire rate and health, and each purchase raises its own price and the player's
 * manaPerTurret. Upgraded values live in the *Temp fields, and Update writes them to every Turret
 * in the scene each frame. Pause and Resume toggle the panel and the static isInTurretMenu flag
 * that Player.Shoot checks.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
public class TurretUpgrade : MonoBehaviour
{
    public Player player;
    public int damage = 3;
    public float speed = 3;
    public float rateOfFire = 1;
    public int life = 15;
    public TextMeshProUGUI rateOfFireText;
    public TextMeshProUGUI bulletDamage;
    public TextMeshProUGUI bulletSpeed;
    public TextMeshProUGUI priceFirstTurret;
    public TextMeshProUGUI priceLife;
    public GameObject upgradeTurretMenuUI;
    public GameObject popup;
    public TextMeshProUGUI popupText;
    List<Turret> allTurrets;
    /// <summary>
    /// These are the current prices, and each one grows after its own purchase.
    /// </summary>
    int moneyTimeBetweenBullet = 18;
    int moneyDamage = 35;
    int moneyBulletSpeed = 20;
    int moneyLife = 35;
    public static bool isInTurretMenu = false;
    /// <summary>
    /// These are the working values the upgrades change, seeded from the inspector fields in Start.
    /// </summary>
    int damageTemp;
    float speedTemp;
    float rateOfFireTemp;
    int lifeTemp;

    // Use this for initialization
    void Start()
    {
        lifeTemp = life;
        damageTemp = damage;
        speedTemp = speed;
        rateOfFireTemp = rateOfFire;
    }

    // Update is called once per frame
    void Update()
    {
        priceFirstTurret.SetText("Energy for the first turret : " + player.manaPerTurret);
        allTurrets = new List<Turret>();
        allTurrets.AddRange(FindObjectsOfType<Turret>());
        foreach (Turret i in allTurrets)
        {
            i.bulletDamage = damageTemp;
            i.bulletSpeed = speedTemp;
            i.bulletDelay = rateOfFireTemp;
            // Existing turrets already copied entityMoney into their health in Start, so a life
            // upgrade changes their stored value but not their current health.
            i.entityMoney = lifeTemp;
        }

        // The display shows shots per second to two decimals; for example, a delay of 0.88 gives 1
        // / 0.88 = 1.136, which shows as 1.14.
        float shotsPerSecond = Mathf.Round(1 / rateOfFireTemp * 100) / 100;

        if (rateOfFireText != null)
            rateOfFireText.SetText(shotsPerSecond.ToString());
        if (bulletDamage != null)
            bulletDamage.SetText(damageTemp.ToString());
        if (bulletSpeed != null)
            bulletSpeed.SetText(speedTemp.ToString());
        if (priceLife != null)
            priceLife.SetText(lifeTemp.ToString());




    }
    public void Resume()
    {
        upgradeTurretMenuUI.SetActive(false);
        isInTurretMenu = false;
        popup.SetActive(false);
    }
    public void Pause()
    {
        upgradeTurretMenuUI.SetActive(true);
        isInTurretMenu = true;
    }


    public void IncreaseLife()
    {
        if (player.tempEntityMoney >= moneyLife)
        {
            player.manaPerTurret = player.manaPerTurret + 2;
            player.tempEntityMoney = player.tempEntityMoney - moneyLife;
            player.moneySpent += moneyLife;
            lifeTemp = lifeTemp + 5;
            // The price is multiplied by 1.3 and rounded; for example, 46 becomes 60.
            moneyLife = Mathf.RoundToInt(1.3f * moneyLife);
            popup.SetActive(false);
            setPopupLife();
        }



    }
    public void DecreaseTimeBetweenBullet()
    {
        if (player.tempEntityMoney >= moneyTimeBetweenBullet)
        {
            player.manaPerTurret = player.manaPerTurret + 3;
            player.tempEntityMoney = player.tempEntityMoney - moneyTimeBetweenBullet;
            player.moneySpent += moneyTimeBetweenBullet;
            // The delay between shots shrinks by 12% per purchase; for example, 1 becomes 0.88,
            // and the price rises by a flat 5.
            rateOfFireTemp = rateOfFireTemp * 0.88f;
            moneyTimeBetweenBullet = moneyTimeBetweenBullet + 5;
            popup.SetActive(false);
            setPopupFireRate();
        }
        // This check runs on every click, whether or not the purchase went through: while the
        // delay is above 1 and at most 4, the price is set to 1.
        if (rateOfFireTemp > 1 && rateOfFireTemp <= 4)
        {
            moneyTimeBetweenBullet = 1;
        }

    }
    public void increaseDamagePerShot()
    {
        if (player.tempEntityMoney >= moneyDamage)
        {
            player.manaPerTurret = player.manaPerTurret + 6;
            player.tempEntityMoney = player.tempEntityMoney - moneyDamage;
            player.moneySpent += moneyDamage;
            damageTemp = damageTemp + 1;
            // The damage price is multiplied by 1.8; for example, 35 becomes 63.
            moneyDamage = Mathf.RoundToInt(1.8f * moneyDamage);
            popup.SetActive(false);
            // After a purchase the popup is reopened with the new price.
            setPopupDamagePerShot();

        }


    }
    public void increaseBulletSpeed()
    {
        if (player.tempEntityMoney >= moneyBulletSpeed)
        {
            player.manaPerTurret = player.manaPerTurret + 5;
            player.moneySpent += moneyBulletSpeed;
            player.tempEntityMoney = player.tempEntityMoney - moneyBulletSpeed;

            speedTemp = speedTemp + 0.6f;
            // Speed gains 0.6 per purchase and the price grows by 1.6×; for example, 20 becomes
            // 32.
            moneyBulletSpeed = Mathf.RoundToInt(moneyBulletSpeed * 1.6f);
            popup.SetActive(false);
            setPopupBulletSpeed();

        }

    }

    public void setPopupLife()
    {
        setPopupActive();
        popupText.SetText("Price : " + moneyLife + " money");

    }

    public void setPopupDamagePerShot()
    {
        setPopupActive();
        popupText.SetText("Price : " + moneyDamage + " money");
    }

    public void setPopupFireRate()
    {
        setPopupActive();
        popupText.SetText("Price : " + moneyTimeBetweenBullet + " money");
    }

    public void setPopupBulletSpeed()
    {
        setPopupActive();
        popupText.SetText("Price : " + moneyBulletSpeed + " money");
    }

    public void setPopupActive()
    {
        popup.SetActive(true);
        Vector3 mousePos = Input.mousePosition;
        // The popup sits 130 units to the right of the mouse at the moment it opens.
        popup.transform.position = new Vector3(mousePos.x + 130, mousePos.y, mousePos.z);
    }

    public void setPopupInActive()
    {
        popup.SetActive(false);
    }

}
