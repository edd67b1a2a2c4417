// The start: does the host's part and no more. It builds in code the scene and prefabs that Unity
// would load, runs the frame loop of the stand-in (stubs/UnityEngine) and takes the player's input
// as typed commands, one a line. See README.md for the commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The constructor builds the whole scene at once and keeps in its public fields the scripts that
/// Click and Show need. Command then drives everything one line at a time, so a Game must exist
/// before any command is given.
/// </summary>
public class Game
{
    public Player player;
    public Mana mana;
    public WaveManager waveManager;
    public UpgradeMenu upgradeMenu;
    public TurretUpgrade turretUpgrade;
    public PauseMenu pauseMenu;
    /// <summary>
    /// Root of the prefab objects, and it stays inactive. Instantiate copies each child's own
    /// active flag, which is true, and gives the clone its own parent, so the clones that scripts
    /// make are live while the prefabs are not.
    /// </summary>
    public Transform prefabs;
    /// <summary>
    /// Command, Click and Show write here, so replacing it redirects their messages. Exceptions
    /// inside frame callbacks are still printed to Console.Error.
    /// </summary>
    public TextWriter output = Console.Out;

    public static void Main()
    {
        var game = new Game();
        string line;
        // Host.quit is checked before each read, so a quit set during a run command ends the loop
        // without waiting for another line. End of input also ends it.
        while (!Host.quit && (line = Console.ReadLine()) != null)
            game.Command(line);
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent. The player's
    /// fire point, made with (0, 0.6), sits 0.6 units along the player's own up direction and turns
    /// with it.
    /// </summary>
    public static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    /// <summary>
    /// Adds a renderer, then a circle collider only when radius is above zero (the bat gets none),
    /// then the script T. T is returned so the caller can set its fields.
    /// </summary>
    static T Sprite<T>(GameObject gameObject, float radius = 0, bool isTrigger = false) where T : MonoBehaviour, new()
    {
        gameObject.AddComponent<SpriteRenderer>();
        if (radius > 0)
        {
            CircleCollider2D collider = gameObject.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = isTrigger;
        }
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// A text made with enabled false is skipped by Show until a script enables it, as happens with
    /// the splash text.
    /// </summary>
    static T Text<T>(string name, float x, float y, Transform parent = null, bool enabled = true) where T : TMP_Text, new()
    {
        T text = Make(name, x, y, parent).AddComponent<T>();
        text.enabled = enabled;
        return text;
    }

    static Rigidbody2D Body(GameObject gameObject, float drag)
    {
        Rigidbody2D body = gameObject.AddComponent<Rigidbody2D>();
        body.drag = drag;
        return body;
    }

    /// <summary>
    /// Panels start inactive, so Show leaves out their texts and Click will not call their menu's
    /// buttons until the menu script activates the panel.
    /// </summary>
    static GameObject Panel(string name, Transform canvas)
    {
        GameObject panel = Make(name, 0, 0, canvas);
        panel.SetActive(false);
        return panel;
    }

    public Game()
    {
        // Must come first, because NewScene empties the host's object list and anything made
        // before it would drop out of the scene. Passing the scripts' assembly resets their static
        // fields, such as the camera shake's instance.
        Host.NewScene(typeof(Player).Assembly);
        // Tagged MainCamera so Camera.main finds it. Its position is set here, before
        // ShakeCamera's Start records it as the rest position in the first frame.
        GameObject camera = Make("Main Camera", 0, 0, tag: "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<ShakeCamera>();

        // Prefabs hang under an inactive root, so they are not part of the scene.
        prefabs = Make("Prefabs", 0, 0).transform;
        prefabs.gameObject.SetActive(false);
        GameObject splatter = Make("Splatter", 0, 0, prefabs);
        splatter.AddComponent<SpriteRenderer>();
        // One array shared by every sprite setup below. When a prefab is cloned, Instantiate gives
        // the clone a new array that still points at this same splatter, because the splatter lies
        // outside the cloned hierarchy.
        GameObject[] splatters = { splatter };
        ParticleSystem impact = Make("Impact", 0, 0, prefabs).AddComponent<ParticleSystem>();
        ParticleSystem explosion = Make("Explosion", 0, 0, prefabs).AddComponent<ParticleSystem>();
        GameObject floating = Make("Floating text", 0, 0, prefabs);
        floating.AddComponent<TextMeshPro>();
        FloatingTextDamage floatingText = floating.AddComponent<FloatingTextDamage>();

        GameObject bulletObject = Make("Bullet", 0, 0, prefabs);
        bulletObject.AddComponent<TrailRenderer>();
        Sprite<spawnSprite>(bulletObject, 1, true).sprites = splatters;
        Bullet bullet = bulletObject.AddComponent<Bullet>();
        bullet.rb = Body(bulletObject, 0);
        bullet.bulletImpact = impact;
        bullet.sprites = splatters;

        GameObject batObject = Make("Bat", 0, 0, prefabs);
        // The field points at the bat's own transform, so on a clone it is remapped to the clone's
        // transform rather than the prefab's.
        Sprite<Bat>(batObject).bat = batObject.transform;

        // HUD
        mana = Text<TextMeshProUGUI>("Energy", -6, 7).gameObject.AddComponent<Mana>();
        // The Mana script, the player and the upgrade menu hold this same text component, so what
        // one writes the others read. count starts equal to maxMana, both 30.
        mana.mana = mana.GetComponent<TextMeshProUGUI>();
        mana.count = 30;
        mana.maxMana = 30;
        mana.multi = 2;
        TextMeshProUGUI amountTurret = Text<TextMeshProUGUI>("Turret count", -1, 7);
        TextMeshProUGUI energyForNextTurret = Text<TextMeshProUGUI>("Next turret", 4, 7);
        TextMeshProUGUI splashText = Text<TextMeshProUGUI>("Splash", 0, 3, enabled: false);
        GameObject points = Make("Points", 10, 7);
        points.AddComponent<TextMeshPro>();

        // The base outside the arena
        GameObject chest = Make("Chest", -11, 2, tag: "chest");
        Sprite<spawnSprite>(chest, 0.5f).sprites = splatters;
        GameObject info = Make("Info", -11, 0, tag: "info");
        info.AddComponent<TextMeshPro>().SetText("Info");
        info.AddComponent<CircleCollider2D>().radius = 0.5f;
        GameObject turretChest = Make("Turret Upgrade", -11, -2, tag: "turretupgrade");
        Sprite<spawnSprite>(turretChest, 0.5f).sprites = splatters;

        GameObject playerObject = Make("Player", 0, -5.5f, tag: "player");
        player = Sprite<Player>(playerObject, 0.35f);
        playerObject.AddComponent<spawnSprite>().sprites = splatters;
        playerObject.AddComponent<FaceMouse>();
        player.entityRb = Body(playerObject, 5);
        player.firePoint = Make("Fire point", 0, 0.6f, playerObject.transform).transform;
        player.money = Text<TextMeshPro>("Money", 0.8f, 0, playerObject.transform);
        player.textPoints = points;
        player.damageTakenFloatingText = floatingText;
        player.explosionDieEffect = explosion;
        player.explosionBullet = impact;
        // Player bullet damage 4, speed 10 and delay 0.5, as the scripts' comments give them.
        player.bulletDamage = 4;
        player.bulletSpeed = 10;
        player.bulletDelay = 0.5f;
        player.bulletRadius = 0.1f;
        player.bulletPrefab = bulletObject;
        player.mana = mana.mana;
        player.AmountTurret = amountTurret;
        player.EnergyForNextTurret = energyForNextTurret;
        player.splashText = splashText;
        player.chest = chest;
        player.turretChest = turretChest;
        player.info = info;

        // The player gets the turret prefab itself, which stays inactive under the prefab root.
        // detectPoint is the turret's own transform, so on each clone it becomes the clone's
        // transform.
        GameObject turretObject = Make("Turret", 0, 0, prefabs, "turret");
        Turret turret = Sprite<Turret>(turretObject, 0.25f);
        turretObject.AddComponent<spawnSprite>().sprites = splatters;
        turret.entityMoney = 15;
        turret.damageTakenFloatingText = floatingText;
        turret.lifeBar = Make("Life bar", 0, 0.5f, turretObject.transform);
        turret.lifeBar.AddComponent<SpriteRenderer>();
        turret.explosionDieEffect = explosion;
        turret.explosionBullet = impact;
        turret.bulletPrefab = bulletObject;
        turret.firePoint = Make("Fire point", 0, 0.45f, turretObject.transform).transform;
        turret.detectPoint = turretObject.transform;
        turret.bulletRadius = 0.1f;
        player.turret = turretObject;

        GameObject botObject = Make("Bot", 0, 0, prefabs, "bot");
        Bot bot = Sprite<Bot>(botObject, 0.4f);
        botObject.AddComponent<spawnSprite>().sprites = splatters;
        bot.entityRb = Body(botObject, 5);
        bot.damageTakenFloatingText = floatingText;
        // The scene's player lies outside the bot prefab, so every clone keeps this same reference
        // instead of a copy.
        bot.player = player;
        bot.lifeBar = Make("Life bar", 0, 0.6f, botObject.transform);
        bot.lifeBar.AddComponent<SpriteRenderer>();
        bot.explosionDieEffect = explosion;
        bot.explosionBullet = impact;
        bot.bulletPrefab = bulletObject;
        bot.firePoint = Make("Fire point", 0, 0.6f, botObject.transform).transform;
        bot.detectPoint = botObject.transform;
        bot.bulletRadius = 0.1f;

        // The four menus, their panels hidden at start
        GameObject upgradeCanvas = Make("UpgradeMenu", 0, 0);
        // The player holds the upgrade Canvas, while the Game keeps the UpgradeMenu script. The
        // canvas objects of all four menus stay active, and only their panels are hidden.
        player.upgradeMenu = upgradeCanvas.AddComponent<Canvas>();
        upgradeMenu = upgradeCanvas.AddComponent<UpgradeMenu>();
        upgradeMenu.player = player;
        upgradeMenu.playerMana = mana.mana;
        upgradeMenu.upgradeMenuUI = Panel("Upgrade panel", upgradeCanvas.transform);
        Transform shop = upgradeMenu.upgradeMenuUI.transform;
        upgradeMenu.rateOfFireText = Text<TextMeshProUGUI>("Rate of fire", -4, 4, shop);
        upgradeMenu.energyRegeneration = Text<TextMeshProUGUI>("Energy regeneration", -4, 3, shop);
        upgradeMenu.maxEnergy = Text<TextMeshProUGUI>("Max energy", -4, 2, shop);
        upgradeMenu.damagePerBullet = Text<TextMeshProUGUI>("Damage per bullet", -4, 1, shop);
        upgradeMenu.maxMoney = Text<TextMeshProUGUI>("Max money", -4, 0, shop);
        upgradeMenu.bulletSpeed = Text<TextMeshProUGUI>("Bullet speed", -4, -1, shop);
        upgradeMenu.moneyRegeneration = Text<TextMeshProUGUI>("Money regeneration", -4, -2, shop);
        upgradeMenu.energyPerShot = Text<TextMeshProUGUI>("Energy per shot", -4, -3, shop);
        upgradeMenu.energyPerSecond = Text<TextMeshProUGUI>("Energy per second", -4, -4, shop);
        upgradeMenu.popupText = Text<TextMeshProUGUI>("Popup", 0, 0, shop);
        // The popup is the popup text's own object inside the panel, so it can be shown only while
        // the panel is active.
        upgradeMenu.popup = upgradeMenu.popupText.gameObject;

        GameObject statsCanvas = Make("StatsNextWave", 0, 0);
        Canvas statsNextRound = statsCanvas.AddComponent<Canvas>();
        // No field keeps this script, so Click cannot press its buttons. The wave manager holds
        // the texts inside its panel.
        StatsNextWave statsNextWave = statsCanvas.AddComponent<StatsNextWave>();
        statsNextWave.pauseMenuUi = Panel("Stats panel", statsCanvas.transform);

        GameObject turretCanvas = Make("TurretUpgrade", 0, 0);
        Canvas turretMenu = turretCanvas.AddComponent<Canvas>();
        turretUpgrade = turretCanvas.AddComponent<TurretUpgrade>();
        turretUpgrade.player = player;
        turretUpgrade.upgradeTurretMenuUI = Panel("Turret panel", turretCanvas.transform);
        Transform turretPanel = turretUpgrade.upgradeTurretMenuUI.transform;
        turretUpgrade.rateOfFireText = Text<TextMeshProUGUI>("Turret rate of fire", -4, 3, turretPanel);
        turretUpgrade.bulletDamage = Text<TextMeshProUGUI>("Turret damage", -4, 2, turretPanel);
        turretUpgrade.bulletSpeed = Text<TextMeshProUGUI>("Turret bullet speed", -4, 1, turretPanel);
        turretUpgrade.priceLife = Text<TextMeshProUGUI>("Turret life", -4, 0, turretPanel);
        turretUpgrade.priceFirstTurret = Text<TextMeshProUGUI>("First turret energy", -4, -1, turretPanel);
        turretUpgrade.popupText = Text<TextMeshProUGUI>("Popup", 0, 0, turretPanel);
        turretUpgrade.popup = turretUpgrade.popupText.gameObject;

        GameObject pauseCanvas = Make("PauseMenu", 0, 0);
        Canvas pauseMenuCanvas = pauseCanvas.AddComponent<Canvas>();
        pauseMenu = pauseCanvas.AddComponent<PauseMenu>();
        pauseMenu.pauseMenuUi = Panel("Pause panel", pauseCanvas.transform);
        Text<TextMeshProUGUI>("Paused", 0, 0, pauseMenu.pauseMenuUi.transform).SetText("Paused");

        GameObject waveObject = Make("WaveManager", 0, 0);
        waveManager = waveObject.AddComponent<WaveManager>();
        waveManager.player = player;
        waveManager.bot = bot;
        waveManager.image = Make("Wave bar", 0, 6.5f);
        waveManager.image.AddComponent<SpriteRenderer>();
        waveManager.room = Make("Room", 0, 0);
        waveManager.room.AddComponent<SpriteRenderer>();
        waveManager.gate = Make("Gate", -8.5f, 0);
        waveManager.gate.AddComponent<SpriteRenderer>();
        waveManager.wave = Make("Wave", -10, 7);
        waveManager.wave.AddComponent<TextMeshPro>();
        waveManager.timetoTextWave = Make("Time to next wave", 0, 5);
        waveManager.timetoTextWave.AddComponent<TextMeshPro>().enabled = false;
        Transform statsPanel = statsNextWave.pauseMenuUi.transform;
        waveManager.tbotDamagePerSecond = Text<TextMeshProUGUI>("Bots damage per sec", -4, 2, statsPanel);
        waveManager.tbotBulletSpeed = Text<TextMeshProUGUI>("Bots bullet speed", -4, 1, statsPanel);
        waveManager.tbotHitPoints = Text<TextMeshProUGUI>("Bots hit points", -4, 0, statsPanel);
        waveManager.amountOfBots = Text<TextMeshProUGUI>("Bots amount", -4, -1, statsPanel);

        ObjectClicker clicker = Make("ObjectClicker", 0, 0).AddComponent<ObjectClicker>();
        clicker.upgradeMenu = player.upgradeMenu;
        clicker.statsNextRound = statsNextRound;
        clicker.turretMenu = turretMenu;
        clicker.pauseMenu = pauseMenuCanvas;
        clicker.bat = batObject;
    }

    /// <summary>One command line: down K, up K, mouse X Y, run N, click M or show.</summary>
    public void Command(string line)
    {
        // Splitting drops empty entries, so a blank line reaches case null and does nothing. A
        // missing argument, or a number that Parse cannot read, throws out of Command and so ends
        // Main.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "down":
                // Pressing a key that is already held adds no new down event, so GetKeyDown sees
                // only the first press, during the next frame run.
                Input.Press(words[1]);
                break;
            case "up":
                Input.Release(words[1]);
                break;
            case "mouse":
                // Coordinates are screen pixels from the bottom-left. With the camera at (0, 0),
                // orthographicSize 8 and a 720-pixel height, 45 pixels make a unit, so mouse 685
                // 360 points at world (1, 0).
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                break;
            case "run":
                // Each frame is 0.02 s of unscaled time, so run 50 advances one second at time
                // scale 1. The count is parsed anew on each pass, and a quit stops the loop early.
                for (int i = 0; i < int.Parse(words[1]) && !Host.quit; i++)
                    Host.Frame();
                break;
            case "click":
                Click(words[1]);
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>A button of the menu whose panel is shown: calls that public method of the menu's script.</summary>
    void Click(string method)
    {
        var menus = new (MonoBehaviour script, GameObject panel)[]
        {
            (upgradeMenu, upgradeMenu.upgradeMenuUI), (turretUpgrade, turretUpgrade.upgradeTurretMenuUI), (pauseMenu, pauseMenu.pauseMenuUi),
        };
        foreach (var (script, panel) in menus)
        {
            MethodInfo button = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (panel.activeInHierarchy && button != null)
            {
                button.Invoke(script, null);
                return;
            }
        }
        output.WriteLine("no button " + method + " is shown");
    }

    /// <summary>
    /// Lists only objects active in the hierarchy, in creation order. First comes every enabled
    /// text with its content, then every sprite renderer and particle system with its tag and world
    /// position. Prefabs never appear, because their root is inactive.
    /// </summary>
    void Show()
    {
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled))
            output.WriteLine(text.name + ": " + text.text);
        foreach (Component shown in UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c is SpriteRenderer || c is ParticleSystem))
            output.WriteLine(shown.name + " [" + shown.tag + "] at " + shown.transform.position);
    }
}
