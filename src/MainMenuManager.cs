/*
 * Restores timeScale to 1 on wake, as it persists across scene loads; the buttons start the game
 * or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using TMPro;

public class MainMenuManager : MonoBehaviour
{
    void Awake()
    {
        Time.timeScale = 1f;
    }

    public void PlayGame()
    {
        SceneManager.LoadScene("Scenes/Game");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
