/*
 * Shows or hides the between-wave stats panel and mirrors its visibility in a static flag that any
 * script can read.
 */
using TMPro;
using UnityEngine;

public class StatsNextWave : MonoBehaviour
{
    public static bool isInStatsNextWave = false;
    public GameObject pauseMenuUi;
    public void Resume() {
        pauseMenuUi.SetActive(false);
        isInStatsNextWave = false;
    }
    public void Pause() {
        pauseMenuUi.SetActive(true);
        isInStatsNextWave = true;
    }


}
