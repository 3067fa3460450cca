/*
 * Binds a slider to Unity's global Time.timeScale. Awake copies the current scale into the slider,
 * and each slider change writes it back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UICheatTimeScale : MonoBehaviour
    {
        public Slider MySlider;

        void OnValidate()
        {
        }

        void Awake()
        {
            MySlider.value = Time.timeScale;
        }

        public void OnSliderValueChanged()
        {
            Time.timeScale = MySlider.value;
        }
    }
}
