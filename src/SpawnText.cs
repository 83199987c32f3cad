/*
 * Shows a random phrase in either the left or the right text at random intervals, and blanks both
 * texts ten seconds after each message. Timing compares time since level load with the time of the
 * last message.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SpawnText : MonoBehaviour
{
    public TMP_Text leftText;
    public TMP_Text rightText;
    private float maxRandomSpawnTime = 60f;
    private float displayTimer = 10f;

    float timeToNextMessage;
    float timeOfLastMessage;
    List<string> phrases;

    void Start()
    {
        timeOfLastMessage = 0;
        displayTimer = 10f;
        // This overrides the field initializer, so the gaps between messages are 30 to 60 seconds.
        maxRandomSpawnTime = 30f;
        phrases = new List<string>()
        {
            "The Light's at the end of the tunnel!!",
            "Keep going! You're nearly there!",
            "Almost there!",
            "Just a little bit further!",
            "You'll be there in no time!",
            "You'll be there before you know it!",
            "You're well on the way to Level 2!",
            "You're so close! Just keep going!",
            "I can almost see the finish line from here!",
            "What if it never ends?"
        };

        GenerateTimeToNextMessage();
    }

    void Update()
    {
        if(Time.timeSinceLevelLoad > (timeOfLastMessage + timeToNextMessage))
        {
            // Rounding Random.value × 10 gives 6 or more only for values of about 0.55 and above,
            // so the left text is chosen a little under half the time.
            if(Mathf.Round(Random.value * 10) > 5)
            {
                leftText.text = phrases[Random.Range(0, phrases.Count)];
            }
            else
            {
                rightText.text = phrases[Random.Range(0, phrases.Count)];
            }

            GenerateTimeToNextMessage();
            timeOfLastMessage = Time.timeSinceLevelLoad;
        }

        // This runs every frame after the display window, so both texts stay blank until the next
        // message.
        if(Time.timeSinceLevelLoad > (timeOfLastMessage + displayTimer))
        {
            leftText.text = "";
            rightText.text = "";
        }
    }

    void GenerateTimeToNextMessage()
    {
        timeToNextMessage = (Random.value * maxRandomSpawnTime) + 30f;
    }
}
