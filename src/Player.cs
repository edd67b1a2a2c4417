/*
 * Drives one player-controlled ship. Update turns held keys and buttons into bullets and turrets,
 * and FixedUpdate turns them into movement forces. The float tempEntityMoney serves as both health
 * and currency: it grows each frame by deltaTime times multi up to entityMoneyMax, rises through
 * addMoney and falls through takeDamage. Reaching zero destroys the ship and pays 50 to the player
 * whose id matches the attacker's. Bullets and turrets are paid for from the Mana component on the
 * mana text object and are limited by per-action timers. Start registers the player in the static
 * players list that Turret also searches.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour, IIdeable, IDamageable
{
    public GameObject textPoints;
    public GameObject turret;
    public TextMeshPro money;
    public FloatingTextDamage damageTakenFloatingText;
    public Rigidbody2D entityRb;
    public ParticleSystem explosionDieEffect;
    public ParticleSystem explosionBullet;
    public int bulletDamage;
    public float bulletSpeed;
    public float bulletDelay;
    public float manaPerBullet;
    public GameObject bulletPrefab;
    public Transform firePoint;
    public float bulletRadius;
    public TextMeshProUGUI mana;
    public TextMeshProUGUI AmountTurret;
    public TextMeshProUGUI EnergyForNextTurret;
    public TextMeshProUGUI splashText;
    public Canvas upgradeMenu;
    public int entityMoney;
    public int moneySpent;
    Player[] playersForShakeCamera;
    List<float> entityColorChoice;
    public float entitySpeed = 20;
    public int entityMoneyMax = 100;
    SpriteRenderer spr;
    float delay;
    private Color color;
    public float manaPerTurret = 30;
    public float timeBetweenTurret = 10;
    float delayTurret;
    public float tempEntityMoney;
    public int points = 0;
    private bool canShowMessage = true;
    public float multi = 1;
    /// <summary>
    /// Static and filled in Start; turrets search it to pay whoever made the kill.
    /// </summary>
    public static List<Player> players;
    public GameObject chest;
    public GameObject turretChest;
    public GameObject info;

    public static Player Instance { get; set; }
    public int id { get; set; }

    public List<float> getColorEntity()
    {
        return entityColorChoice;
    }

    public Rigidbody2D GetRb()
    {
        return entityRb;
    }
    void Start()
    {
        // The first player to start creates the list; each player then adds itself below.
        if (players == null)
            players = new List<Player>();
        tempEntityMoney = 90;
        // Bullets and turrets carry this id, so whoever they hit can credit the kill back to this
        // player.
        id = new IdGenerator().getRandomId();
        // Starting both timers at their full delay lets the first shot and first turret happen
        // after one frame instead of a full wait.
        delay = bulletDelay;
        delayTurret = timeBetweenTurret;
        Instance = this;
        // Only players that exist at this moment are captured, and the list is used solely to
        // repeat the camera shake on death.
        playersForShakeCamera = FindObjectsOfType<Player>();
        entityRb = GetComponent<Rigidbody2D>();
        spr = GetComponent<SpriteRenderer>();
        // The list holds four floats read below as red, green, blue and alpha, and the same tint
        // is applied to the ship and its child objects.
        entityColorChoice = new RandomColor().getRandomColor();
        color = new Color(entityColorChoice[0], entityColorChoice[1], entityColorChoice[2], entityColorChoice[3]);
        spr.color = color;
        players.Add(this);
        turretChest.GetComponent<SpriteRenderer>().color = color;
        chest.GetComponent<SpriteRenderer>().color = color;
        info.GetComponent<TextMeshPro>().color = color;

    }
    private List<GameObject> allTurrets;
    private int turretAmount;
    void Update()
    {
        // Holding the middle mouse button runs the game at half speed until it is released. The
        // pause menu's stopped time is left alone.
        if (Input.GetMouseButtonDown(2) && !PauseMenu.isPaused)
        {
            Time.timeScale = 0.5f;
        }
        if (Input.GetMouseButtonUp(2) && !PauseMenu.isPaused)
        {
            Time.timeScale = 1f;
        }
        // The list is rebuilt every frame and counts every object tagged "turret", whichever
        // player placed it.
        allTurrets = new List<GameObject>();
        allTurrets.AddRange(GameObject.FindGameObjectsWithTag("turret"));
        turretAmount = allTurrets.Count;
        // Only the displayed score is scaled by the wave number; for example, 12 points in wave 3
        // show as 36, while points stays 12.
        textPoints.GetComponent<TextMeshPro>().SetText("Points : "+(points * WaveManager.waveNumber));
        // The mana cost per bullet follows the current stats; for example, damage 4 and speed 10
        // cost 7 mana per shot.
        manaPerBullet = (bulletDamage + bulletSpeed) * 0.5f;
        tempEntityMoney += Time.deltaTime*multi;
        // Rounding happens before the clamp, so a large addMoney can show above the maximum for
        // one frame; for example, 150 is displayed and then clamped to 100.
        entityMoney = Mathf.RoundToInt(tempEntityMoney);
        if (tempEntityMoney >= entityMoneyMax)
            tempEntityMoney = entityMoneyMax;
        money.SetText("Money = " + entityMoney);
        money.transform.rotation = Quaternion.identity;
        // The label is kept unrotated and placed 0.8 units to the right of the ship.
        money.transform.position = new Vector3(0.8f, 0, 1) + transform.position;
        delay = delay + Time.deltaTime;
        delayTurret = delayTurret + Time.deltaTime;
        // Holding the left button fires whenever the timer has passed bulletDelay; Shoot resets
        // the timer only when the mana check passes.
        if (Input.GetMouseButton(0) && delay > bulletDelay)
        {
            Shoot();
        }
        if (spaceIsPressed() && delayTurret > timeBetweenTurret)
        {
            spawnTurret();
        }
    }

    void LateUpdate()
    {
        // The cap of five matches the turretAmount <= 4 check in spawnTurret.
        AmountTurret.SetText("Turret : " + turretAmount + " / " + 5);
        if (turretAmount == 5)
        {
            EnergyForNextTurret.SetText("Can't place anymore turret");
        }
        else
        {
            // Each turret already placed adds 60% of the base cost; with manaPerTurret 30 and 2
            // turrets, the next one costs 30 + 2 × 18 = 66.
            EnergyForNextTurret.SetText("Energy required for next turret : " + (manaPerTurret + turretAmount * (manaPerTurret * 0.60f)));
        }
        // The text is rewritten every frame, while its visibility is controlled only by
        // ShowMessage toggling enabled.
        splashText.SetText("Open base for 30 seconds !");
        // canShowMessage makes the message show once per moment the bot count reaches zero; it rearms when
        // bots exist again.
        if(Bot.amountOfBots == 0 && canShowMessage){
            canShowMessage = false;
            StartCoroutine(ShowMessage(4));
        }
        if(Bot.amountOfBots > 0){
            canShowMessage = true;
        }
        
    }

    IEnumerator ShowMessage(float delay) {
        splashText.enabled = true;
        yield return new WaitForSeconds(delay);
        splashText.enabled = false;
    }

    void Shoot()
    {
        // Firing needs enough mana and no upgrade menu open, so clicks in the menus do not spend
        // mana.
        if (mana.GetComponent<Mana>().count >= manaPerBullet && !UpgradeMenu.isInUpgradeMenu && !TurretUpgrade.isInTurretMenu)
        {
            Instantiate(bulletPrefab, firePoint.transform.position, transform.localRotation).GetComponent<Bullet>().setParameters(bulletSpeed, bulletDamage, bulletRadius, color, id);
            mana.GetComponent<Mana>().count = mana.GetComponent<Mana>().count - manaPerBullet;
            delay = 0;
        }
    }

    void spawnTurret()
    {
        // This uses the same cost formula shown in LateUpdate, and turretAmount <= 4 keeps the
        // total at five or fewer.
        if (mana.GetComponent<Mana>().count >= (manaPerTurret + turretAmount * (manaPerTurret * 0.60f)) && turretAmount <= 4)
        {
            // The turret appears half a unit below the ship and is given this player's color and
            // id right after it is created.
            Instantiate(turret, new Vector2(transform.position.x, transform.position.y - 0.5f), Quaternion.identity).GetComponent<Turret>().setParameters(color, id);
            mana.GetComponent<Mana>().count = mana.GetComponent<Mana>().count - (manaPerTurret + turretAmount * (manaPerTurret * 0.60f));
            delayTurret = 0;
        }
    }

    void FixedUpdate()
    {
        // The keys are z, s, q and d; opposite keys cancel out, and two adjacent keys add up to a
        // diagonal push.
        if (zIsPressed())
        {
            entityRb.AddForce(Vector2.up * entitySpeed);
        }
        if (sIsPressed())
        {
            entityRb.AddForce(Vector2.down * entitySpeed);
        }
        if (dIsPressed())
        {
            entityRb.AddForce(Vector2.right * entitySpeed);
        }
        if (qIsPressed())
        {
            entityRb.AddForce(Vector2.left * entitySpeed);
        }
    }

    public void addMoney(int amount)
    {
        // No clamp is applied here; Update caps the balance at entityMoneyMax on the next frame.
        tempEntityMoney = tempEntityMoney + amount;
        FloatingTextDamage textObject = Instantiate(damageTakenFloatingText, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
        textObject.damage = " + " + amount;
        textObject.colorText = new Color(0.21f, 1, 0.1f);
    }

    public void addPoints(int points)
    {
        this.points = this.points + points;
    }

    /// <summary>
    /// The id is the attacker's, and damage is taken straight out of the money balance.
    /// </summary>
    public void takeDamage(int damage, int id)
    {
        FloatingTextDamage textObject = Instantiate(damageTakenFloatingText, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
        textObject.damage = "- " + damage;
        textObject.colorText = new Color(1, 0.14f, 0);
        tempEntityMoney = tempEntityMoney - damage;
        if (tempEntityMoney <= 0)
        {
            GetComponent<spawnSprite>().splashPrefab(0.2f, spr.color);
            // ShakeOnce is called once for each player found in Start, so with two players the
            // camera gets two shake calls.
            foreach (Player i in playersForShakeCamera)
            {
                ShakeCamera.ShakeOnce(1, 0.7f);
            }
            // A turret's kill is credited to its owner as well, because turrets carry their
            // owner's id.
            foreach (Player i in players)
            {
                if (i.id == id)
                {
                    i.addMoney(50);
                }
            }
            tempEntityMoney = 0;
            Instantiate(explosionDieEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
    bool zIsPressed()
    {
        return Input.GetKey("z");
    }
    bool sIsPressed()
    {
        return Input.GetKey("s");
    }
    bool qIsPressed()
    {
        return Input.GetKey("q");
    }
    bool dIsPressed()
    {
        return Input.GetKey("d");
    }

    bool spaceIsPressed()
    {
        return Input.GetKey("space");
    }
}
