/*
 * Applies saved PlayerPrefs options when the scene starts. Music volume goes to the soundtrack and
 * its slider, sounds volume goes to every listed source and its slider, and the score toggle sets
 * the toggle and the score text's visibility. A missing key is written with its default. The
 * scene's current volumes and sliders are then left as they are, but the score text is hidden. One
 * Save at the end flushes all writes.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class LoadOptions : MonoBehaviour
{
    //texts
    public TMP_Text scoreText;

    //effects
    public AudioSource soundtrack;
    public List<AudioSource> sources;

    //sliders/toggles
    public Slider musicSlider;
    public Slider soundsSlider;
    public Toggle scoreToggle;

    void Start()
    {
        CheckOptions();
    }

    public void CheckOptions()
    {
        //music volume
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            soundtrack.volume = PlayerPrefs.GetFloat("MusicVolume");
            musicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
            Debug.Log("Loaded music volume");
        }
        else
        {
            // Only the stored value changes here; the soundtrack and slider keep their scene
            // values for this run.
            PlayerPrefs.SetFloat("MusicVolume", 1);
            Debug.Log("no saved data for 'MusicVolume', Defaulted to 1");
        }

        //sounds volume
        if (PlayerPrefs.HasKey("SoundsVolume"))
        {
            for(int i = 0; i < sources.Count; i++)
            {
                sources[i].volume = PlayerPrefs.GetFloat("SoundsVolume");
            }
            soundsSlider.value = PlayerPrefs.GetFloat("SoundsVolume");
            Debug.Log("Loaded sounds volume");
        }
        else
        {
            PlayerPrefs.SetFloat("SoundsVolume", 1);
            Debug.Log("no saved data for 'SoundsVolume', Defaulted to 1");
        }

        //score toggle state
        if (PlayerPrefs.HasKey("ScoreToggle"))
        {
            // Any stored value other than 0 counts as on.
            if (PlayerPrefs.GetInt("ScoreToggle") == 0)
            {
                scoreToggle.isOn = false;
                scoreText.gameObject.SetActive(false);
            }
            else
            {
                scoreToggle.isOn = true;
                scoreText.gameObject.SetActive(true);
            }
            Debug.Log("Loaded scoreToggle state");
        }
        else
        {
            PlayerPrefs.SetInt("ScoreToggle", 0);
            scoreToggle.isOn = false;
            scoreText.gameObject.SetActive(false);
            Debug.Log("no saved data for 'ScoreToggle', Defaulted to 0");
        }

        PlayerPrefs.Save();
    }
}
