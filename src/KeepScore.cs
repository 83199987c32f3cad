/*
 * Derives the score from time since the level loaded, shows it every frame and fills a progress
 * slider; EndScore stops these updates and stores the final score for later reads.
 */
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class KeepScore : MonoBehaviour
{
    bool gameOver;

    [Range(0f, 100f)]
    public float ProgressSpeed = 10f;
    float progress;

    [HideInInspector]
    public float endScore;

    public TMP_Text scoreText;

    public Slider progressBar;

    void Start()
    {
        scoreText.text = "000";
        gameOver = false;
        progress = 0;
    }

    void Update()
    {
        if(!gameOver)
        {
            scoreText.text = GetScore().ToString();

            //updates the progress bar every 5 in game points
            if(GetScore() - progress > 5)
            {
                // The fill nears 1 but never reaches it: with ProgressSpeed 10, at 10 seconds it
                // is 1 - 10/20 = 0.5, and at 30 seconds it is 0.75.
                progressBar.value = 1 - (ProgressSpeed / (Time.timeSinceLevelLoad + ProgressSpeed));
                progress = GetScore();
            }
        }
    }

    public void EndScore()
    {
        gameOver = true;
        endScore = GetScore();
        scoreText.text = endScore.ToString();
    }

    public void SetScoreState()
    {
        scoreText.gameObject.SetActive(!scoreText.gameObject.activeSelf);
    }

    public float GetEndScore()
    {
        return endScore;
    }

    public float GetScore()
    {
        return Mathf.Round(Time.timeSinceLevelLoad * 100);
    }
}
