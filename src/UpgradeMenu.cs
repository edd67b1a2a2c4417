/*
 * Drives the player's upgrade screen. Every frame it copies combat and economy stats from the
 * player and its Mana into on-screen labels, and UI buttons call the upgrade and downgrade methods
 * to change those stats. Each paid upgrade checks player.entityMoney against that upgrade's
 * current price, charges player.tempEntityMoney, raises the price and reopens the price popup at
 * the cursor. Each matching downgrade reverses the stat change and clamps it at a floor, and for
 * fire rate, energy regeneration and max energy it also refunds money. Pause and Resume show or
 * hide the menu and set the shared isInUpgradeMenu flag.
 */
using UnityEngine;
using TMPro;

public class UpgradeMenu : MonoBehaviour
{

    public Player player;
    public TextMeshProUGUI playerMana;
    public GameObject upgradeMenuUI;
    public TextMeshProUGUI rateOfFireText;
    public TextMeshProUGUI energyRegeneration;
    public TextMeshProUGUI maxEnergy;
    public TextMeshProUGUI damagePerBullet;
    public TextMeshProUGUI maxMoney;
    public TextMeshProUGUI bulletSpeed;
    public TextMeshProUGUI moneyRegeneration;
    public TextMeshProUGUI energyPerShot;
    public TextMeshProUGUI energyPerSecond;
    public TextMeshProUGUI popupText;
    public GameObject popup;



    /// <summary>
    /// Static, so other scripts can read whether the menu is open without holding a reference to
    /// this component.
    /// </summary>
    public static bool isInUpgradeMenu=false;
    /// <summary>
    /// Current price of each upgrade, in the same units as player.entityMoney; each purchase raises
    /// only its own price.
    /// </summary>
    int moneyTimeBetweenBullet=2;
    int moneyEnergyRegeneration=8;
    int moneyMaxEnergy=8;
    int moneyDamagePerShot=25;
    int moneyMaxMoney=50;
    int moneyBulletSpeed=25;
    int moneyMoneyRegeneration=35;

    // Update is called once per frame
    void Update()
    {
        // Get numbers
        float shotsPerSecond = 1f/player.bulletDelay;
        // Rounds to two decimals: a bulletDelay of 0.3 gives 3.333… shots per second, shown as
        // 3.33.
        float rate = Mathf.Round(shotsPerSecond * 100f)/100f;
        // Mana is read from the GameObject that carries the playerMana label, so that object must
        // also hold a Mana component.
        float energyRegen=Mathf.Round(playerMana.GetComponent<Mana>().multi*100f)/100f;
        int manaMax=Mathf.RoundToInt(playerMana.GetComponent<Mana>().maxMana);
        int damagePerShot= player.bulletDamage;
        int maxMon=player.entityMoneyMax;
        float playerBulletSpeed=player.bulletSpeed;
        float moneyRegen=Mathf.Round(player.multi*100f)/100f;
        float energyPerS=player.manaPerBullet;
        // Same two-decimal rounding, so 0.456 mana per bullet shows as 0.46.
        energyPerS=Mathf.Round(energyPerS*100f)/100f;



        // Set values
        if (rateOfFireText!=null) {
        rateOfFireText.SetText(rate.ToString());
        }
        if(energyRegeneration!=null){
        energyRegeneration.SetText(energyRegen.ToString());
        }
        if(maxEnergy!=null){
        maxEnergy.SetText(manaMax.ToString());
        }
        if(damagePerBullet!=null){
        damagePerBullet.SetText(damagePerShot.ToString());
        }
        if(maxMoney!=null){
        maxMoney.SetText(maxMon.ToString());
        }
        if(bulletSpeed!=null){
        bulletSpeed.SetText(playerBulletSpeed.ToString());
        }
        if(energyPerShot!=null){
        energyPerShot.SetText(energyPerS.ToString());}

        if(energyPerSecond!=null){
            // Derived from the rounded values: 0.5 energy per shot at 2 shots per second shows 1.
            energyPerSecond.SetText((energyPerS*rate).ToString());
        }

        if(moneyRegeneration!=null){
        moneyRegeneration.SetText(moneyRegen.ToString());}

    }

    /// <summary>
    /// Hides the menu and the price popup and clears the shared flag; Pause shows the menu but
    /// leaves the popup as it is.
    /// </summary>
    public void Resume()
    {
        upgradeMenuUI.SetActive(false);
        isInUpgradeMenu=false;
        popup.SetActive(false);
        
    }

    public void Pause()
    { 
        upgradeMenuUI.SetActive(true);
        isInUpgradeMenu=true;
    }

    /// <summary>
    /// Each purchase shortens bulletDelay by 5%, e.g. 1.0 s to 0.95 s, and raises the price by 2
    /// (2, 4, 6…).
    /// </summary>
    public void DecreaseTimeBetweenBullet()
    {
        
        // Affordability is checked on entityMoney, while the price is subtracted from
        // tempEntityMoney and added to moneySpent.
        if(player.entityMoney>=moneyTimeBetweenBullet){player.bulletDelay*=0.95f;
        player.moneySpent+=moneyTimeBetweenBullet;
            // Money cost
        player.tempEntityMoney-=moneyTimeBetweenBullet;
        moneyTimeBetweenBullet+=2;
        // Hiding the popup and then calling its setter reopens it at the cursor with the new
        // price.
        popup.SetActive(false);
        setPopupFireRate();}
        
        // Runs even when nothing was bought: while bulletDelay is between 1 and 4 seconds
        // inclusive, the price is forced to 1.
        if (player.bulletDelay>=1f&&player.bulletDelay<=4f) {
            moneyTimeBetweenBullet=1;
        }
    }

    public void IncreaseEnergyRegeneration()
    {

        // Each purchase adds 0.21 to Mana.multi.
        if(player.entityMoney>=moneyEnergyRegeneration){playerMana.GetComponent<Mana>().multi+=0.21f;
        player.moneySpent+=moneyEnergyRegeneration;
        player.tempEntityMoney-=moneyEnergyRegeneration;
        // Price grows by 8% and is rounded: 8, then 9 (from 8.64), then 10 (from 9.72).
        moneyEnergyRegeneration=Mathf.RoundToInt(1.08f*moneyEnergyRegeneration);
        popup.SetActive(false);
        setPopupEnergyRegeneration();

        }
        
    }

    public void increaseMaxEnergy()
    {

        if(player.entityMoney>=moneyMaxEnergy) {
        // Max energy grows by 25% per purchase, e.g. 30 to 37.5, and the price rises by 20.
        playerMana.GetComponent<Mana>().maxMana*=1.25f;
        player.tempEntityMoney-=moneyMaxEnergy;
        moneyMaxEnergy+=20;
        popup.SetActive(false);
        setPopupMaxEnery();}

        // While maxMana is at least 30 and below 50, the price is forced to 1, even when nothing
        // was bought; setPopupMaxEnery shows the same band.
        if (playerMana.GetComponent<Mana>().maxMana>= 30f && playerMana.GetComponent<Mana>().maxMana<50f ) {
            moneyMaxEnergy=1;
        }
    }

    public void increaseDamagePerShot()
    {
        
        // Adds one damage per bullet; the price grows 1.8 times and is rounded: 25, 45, 81.
        if(player.entityMoney>=moneyDamagePerShot) {
        player.bulletDamage++;
         player.moneySpent+=moneyDamagePerShot;
        // Money cost
        player.tempEntityMoney-=moneyDamagePerShot;
        moneyDamagePerShot=Mathf.RoundToInt(1.8f*moneyDamagePerShot);
        popup.SetActive(false);
        setPopupDamagePerShot();
        
        
        }
        
    }

    public void increaseMaxMoney()
    {
        if(player.entityMoney>=moneyMaxMoney) {
        // The money cap grows by 8% and is rounded, e.g. 50 to 54; the price rises by 4 each time.
        player.entityMoneyMax=Mathf.RoundToInt(player.entityMoneyMax*1.08f);
        player.tempEntityMoney-=moneyMaxMoney;
        moneyMaxMoney+=4;
        popup.SetActive(false);
        setPopupMaxMoney();}
    }

    public void increaseBulletSpeed()
    {
        
        // Bullet speed rises by 0.5 per purchase; the price grows 1.3 times and is rounded: 25,
        // then 32.
        if (player.entityMoney>=moneyBulletSpeed) { player.bulletSpeed+=0.5f;
        player.moneySpent+=moneyBulletSpeed;
        // Money cost
        player.tempEntityMoney-=moneyBulletSpeed;
        moneyBulletSpeed=Mathf.RoundToInt(moneyBulletSpeed*1.3f);
        popup.SetActive(false);
        setPopupBulletSpeed();}

    }

    public void increaseMoneyRegeneration()
    {
        // Growth compounds: a multi of 1 becomes 1 + 0.15 + 0.2 = 1.35, then 1.35 + 0.15 + 0.27 =
        // 1.77. The price grows 1.7 times and is rounded: 35, then 60.
        if (player.entityMoney>=moneyMoneyRegeneration) { player.multi+=0.15f + player.multi/5f;
        player.moneySpent+=moneyMoneyRegeneration;
         player.tempEntityMoney-=moneyMoneyRegeneration;
        moneyMoneyRegeneration=Mathf.RoundToInt(moneyMoneyRegeneration*1.7f);
        popup.SetActive(false);
        setPopupMoneyRegeneration();}
        
        
    }



    /// <summary>
    /// Multiplying by 1.0527 roughly undoes one 0.95 purchase step (0.95 × 1.0527 ≈ 1.0001).
    /// </summary>
    public void IncreaseTimeBetweenBullet()
    {
        player.bulletDelay*=1.0527f;
        // Max fire rate
        if (player.bulletDelay<=4f){ 
        // Money is refunded only while the new delay is at or below 4 s; past that, bulletDelay is
        // pinned to 4 and nothing is returned.
        player.moneySpent-=2;
        // Money return
        player.tempEntityMoney+=2;
        // Price steps back by 2 but never below 2; when it would drop below, the 2 refunded money
        // is taken back from the balance.
        moneyTimeBetweenBullet-=2;
        // Setting the money cost to 2
        if (moneyTimeBetweenBullet<2) {
            moneyTimeBetweenBullet=2;
            player.tempEntityMoney-=2;
        }
        popup.SetActive(false);
        // Shows what the next downgrade would return.
        setPopupMFireRate();}
        else {
            player.bulletDelay=4f;
        }

        // Same band rule as the purchase but with strict bounds, so a delay of exactly 1 or 4
        // seconds leaves the price unchanged here.
        if (player.bulletDelay>1f && player.bulletDelay<4f) {
        moneyTimeBetweenBullet=1;
        }
    }

    public void DecreaseEnergyRegeneration()
    {
        // Removes 0.15 per step; at or below 0.5, multi is clamped to 0.5 and nothing is refunded.
        playerMana.GetComponent<Mana>().multi-=0.15f;
        if (playerMana.GetComponent<Mana>().multi>0.5f) {
        // Money return
        player.moneySpent-=Mathf.RoundToInt(moneyEnergyRegeneration*0.8334f);
        // money cost
        player.tempEntityMoney+=moneyEnergyRegeneration*0.8334f;
        // The refund and the new price both use 0.8334 of the current price: a price of 10 adds
        // 8.334 to tempEntityMoney, subtracts 8 from moneySpent and becomes 8.
        moneyEnergyRegeneration=Mathf.RoundToInt(0.8334f*moneyEnergyRegeneration);
        popup.SetActive(false);
        setPopupMEnergyRegeneration();
        }
        else {
            playerMana.GetComponent<Mana>().multi=0.5f;
        }

    }

    public void DecreaseMaxEnergy()
    {
        // Multiplying by 0.8 exactly undoes one 1.25 step (37.5 back to 30).
        playerMana.GetComponent<Mana>().maxMana*=0.8f;
        if (playerMana.GetComponent<Mana>().maxMana>=30f) {
         // Refunds a flat 20 whatever the current price is.
         player.tempEntityMoney+=20f;
        // money cost 
        popup.SetActive(false);
        setPopupMMaxEnery();
        
            // Inside the 30 to 50 band, the 20 just refunded is taken back, so the net refund
            // there is 0, and the price returns to 1.
            if (playerMana.GetComponent<Mana>().maxMana>= 30f && playerMana.GetComponent<Mana>().maxMana<50f ) {
            moneyMaxEnergy=1;
            player.tempEntityMoney-=20f;
        }
        }
        else {
            // Below 30, maxMana is pinned to 30 without a refund.
            playerMana.GetComponent<Mana>().maxMana=30f;
        }
    }

    /// <summary>
    /// This and the downgrades below change only the stat, with no refund or price change, and stop
    /// at a floor: damage 3, money cap 20, bullet speed 2 and money multiplier 1.
    /// </summary>
    public void DecreaseDamagePerShot()
    {
        player.bulletDamage--;
        
        if (player.bulletDamage<=3) {
            player.bulletDamage=3;  
        }
    }



    public void DecreaseMaxMoney()
    {
        // 0.92593 is about 1/1.08, so a cap of 54 returns to 50.
        player.entityMoneyMax=Mathf.RoundToInt(player.entityMoneyMax*0.92593f);
        
        if (player.entityMoneyMax<=20) {
            player.entityMoneyMax=20;
        }
        

        
    }

    public void DecreaseBulletSpeed()
    {
        player.bulletSpeed-=0.5f;
        if (player.bulletSpeed<=2f) {
            player.bulletSpeed=2f;
        }
    }

    public void DecreaseMoneyRegeneration()
    {
        // Steps down by 0.5, which is more than one purchase adds at low values (0.35 from a multi
        // of 1).
        player.multi-=0.5f;
        if (player.multi<=1f) {
            player.multi=1f;
        }
    }

    /// <summary>
    /// Opens the popup 130 units right of the mouse, using Input.mousePosition directly as the
    /// popup's position.
    /// </summary>
    public void setPopupActive() {
    popup.SetActive(true);
    
    // Get the position of the popup
    var pos = Input.mousePosition;
    popup.transform.position=new Vector3(pos.x+130f,pos.y,pos.z);


    }

    public void setPopupInActive() {
    popup.SetActive(false);        
    }

    // Set popups
    public void setPopupFireRate() {
        // Every price setter reopens the popup at the cursor first and then writes its text.
        setPopupActive();
        popupText.SetText("Price : " + moneyTimeBetweenBullet + " money");
    }

    public void setPopupEnergyRegeneration() {
        setPopupActive();
        popupText.SetText("Price : " + moneyEnergyRegeneration + " money");
    }
    
    public void setPopupMaxEnery() {
        setPopupActive();
        int money=moneyMaxEnergy;
        // Mirrors the purchase rule: while maxMana is between 30 and 50, the shown price is 1
        // whatever moneyMaxEnergy holds.
        if (playerMana.GetComponent<Mana>().maxMana>= 30f && playerMana.GetComponent<Mana>().maxMana<50f ) {
        popupText.SetText("Price : 1 money");
        }
        else {
        popupText.SetText("Price : " + money + " money");
        }}

    public void setPopupDamagePerShot() {
        setPopupActive();
        popupText.SetText("Price : " + moneyDamagePerShot + " money");
    }

    public void setPopupMaxMoney() {
        setPopupActive();
        popupText.SetText("Price : " + moneyMaxMoney + " money");    
    }

    public void setPopupBulletSpeed() {
        setPopupActive();
        popupText.SetText("Price : " + moneyBulletSpeed + " money");        
    }

    public void setPopupMoneyRegeneration() {
        setPopupActive();
        popupText.SetText("Price : " + moneyMoneyRegeneration + " money");
    }

    public void setPopupMFireRate() {
        setPopupActive();
        // The refund shown is the price minus 2, clamped at 0.
        int money=moneyTimeBetweenBullet-2;
        if (money<0) { money=0; }
        popupText.SetText("+ " + money + " money");
    }

    public void setPopupMEnergyRegeneration() {
        setPopupActive();
        // Shows what DecreaseEnergyRegeneration would refund next: a price of 9 shows 8 (7.5
        // rounded).
        popupText.SetText("+ " + Mathf.RoundToInt(moneyEnergyRegeneration*0.8334f) + " money");
    }
    
    public void setPopupMMaxEnery() {
        setPopupActive();
        // Shows the price minus 20, clamped at 0.
        int money=moneyMaxEnergy-20;
        if (money<0) { money=0; }
        popupText.SetText("+ " + money + " money");    
    }

}
