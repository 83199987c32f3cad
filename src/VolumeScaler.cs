/*
 * Shows the slider value as a whole percent, so 0.456 becomes 46%, and applies it as the volume of
 * every listed source.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using UnityEngine.UI;

public class VolumeScaler : MonoBehaviour
{
    public Slider slider;
    public TMP_Text percentText;
    public List<AudioSource> sources;

    public void OnValueChanged()
    {
        percentText.text = Mathf.Round(slider.value * 100).ToString() + "%";

        for (int i = 0; i < sources.Count; i++)
        {
            sources[i].volume = slider.value;
        }
    }
}
