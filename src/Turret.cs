/*
 * An automatic gun placed by a player. Each frame it finds the bots with an unblocked line from
 * detectPoint, turns toward the nearest one and fires on its own timer. setParameters, called
 * right after Instantiate, sets the owner's color and id; these tint the turret, travel with its
 * bullets and decide who is paid when it dies. tempEntityMoney is its health, and the life bar
 * width tracks its share of startLife. TurretUpgrade rewrites its bullet stats and entityMoney
 * every frame, but Start copies entityMoney into health only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Turret : MonoBehaviour, IIdeable, IDamageable
{

    public int entityMoney = 100;
    public Rigidbody2D entityRb;
    public FloatingTextDamage damageTakenFloatingText;
    public GameObject lifeBar;
    public int id { get; set; }

    public static Turret Instance {get; set;}
    public ParticleSystem explosionDieEffect;
    public ParticleSystem explosionBullet;
    public int bulletDamage;
    public float bulletSpeed;
    public float bulletDelay;
    public GameObject bulletPrefab;
    public Transform firePoint;
    public Transform detectPoint;
    public float bulletRadius;
    public int tempEntityMoney;
    public int startLife;
    Player[] playersForShakeCamera;
    SpriteRenderer spr;
    float delay;

    Color color;

    public Color getColorEntity()
    {
        return color;
    }

    public Rigidbody2D GetRb()
    {
        return entityRb;
    }

    public void setParameters(Color color, int id)
    {
        spr = GetComponent<SpriteRenderer>();
        this.color = color;
        spr.color = color;
        this.id = id;
        
    }

    void shootNearestEnemy()
    {
        // Every bot in the scene is searched and line-tested on every frame.
        Bot[] allBots = FindObjectsOfType<Bot>();
        Bot best = null;
        float bestDist = float.PositiveInfinity;
        List<Bot> visibleBots = new List<Bot>();
        foreach (Bot i in allBots)
        {
            RaycastHit2D[] hits;
            // LinecastAll returns every collider along the segment, so a single terrain or player
            // collider anywhere on the line blocks the bot.
            hits = Physics2D.LinecastAll(detectPoint.transform.position, i.transform.position);
            Debug.DrawLine(detectPoint.transform.position,i.transform.position);
            bool canShootAtBot = false;
            bool canReachBot = true;
            foreach (RaycastHit2D j in hits){
                // Any bot collider on the line sets canShootAtBot, not only the bot being tested.
                if(j.collider.tag == "bot"){
                    canShootAtBot = true;
                }
                if(j.collider.tag == "terrain" || j.collider.tag == "player"){
                    canReachBot = false;
                }
            }
            if(canShootAtBot){
                if(canReachBot){
                    visibleBots.Add(i);
                }
            }
        }

        foreach (Bot i in visibleBots)
        {
            // Distance is measured from the turret's own position, not from detectPoint.
            float currentDist = Vector2.Distance(this.transform.position, i.transform.position);
            if (currentDist < bestDist)
            {
                bestDist = currentDist;
                best = i;
            }
        }

        if (best != null)
        {
            Vector2 direction = new Vector2(best.transform.position.x - this.transform.position.x, best.transform.position.y - this.transform.position.y);
            // Setting up rotates the turret toward the target, so the transform.localRotation used
            // by Shoot points the bullet at it.
            this.transform.up = direction;
            Shoot();
        }


    }

    void Start()
    {
        tempEntityMoney = entityMoney;
        startLife = entityMoney;
        playersForShakeCamera = FindObjectsOfType<Player>();
        delay = bulletDelay;
        Instance = this;
        entityRb = GetComponent<Rigidbody2D>();
        spr = GetComponent<SpriteRenderer>();
        // color is already set here because setParameters runs right after Instantiate, before
        // Start.
        lifeBar.GetComponent<SpriteRenderer>().color = color;
    }

    void Update()
    {
        shootNearestEnemy();
        // The width is proportional to remaining health; for example, startLife 100 and health 40
        // give 0.2 / 100 × 40 = 0.08.
        float entityMoneyScale = 0.2f / startLife * tempEntityMoney;
        lifeBar.transform.localScale = new Vector3(entityMoneyScale, 0.5f, 1);
    }


    void Shoot()
    {
        // The timer only advances on frames where a target was found, so time spent idle does not
        // build up a ready shot.
        delay = delay + Time.deltaTime;
        if (delay > bulletDelay)
        {

            Instantiate(bulletPrefab, firePoint.transform.position, transform.localRotation).GetComponent<Bullet>().setParameters(bulletSpeed, bulletDamage, bulletRadius, color, id);
            delay = 0;
        }
    }



    public void takeDamage(int damage, int id)
    {
        // A turret killed earlier in the frame stays until its end, so later hits are ignored.
        if (tempEntityMoney <= 0)
        {
            return;
        }
        FloatingTextDamage textObject = Instantiate(damageTakenFloatingText, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);   
        textObject.damage = "- " + damage;
        textObject.colorText = new Color(1,0.14f,0);
        tempEntityMoney = tempEntityMoney - damage;
        if (tempEntityMoney <= 0)
        {
            GetComponent<spawnSprite>().splashPrefab(0.2f, spr.color);
            tempEntityMoney = 0;
            Instantiate(explosionDieEffect, transform.position, Quaternion.identity);
            // Destroy takes effect at the end of the frame, so the shake and reward loops below
            // still run.
            Destroy(gameObject);
            foreach (Player i in playersForShakeCamera)
            {
                ShakeCamera.ShakeOnce(1, 0.7f);
            }
            foreach (Player i in Player.players)
            {
                if (i.id == id)
                {
                    // The killer's owner is paid the turret's starting health.
                    i.addMoney(startLife);
                }
            }
        }
    }
}
