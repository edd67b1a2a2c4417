/*
 * Runs two jobs each frame: a bat spawner and the in-world menu controls. A countdown spawns a bat
 * at one of seven fixed points every 12 seconds. A right click on the Chest, Info or Turret
 * Upgrade object, with the player within 2 units of it, calls Pause on that object's canvas and
 * Resume on the other two. Walking away or pressing Escape calls Resume on them, and Escape
 * toggles the pause menu only when no menu flag is set.
 */
using UnityEngine;

public class ObjectClicker : MonoBehaviour
{
    public Canvas upgradeMenu;
    public Canvas statsNextRound;
    public Canvas turretMenu;
    public Canvas pauseMenu;
    public GameObject bat;

    /// <summary>
    /// This timer counts down from batTime and is reset to it after each spawn. Start sets it, so
    /// the first bat appears 12 seconds in.
    /// </summary>
    private float batTimeTemp;

    private float distance = 2f;
    private float batTime = 12f;
    /// <summary>
    /// Entries at the same index in the two arrays form one spawn point. For example, index 3 is
    /// (15, 0.6).
    /// </summary>
    float[] batSpawnX = new float[] { -12f, 0.5f, 13f, 15f, 13f, 3f, -8.7f };
    float[] batSpawnY = new float[] { -7f, -12f, -9f, 0.6f, 10f, 11.7f, 12.1f };
    int spawnIndex;

    void Start()
    {
        batTimeTemp = batTime;
    }

    void Update()
    {


        batTimeTemp -= Time.deltaTime;
        if (batTimeTemp <= 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to 6. Both arrays must keep the same length.
            spawnIndex = Random.Range(0, batSpawnX.Length);
            SpawnBat(Random.Range(batTime * 0.5f, batTime * 1.5f));
            batTimeTemp = batTime;
        }



        if (Input.GetMouseButtonDown(1))
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A raycast with a zero direction returns whatever collider lies under the cursor
            // point.
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(mousePosition.x, mousePosition.y), Vector2.zero);

            if (hit.collider != null && GameObject.FindGameObjectWithTag("player") != null)
            {
                // The click counts only when the clicked object is within 2 units of the first
                // object tagged player.
                if (hit.collider.name == "Chest" && Vector2.Distance(hit.collider.transform.position, GameObject.FindGameObjectWithTag("player").transform.position) <= distance)
                {
                    upgradeMenu.GetComponent<UpgradeMenu>().Pause();
                    statsNextRound.GetComponent<StatsNextWave>().Resume();
                    turretMenu.GetComponent<TurretUpgrade>().Resume();
                }

                if (hit.collider.name == "Info" && Vector2.Distance(hit.collider.transform.position, GameObject.FindGameObjectWithTag("player").transform.position) <= distance)
                {
                    statsNextRound.GetComponent<StatsNextWave>().Pause();
                    upgradeMenu.GetComponent<UpgradeMenu>().Resume();
                    turretMenu.GetComponent<TurretUpgrade>().Resume();
                }
                if (hit.collider.name == "Turret Upgrade" && Vector2.Distance(hit.collider.transform.position, GameObject.FindGameObjectWithTag("player").transform.position) <= distance)
                {
                    turretMenu.GetComponent<TurretUpgrade>().Pause();
                    statsNextRound.GetComponent<StatsNextWave>().Resume();
                    upgradeMenu.GetComponent<UpgradeMenu>().Resume();
                }
            }
        }

        // Any open menu closes once the player is more than 2 units away. Objects tagged chest,
        // info and turretupgrade must exist, or FindGameObjectWithTag returns null and this
        // throws. A dead player is gone, and then nothing is measured.
        if (GameObject.FindGameObjectWithTag("player") != null && Vector2.Distance(GameObject.FindGameObjectWithTag("chest").transform.position, GameObject.FindGameObjectWithTag("player").transform.position) > distance)
        {
            upgradeMenu.GetComponent<UpgradeMenu>().Resume();
        }
        if (GameObject.FindGameObjectWithTag("player") != null && Vector2.Distance(GameObject.FindGameObjectWithTag("info").transform.position, GameObject.FindGameObjectWithTag("player").transform.position) > distance)
        {
            statsNextRound.GetComponent<StatsNextWave>().Resume();
        }
        if (GameObject.FindGameObjectWithTag("player") != null && Vector2.Distance(GameObject.FindGameObjectWithTag("turretupgrade").transform.position, GameObject.FindGameObjectWithTag("player").transform.position) > distance)
        {
            turretMenu.GetComponent<TurretUpgrade>().Resume();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Pausing needs every menu flag to be clear. If the pause menu is already open, Escape
            // resumes it instead.
            if ((!PauseMenu.isPaused) && (!TurretUpgrade.isInTurretMenu) && (!UpgradeMenu.isInUpgradeMenu) && (!StatsNextWave.isInStatsNextWave))
            {
                pauseMenu.GetComponent<PauseMenu>().Pause();
            }
            else if (PauseMenu.isPaused)
            {
                pauseMenu.GetComponent<PauseMenu>().Resume();
            }
        }
        // This runs in the same frame as the check above, so Escape also calls Resume on all three
        // other menus, whether or not the pause menu changed.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            statsNextRound.GetComponent<StatsNextWave>().Resume();
            upgradeMenu.GetComponent<UpgradeMenu>().Resume();
            turretMenu.GetComponent<TurretUpgrade>().Resume();
        }
    }
    private void SpawnBat(float delay)
    {
        Instantiate(bat, new Vector2(batSpawnX[spawnIndex], batSpawnY[spawnIndex]), transform.rotation);
    }
}
