/*
 * Spawns and paces waves of enemy bots and shows wave information. Start spawns the first wave;
 * every frame, Update refreshes the labels and a bar sized by the live bot count in
 * Bot.amountOfBots. While no bots remain, the room and gate are hidden and a countdown runs. When
 * it reaches zero, the bot stats grow, setNewWave places a new randomized wave and the countdown
 * restarts. While bots remain, the room and gate are active, and the player takes 1000000 damage
 * if it moves past fixed bounds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WaveManager : MonoBehaviour
{
    /// <summary>
    /// Seconds from clearing a wave to the next spawn; it is copied into timeBetweenWaveTemp, the
    /// live countdown.
    /// </summary>
    public float timeBetweenWave=30f;
    public GameObject image;
    public GameObject room;
    public GameObject timetoTextWave;
    public GameObject wave;
    public Player player;
    public TextMeshProUGUI tbotDamagePerSecond;
    public TextMeshProUGUI tbotBulletSpeed;
    public TextMeshProUGUI tbotHitPoints;
    public TextMeshProUGUI amountOfBots;
    
    public Bot bot;
    public GameObject gate;

    private float timeBetweenWaveTemp;

    /// <summary>
    /// Spawn area for bots: x between -7 and 7, y between the values of maxY and minY.
    /// </summary>
    private float maxX=7f;
    private float minX=-7f;
    private float maxY=-4f;
    private float minY=4f;
    private float timerSpawnBot=10f;
    private float timerSpawnBotTemp;
    private float x;
    private float y;
    private int botsInWave;
    /// <summary>
    /// Whole-wave totals that are split among each wave's bots; Update raises them by 11, 2 and
    /// 0.15 before every later wave.
    /// </summary>
    private int botHealth=30;
    private int botDamagePerSecond=5;
    private float botBulletSpeed=3f;

    float botPerRoundTemp=1f;
    /// <summary>
    /// Upper bound on bots per wave, raised by one before every later wave.
    /// </summary>
    int maxBotPerWave=3;

    /// <summary>
    /// Static wave counter that each setNewWave call increments, so the spawn from Start is wave 1.
    /// </summary>
    public static int waveNumber=0;
    private float bulletDelay;

    
    /// <summary>
    /// Splits the totals among a random number of bots and gives each bot randomized damage, delay,
    /// health and bullet speed.
    /// </summary>
    private void setNewWave(int dmgPerSecond,float bulletSpeed,int health) {
        waveNumber++;

        // Integer Random.Range excludes the upper bound, hence the + 1: with maxBotPerWave 3 this
        // gives 1 to 3 bots.
        botsInWave=Random.Range(1,maxBotPerWave+1);
        // Integer division with a floor of 1: 5 damage per second over 2 bots gives 2 each.
        dmgPerSecond/=botsInWave;
        if (dmgPerSecond<1) {
            dmgPerSecond=1;
        }
        for (int i = 0; i < botsInWave; i++)
        {
        x=Random.Range(minX,maxX);
        // Setting a y between min and max
        y=Random.Range(minY,maxY);
        // Block of damage dmgPerSecond/botsInWave randomized
        float damage=Mathf.RoundToInt(Random.Range(dmgPerSecond*0.1f,dmgPerSecond*1.9f));
        // Damage per shot is 10% to 190% of the per-bot rate, rounded and at least 1. The delay
        // below is damage divided by that rate, so each bot still deals the rate: 4 damage at 2
        // per second fires every 2 s.
        if (damage<1f) damage=1f;
        // Rate delay
        bulletDelay=damage/dmgPerSecond;

        // Rerolls the position until no collider lies within the radius (0.2 for the first check,
        // 0.3 for rerolls); this keeps looping as long as the spot is occupied.
        Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(x, y), 0.2f);
        while (hits.Length != 0)                                                      //Checks for overlaps
        {
           x=Random.Range(minX,maxX);
            // Setting a y between min and max
            y=Random.Range(minY,maxY);
            hits = Physics2D.OverlapCircleAll(new Vector2(x,y), 0.3f);
        }
        
        Bot newBot=Instantiate(bot,new Vector3(x,y,0),transform.rotation);

        // Health Block------------
        int healthPerBot=health/botsInWave;
        // Health is the per-bot share scaled by 70% to 130% and stored in the bot's entityMoney:
        // 30 over 2 bots is 15, giving about 10 to 20.
        healthPerBot=Mathf.RoundToInt(Random.Range(healthPerBot*0.7f,healthPerBot*1.3f));
        newBot.entityMoney=healthPerBot;
        // ------------

        newBot.bulletDamage=Mathf.RoundToInt(damage);
        newBot.bulletDelay=bulletDelay;
        // Bullet speed ranges from half to one and a half times the wave value.
        newBot.bulletSpeed=Random.Range(bulletSpeed*0.5f,bulletSpeed*1.5f);
        }

    }


    /// <summary>
    /// The labels show the next wave's values by adding the increments applied before it spawns;
    /// with maxBotPerWave at 3, the bot label reads 1 - 4.
    /// </summary>
    void Update()
    {
        // Manage waves numbers
        wave.GetComponent<TextMeshPro>().SetText("Wave : "+waveNumber);
        // Manage bots damage per sec
        tbotDamagePerSecond.SetText("Total bots damage per sec : " + (botDamagePerSecond+2));
        // Manage bullet speed
        tbotBulletSpeed.SetText("Bot average bullet speed : " + (botBulletSpeed+0.15f));
        // Manage bots hit points
        tbotHitPoints.SetText("Total bots hit points : "+ (botHealth+11));
        // Bots amount per round
        amountOfBots.SetText("There will be : 1 - "+ (maxBotPerWave+1) + " bot(s)");

        // Manage image
        float scaleImage=(4.46f/botsInWave)*Bot.amountOfBots;
        // A bar 4.46 wide, scaled by the share of bots still alive: 2 of 3 left gives 2.97.
        // botsInWave is at least 1 once Start has run.
        image.transform.localScale=new Vector3(scaleImage,0.5f,1f);


        // Manage gates + rooms + respawn with time
        if (Bot.amountOfBots==0) {
            room.SetActive(false);
            gate.SetActive(false);
        // The countdown runs only while no bots remain; its text turns red from 7 seconds down.
        timeBetweenWaveTemp-=Time.deltaTime;
        timetoTextWave.GetComponent<TextMeshPro>().enabled=true;
         if (timeBetweenWaveTemp<=7f) {
            timetoTextWave.GetComponent<TextMeshPro>().color=Color.red;
        }
        else {
            timetoTextWave.GetComponent<TextMeshPro>().color=Color.white;
        }
        timetoTextWave.GetComponent<TextMeshPro>().SetText("Time to next wave : "+ Mathf.RoundToInt(timeBetweenWaveTemp));
        if (timeBetweenWaveTemp<=0) {
            timetoTextWave.GetComponent<TextMeshPro>().enabled=false;
        // Stats grow before the spawn, so the second wave uses 41 health, 7 damage per second and
        // 3.15 bullet speed.
        botHealth+=11;
        botDamagePerSecond+=2;
        botBulletSpeed+=0.15f;
        maxBotPerWave++;
        setNewWave(botDamagePerSecond,botBulletSpeed,botHealth);
        timeBetweenWaveTemp=timeBetweenWave;
        }}
        else {
            gate.SetActive(true);
            room.SetActive(true);
            // While a wave is alive, reaching x at or below -9 or y above 5.5 deals 1000000 damage
            // with id 1.
            if (player.transform.position.x<=-9f || player.transform.position.y>5.5f) {
                player.takeDamage(1000000,1);
            }
        }

    }
    void Start()
    {
        // The first wave uses the initial values, and the countdown starts full for the first
        // clear.
        setNewWave(botDamagePerSecond,botBulletSpeed,botHealth);
        timerSpawnBotTemp=timerSpawnBot;
        timeBetweenWaveTemp=timeBetweenWave;
        
    }


}
