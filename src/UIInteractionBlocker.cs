using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    [RequireComponent(typeof(Button))]
    public class UIInteractionBlocker : MonoBehaviour
    {
        public Image ButtonImage;

        private bool _tapped;

        public bool IsBlocking { get; private set; }

        private void Awake()
        {
            Unblock();
            MonoSingletons.Add(this);
        }

        private void OnDisable()
        {
            Unblock();
        }

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (ButtonImage == null)
            {
                ButtonImage = GetComponent<Image>();
            }
#endif
        }

        public void Block()
        {
            if (!IsBlocking)
            {
                ButtonImage.enabled = true;
                _tapped = false;
                IsBlocking = true;
            }
        }

        public void Unblock()
        {
            ButtonImage.enabled = false;
            _tapped = false;
            ResetTimeScale();
            IsBlocking = false;
        }

        public void OnTap()
        {
            if (_tapped)
            {
                return;
            }

            _tapped = true;
            SpeedUpTime();
        }

        private void ResetTimeScale()
        {
            Time.timeScale = 1;
        }

        private void SpeedUpTime()
        {
            Time.timeScale = 2;
        }
    }
}
