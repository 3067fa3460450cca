/*
 * Shows the number of registered jellies and whether pieces are moving or settled, such as "12
 * Moving". It rewrites the text only when either value changes and applies Show every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class PieceMonitorView : MonoBehaviour
    {
        public Text StatusText;
        public bool Show = true;

        private bool _shownStatus = false;
        private int _jellyCount;

        PieceMonitor _monitor;

        void OnValidate()
        {
        }

        void Start()
        {
            // PieceMonitor must already be registered with MonoSingletons, or _monitor is null and
            // Update throws.
            _monitor = MonoSingletons.Get<PieceMonitor>();
            StatusText.gameObject.SetActive(Show);
            UpdateText();
        }

        void Update()
        {
            if (StatusText.gameObject.activeSelf != Show)
            {
                StatusText.gameObject.SetActive(Show);
            }
            bool isMoving = _monitor.IsAnyPieceMoving;
            int jellyCount = _monitor.DeadOrAliveJellyCount;
            if (_shownStatus != isMoving || jellyCount != _jellyCount)
            {
                _shownStatus = isMoving;
                _jellyCount = jellyCount;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            StatusText.text = string.Format("{0} {1}", _jellyCount, _shownStatus ? "Moving" : "Settled");
        }
    }
}
