// Stand-in for the Unity engine's UI controls and TextMeshPro text: values are kept, and a change
// of a slider or toggle calls onValueChanged, as the scene's events would.
using System;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public Action onValueChanged;

        public float value
        {
            get => current;
            set
            {
                value = Math.Clamp(value, 0, 1);
                if (value == current) return;
                current = value;
                onValueChanged?.Invoke();
            }
        }
    }

    public class Toggle : Component
    {
        bool on;
        public Action onValueChanged;

        public bool isOn
        {
            get => on;
            set
            {
                if (value == on) return;
                on = value;
                onValueChanged?.Invoke();
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
    }
}
