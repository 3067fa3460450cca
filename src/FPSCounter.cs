using UnityEngine;

namespace DorlaRia {
    /// <summary>
    /// FPS values are stored as decimal so callers get a fixed-precision copy of the float readings
    /// taken at the time of the call.
    /// </summary>
    public struct FPSInfo {
        public readonly decimal MinFPS;
        public readonly decimal MaxFPS;
        public readonly decimal AvgFPS;

        public FPSInfo (float min, float max, float avg)
        {
            this.MinFPS = new decimal(min);
            this.MaxFPS = new decimal(max);
            this.AvgFPS = new decimal(avg);
        }
    }

    /// <summary>
    /// Tracks min, max, current and a running average FPS, sampled every UPDATE_INTERVAL seconds
    /// after a warm-up period.
    /// </summary>
    public class FPSCounter : MonoBehaviour {

        private const float UPDATE_INTERVAL = 0.5f; // How often should the number update
        private const uint WARMUP_FRAMES = 120; // How much warmup time is necessart
        private const float UNINITIALIZED_DEFAULT_AVG = -1f;

        public int MinFPS { get; private set; } // Minimum FPS achieved
        public int MaxFPS { get; private set; } // Maximum FPS achieved
        public int CurrentFPS { get; private set; } // Current FPS reading

        private float _avgFPS; // our accumulated average

        private uint _totalFrames; // total number of frames since we started
        private int _frames; // frames drawn over the interval
        private float _elapsedTime; // left over time over the interval
        private float _totalFpsPerFrame;

        // Use this for initialization
        void Awake () {
            Reset();
        }

        public void Reset ()
        {
            // Min starts at 60, so a reading above 60 never lowers it; until a sample arrives, Min
            // and Max stay at 60 and 0.
            MinFPS = 60;
            MaxFPS = 0;
            CurrentFPS = 0;
            // -1 marks "no sample yet", which StartedMeasuring and the first-sample branch in
            // Update rely on.
            _avgFPS = UNINITIALIZED_DEFAULT_AVG;
        }

        public FPSInfo GetFPSStats()
        {
            if (StartedMeasuring())
            {
                return new FPSInfo(MinFPS, MaxFPS, _avgFPS);
            }
            else
            {
                // Before the first completed interval, all stats report as zero rather than the
                // placeholder values.
                return new FPSInfo(0f, 0f, 0f);
            }
        }

        private bool StartedMeasuring()
        {
            return _avgFPS > UNINITIALIZED_DEFAULT_AVG;
        }

        // Update is called once per frame
        void Update () {
            // The first 120 frames are skipped so that loading spikes do not distort min, max or
            // average.
            if (_totalFrames < WARMUP_FRAMES) {
                _totalFrames++;
                return;
            }

            _frames++;
            _elapsedTime += Time.deltaTime;
            // Scaling by timeScale makes a paused game (timeScale 0) read as 0 FPS.
            _totalFpsPerFrame += Time.timeScale / Time.deltaTime;

            if (_elapsedTime >= UPDATE_INTERVAL) {

                CurrentFPS = Mathf.Max (0, Mathf.FloorToInt (_totalFpsPerFrame / _frames));
                if (_avgFPS < 0) {
                    _avgFPS = CurrentFPS;
                } else {
                    // Halving weights recent intervals most: avg 60 followed by a reading of 40
                    // gives 50, then another 40 gives 45.
                    _avgFPS = (_avgFPS + CurrentFPS) / 2;
                }

                _totalFpsPerFrame = 0.0f;
                _elapsedTime = 0.0f;
                _frames = 0;

                MinFPS = Mathf.Min (MinFPS, CurrentFPS);
                MaxFPS = Mathf.Max (MaxFPS, CurrentFPS);
            }
        }
    }
}
