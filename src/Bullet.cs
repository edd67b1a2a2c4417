/*
 * Carries a projectile's damage, speed and colour from its shooter and handles its first trigger
 * contact. The shooter calls setParameters right after Instantiate, before Start runs, so Start
 * can size the bullet and launch it from those values. On contact the bullet splashes paint,
 * damages tagged targets under the shooter's id, pushes any rigidbody, spawns an impact effect and
 * destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour, IIdeable
{
    public float speed;
    public int damage;
    public float radius;
    public Rigidbody2D rb;
    public ParticleSystem bulletImpact;
    float scale;
    SpriteRenderer spr;
    private Vector3 posStart;
    private Color color;
    public GameObject[] sprites;
    public int id { get; set; }

    public void setParameters(float speed, int damage, float radius, Color color, int id)
    {
        this.speed = speed;
        this.damage = damage;
        this.radius = radius;
        spr = GetComponent<SpriteRenderer>();
        this.color = color;
        spr.color = color;
        this.id = id;
    }
    void Start()
    {
        // Size grows with damage: damage 50 gives a scale of 0.2 and a trail width of 10.
        scale = damage / 250f;
        rb.velocity = transform.up * speed;
        transform.localScale = new Vector3(scale, scale, scale);
        GetComponent<TrailRenderer>().startColor = color;
        GetComponent<TrailRenderer>().widthMultiplier = scale * 50;
        posStart = transform.position;
    }
    void OnTriggerEnter2D(Collider2D hitCollider)
    {

        if (hitCollider.name == "g1" || hitCollider.name == "g2" || hitCollider.name == "g3" || hitCollider.name == "g4" || hitCollider.name == "sword" || hitCollider.tag == "hurdle" || hitCollider.tag == "ring")
        {
            GetComponent<spawnSprite>().splashPrefab(scale, color, hitCollider);
        }
        else
        {
            GetComponent<spawnSprite>().splashPrefab(scale, color);
        }

        IDamageable damageable = hitCollider.GetComponent<IDamageable>();

        if (hitCollider.tag == "player" || hitCollider.tag == "bot" || hitCollider.tag == "turret")
        {
            // Damage varies by ±25%. Damage 40 rolls a float from 30 to 50, which is then rounded.
            // The shooter's id lets the target credit the kill.
            damageable.takeDamage(Mathf.RoundToInt(Random.Range(Mathf.Round(damage * 0.75f), Mathf.Round(damage * 1.25f))), id);
        }

        // The impulse is about 29.9 × scale, so scale 0.2 gives about 6. It points from where the
        // bullet was fired, not from the point of contact.
        float force = 16.6f * scale * 1.8f;
        Rigidbody2D hitRb = hitCollider.GetComponent<Rigidbody2D>();
        if (hitRb != null)
        {
            Vector2 direction = hitRb.transform.position - posStart;
            direction = direction.normalized * force;
            hitRb.AddForce(direction, ForceMode2D.Impulse);
        }




        var main = bulletImpact.main;


        main.startColor = GetComponent<SpriteRenderer>().color;
        main.startLifetime = speed * 0.08f;
        main.startSpeed = speed * 0.5f;
        // Particle size is 80 × scale, capped at 4, which scale 0.05 already reaches.
        float startSize = scale * 80;
        if (startSize > 4)
            startSize = 4;
        main.startSize = startSize;

        var emission = bulletImpact.emission;
        // The burst count is scale × 2000, so 0.05 gives 100, while any value from 125 upward
        // drops to 75.
        float burstCount = scale * 2000;
        if (burstCount >= 125)
            burstCount = 75;
        emission.SetBurst(0, new ParticleSystem.Burst(0, burstCount));


        Instantiate(bulletImpact, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }

}
