using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy bot. entityMoney is its health, and the same value sets its kill reward.
/// </summary>
public class Bot : MonoBehaviour, IIdeable, IDamageable
{

    /// <summary>
    /// Count of live bots across all instances. Start adds one and a lethal takeDamage subtracts
    /// one.
    /// </summary>
    public static int amountOfBots;
    public float entitySpeed = 20f;
    public int entityMoney = 100;
    public Rigidbody2D entityRb;
    public FloatingTextDamage damageTakenFloatingText;
    public Player player;
    public GameObject lifeBar;
    public ParticleSystem explosionDieEffect;
    public ParticleSystem explosionBullet;
    private Player[] playersForShakeCamera;

    //Bullets stuff
    public int bulletDamage;
    public float bulletSpeed;
    public float bulletDelay;
    public float manaPerBullet;
    public GameObject bulletPrefab;
    public Transform firePoint;
    public Transform detectPoint;
    public float bulletRadius;


    List<float> entityColorChoice;
    private SpriteRenderer spr;
    private float delay;
    private Color color;
    public static Bot Instance { get; set; }
    private int tempEntityMoney;
    private int startLife;
    public int id { get; set; }

    public List<float> getColorEntity()
    {
        return this.entityColorChoice;
    }

    public Rigidbody2D GetRb()
    {
        return this.entityRb;
    }

    //The bot always shoots the nearest visible target. Targets both turrets and the player
    private void shootNearestEnemy()
    {
        //Finding all targets and turrets
        GameObject[] entitiesInRange = GameObject.FindGameObjectsWithTag("player");
        GameObject[] turretsInRange = GameObject.FindGameObjectsWithTag("turret");
        //Variables for the bot checking if it can see enemies. It link to what is closest
        GameObject closestObject = null;
        float distance = Mathf.Infinity;
        //Variable for checking if enemies are in range. They are added here if yes
        List<GameObject> potentialEnemies = new List<GameObject>();

        //Combining all objects with the "player" and "turret" tags
        List<GameObject> objects = new List<GameObject>();
        objects.AddRange(entitiesInRange);
        objects.AddRange(turretsInRange);

        //Loop all target objects
        foreach (GameObject enemy in objects)
        {
            //Linecast to enemy
            RaycastHit2D[] hitsEnemy = Physics2D.LinecastAll(detectPoint.transform.position, enemy.transform.position);
            Debug.DrawLine(detectPoint.transform.position, enemy.transform.position);


            //Variable for checking if there is enemy in the path of linecast
            bool canShootAtEnemy = false;
            //Variable for checking if there are any obstacles in the way
            bool canReachEnemy = true;

            //Loop every location linecast has reached on the path to the enemy
            foreach (RaycastHit2D hit in hitsEnemy)
            {
                //Checking if this part of linecast has hit an enemy
                if (hit.collider.tag == "turret" || hit.collider.tag == "player")
                {
                    canShootAtEnemy = true;
                }
                // A hit on any other bot blocks the shot, so bots do not fire through each other.
                // The bot's own collider is told apart by id.
                Bot bot = hit.collider.GetComponent<Bot>();
                //Checking if an obstacle is in the path of linecast
                if (hit.collider.tag == "terrain")
                {
                    // The order of hits does not matter: any terrain hit on the segment rules this
                    // target out.
                    canReachEnemy = false;
                }
                if (bot != null && bot.id != this.id)
                {
                    canReachEnemy = false;
                }
            }


            //If enemy can be shoot at, then add it to potential target list
            if (canShootAtEnemy)
            {
                if (canReachEnemy)
                {
                    potentialEnemies.Add(enemy);
                }
            }



        }

        //Checking every potential target from list of enemies
        foreach (GameObject enemy in potentialEnemies)
        {
            //Estimating the distance between the bot and an enemy
            float distanceToEnemy = Vector2.Distance(transform.position, enemy.transform.position);

            //If this enemy is the closest enemy so far, set it as the closest
            if (distanceToEnemy < distance)
            {
                distance = distanceToEnemy;
                closestObject = enemy;
            }
        }

        // With no visible target the bot neither turns nor advances its fire timer, because delay
        // only grows inside Shoot.
        if (closestObject != null)
        {
            Vector2 lookAtTarget = new Vector2(closestObject.transform.position.x - transform.position.x, closestObject.transform.position.y - transform.position.y);
            // Bullets spawn with this rotation and fly along their up axis, so turning here also
            // aims the shot.
            transform.up = lookAtTarget;
            Shoot();
        }

    }
    // Start is called before the first frame update
    void Start()
    {
        amountOfBots += 1;
        // The id tags every bullet this bot fires and lets the linecast skip the bot's own
        // collider.
        this.id = new IdGenerator().getRandomId();
        playersForShakeCamera = FindObjectsOfType<Player>();
        // The timer starts full, so the first frame with a visible target already fires.
        delay = bulletDelay;
        Instance = this;
        entityRb = GetComponent<Rigidbody2D>();
        spr = GetComponent<SpriteRenderer>();
        entityColorChoice = new RandomColor().getRandomColor();
        color = new Color(entityColorChoice[0], entityColorChoice[1], entityColorChoice[2], entityColorChoice[3]);
        spr.color = color;
        lifeBar.GetComponent<SpriteRenderer>().color = color;
        // Both copies keep the starting health. entityMoney then falls as damage arrives.
        tempEntityMoney = entityMoney;
        startLife = this.entityMoney;
    }

    // Update is called once per frame
    void Update()
    {
        //Game stuff
        shootNearestEnemy();

        // The bar is 0.2 wide at full health and shrinks linearly: with a start of 100 and 40
        // left, 0.2 / 100 * 40 = 0.08.
        float lifeBarWidth = 0.2f / tempEntityMoney * entityMoney;
        lifeBar.transform.localScale = new Vector3(lifeBarWidth, 0.5f, 1);
    }

    private void Shoot()
    {
        delay += Time.deltaTime;
        // At most one bullet per bulletDelay seconds counted over frames with a target, and never
        // more than one per frame.
        if (delay > bulletDelay)
        {
            GameObject bulletClone = Instantiate(bulletPrefab, firePoint.transform.position, transform.localRotation);
            Bullet bulletScript = bulletClone.GetComponent<Bullet>();
            // The bullet carries the shooter's id so the target knows whom to credit.
            bulletScript.setParameters(bulletSpeed, bulletDamage, bulletRadius, this.color, this.id);
            delay = 0;
        }

    }
    /// <summary>
    /// The id here is the shooter's, not this bot's. Health at zero or below kills the bot.
    /// </summary>
    public void takeDamage(int damage, int id)
    {
        // A bot killed earlier in the frame stays until its end, so later hits are ignored.
        if (entityMoney <= 0)
        {
            return;
        }
        FloatingTextDamage cloneFTD = Instantiate(damageTakenFloatingText, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
        cloneFTD.damage = " - " + damage.ToString();
        cloneFTD.colorText = new Color(1f, 1f, 1f);
        entityMoney -= damage;

        if (entityMoney <= 0)
        {
            GetComponent<spawnSprite>().splashPrefab(0.2f, spr.color);
            entityMoney = 0;
            Instantiate(explosionDieEffect, transform.position, Quaternion.identity);
            amountOfBots -= 1;
            // Destroy only takes effect at the end of the frame, so the reward code below still
            // runs.
            Destroy(gameObject);
            foreach (var item in playersForShakeCamera)
            {
                ShakeCamera.ShakeOnce(1f, 0.7f);
            }

            foreach (var item in Player.players)
            {
                if (item.id == id)
                {
                    // The reward comes from starting health: a start of 100 pays round(70) = 70
                    // money and 100 / 4 = 25 points. Integer division means a start of 10 pays 2
                    // points.
                    item.addMoney(Mathf.RoundToInt(tempEntityMoney * 0.7f));
                    item.addPoints(startLife / 4);
                }
            }
        }
    }

}
