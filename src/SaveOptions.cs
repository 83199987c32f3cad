/*
 * Writes both slider values and the score toggle, as 1 for on and 0 for off, to the PlayerPrefs
 * keys that LoadOptions reads back, then saves them.
 */
using UnityEngine;

using UnityEngine.UI;

public class SaveOptions : MonoBehaviour
{
    public Slider musicSlider;
    public Slider soundsSlider;
    public Toggle scoreToggle;

    public void SaveCurrentOptions()
    {
        //save using playerprefs
        PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
        PlayerPrefs.SetFloat("SoundsVolume", soundsSlider.value);
        if (scoreToggle.isOn)
        {
            PlayerPrefs.SetInt("ScoreToggle", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ScoreToggle", 0);
        }
        PlayerPrefs.Save();
        Debug.Log("Saved options");
    }
}
