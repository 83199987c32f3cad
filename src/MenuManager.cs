using UnityEngine;
using UnityEngine.SceneManagement;

using TMPro;

/// <summary>
/// Drives pause, options and game-over menus through Escape and Space and the gameOver flag.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set by PlayerMovement once the explosion delay has passed; it is never cleared, so the block
    /// below runs every frame after that while the options are closed.
    /// </summary>
    [HideInInspector]
    public bool gameOver;

    public GameObject gameOverMenu;
    public GameObject pauseMenu, optionsMenu;

    public GameObject popupText;

    void Awake()
    {
        Time.timeScale = 1f;
    }

    private void Start()
    {
        popupText.SetActive(true);
    }

    private void Update()
    {
        //hide pause menu if pressing pause while in pause
        if (Input.GetKeyDown(KeyCode.Escape) && pauseMenu.activeSelf)
        {
            ResumeGame();
        }
        //show pause menu if pressing pause while in game
        else if (Input.GetKeyDown(KeyCode.Escape) && !pauseMenu.activeSelf && !gameOverMenu.activeSelf && !optionsMenu.activeSelf)
        {
            pauseMenu.SetActive(true);
            PauseGame();
        }
        else if(Input.GetKeyDown(KeyCode.Escape) && optionsMenu.activeSelf)
        {
            BackToPauseMenu();
        }

        // Space restarts only from the game-over menu, so it cannot reload mid-run.
        if (Input.GetKeyDown(KeyCode.Space) && gameOverMenu.activeSelf)
        {
            RestartGame();
        }

        if (gameOver && !optionsMenu.activeSelf)
        {
            gameOverMenu.SetActive(true);
            gameOverMenu.GetComponent<LoadHighScore>().CheckHighScore();
            // Pausing here also freezes the 0.25 slow motion set on collision.
            PauseGame();
        }
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        popupText.SetActive(false);
    }

    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        popupText.SetActive(true);
        Time.timeScale = 1;
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("Scenes/Game");
    }

    public void OptionsMenu()
    {
        pauseMenu.SetActive(false);
        gameOverMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }

    public void BackToPauseMenu()
    {
        // Leaving options always saves, whether by button or Escape.
        optionsMenu.GetComponent<SaveOptions>().SaveCurrentOptions();
        optionsMenu.SetActive(false);
        // Options can be opened from either menu, so return to the one matching the game state.
        if (gameOver)
        {
            gameOverMenu.SetActive(true);
        }
        else
        {
            pauseMenu.SetActive(true);
        }
    }
    public void ExitGame()
    {
        SceneManager.LoadScene("Scenes/Menu");
    }
}
