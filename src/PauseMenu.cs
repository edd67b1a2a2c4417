/*
 * Shows or hides the pause overlay and sets game time to frozen or normal speed. isPaused is
 * static, so other scripts read it without a reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public static bool isPaused;
    public GameObject pauseMenuUi;
    public void Resume()
    {
        pauseMenuUi.SetActive(false);
        Time.timeScale = 1f;
        isPaused = false;
    }
    public void Pause()
    {
        pauseMenuUi.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;
    }
    public void LoadOptions()
    {

    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
