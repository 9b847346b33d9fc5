/*
 * Drives a power meter by growing and shrinking the width of a child RectTransform named
 * PowerGauge between 0 and 682 units while running, and reports that width as a 0–1 fraction;
 * Awake must find the gauge before any other member runs.
 */
using UnityEngine;

namespace Scenes.Game {
    [ExecuteInEditMode]
    public class PowerMeter : MonoBehaviour {
        const float METER_BAR_LENGTH = 341f * 2;
        const float METER_BAR_HALF = METER_BAR_LENGTH / 2f;

        public float speed = 1.0f;

        /// <summary>
        /// The sign gives the direction of travel; it is copied from speed only in Awake.
        /// </summary>
        float internalSpeed;

        RectTransform powerGauge;

        bool running;

        /// <summary>
        /// A width of 341 gives 0.5.
        /// </summary>
        public float Power { get { return Mathf.Clamp01(currentPosition / METER_BAR_LENGTH); } }

        public bool IsRunning { get { return running; } }

        float currentPosition {
            get { return powerGauge.sizeDelta.x; }
            set {
                Vector2 delta = powerGauge.sizeDelta;
                delta.x = value;
                powerGauge.sizeDelta = delta;
            }
        }

        public void Run() {
            running = true;
        }

        public void Pause() {
            running = false;
        }

        public void Stop() {
            // Direction is kept, so a restart may first bounce off zero.
            currentPosition = 0f;
            Pause();
        }

        private void Awake() {
            internalSpeed = speed;
            powerGauge = transform.Find("PowerGauge").GetComponent<RectTransform>();
            Stop();
        }

        void Update() {
            if (!running) {
                return;
            }

            currentPosition += internalSpeed * Time.smoothDeltaTime;
            // At 680 with a step of 5, width 685 exceeds 682, speed turns negative and PingPong
            // reflects it to 679.
            if (currentPosition > METER_BAR_LENGTH || currentPosition < 0f)
                internalSpeed *= -1;
            currentPosition = Mathf.PingPong(currentPosition, METER_BAR_LENGTH);
        }
    }
}
