using UnityEngine;

using TMPro;

/// <summary>
/// Shown on the game-over menu; compares the finished run's score with the one saved under
/// "HighScore" in PlayerPrefs.
/// </summary>
public class LoadHighScore : MonoBehaviour
{
    private const string HIGH_SCORE = "High Score: ";

    public GameObject Player;
    public TMP_Text highScoreText;
    public TMP_Text newHighScoreText;

    /// <summary>
    /// Called every frame while the run is over, so it must stay idempotent: after saving a new
    /// record later calls see an equal score and take the else branch, which shows it and leaves
    /// the new-record text as it is.
    /// </summary>
    public void CheckHighScore()
    {
        //check if there's a saved highscore in PlayerPrefs first
        if (PlayerPrefs.HasKey("HighScore"))
        {
            //check if currant score is > than saved high score
            if (Player.GetComponent<KeepScore>().GetEndScore() > PlayerPrefs.GetFloat("HighScore"))
            {
                //then set highscore to current score and save
                PlayerPrefs.SetFloat("HighScore", Player.GetComponent<KeepScore>().GetEndScore());
                PlayerPrefs.Save();

                newHighScoreText.gameObject.SetActive(true);
            }
            else //if score isnt bigger, load the saved highscore from PlayerPrefs
            {
                highScoreText.text = HIGH_SCORE + PlayerPrefs.GetFloat("HighScore").ToString();
            }
        }
        //no saved highscore, so set it to 0 and save
        else 
        {
            // The first finished run creates the key at 0; the next call records it as a new high
            // score.
            PlayerPrefs.SetFloat("HighScore", 0);
            PlayerPrefs.Save();
        }
    }
}
