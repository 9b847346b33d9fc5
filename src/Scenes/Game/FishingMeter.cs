/*
 * Drives a horizontal timing meter: an indicator slides back and forth across a 655-pixel bar
 * centred at x = 0, over a red background with yellow and green bands centred on it. chosenType
 * grades the indicator's current distance from the centre. Run and Pause toggle movement, and Stop
 * also re-centres the indicator. Awake finds the child images by path and sizes the bands from the
 * 0-to-1 size fields, and Refresh reapplies those sizes and the speed after they change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Game
{
    public class FishingMeter : MonoBehaviour
    {
        const float METER_BAR_LENGTH = 655f;
        const float METER_BAR_HALF = 328f;
        const float METER_BAR_HEIGHT = 31f;

        /// <summary>
        /// Band widths as fractions of the full bar length, so 0.46 gives 655 × 0.46 = 301.3
        /// pixels.
        /// </summary>
        [Range(0, 1)]
        public float yellowBarSize = 0.46f;
        [Range(0, 1)]
        public float greenBarSize = 0.08f;
        /// <summary>
        /// Indicator speed in pixels per second; Update reverses its sign in internalSpeed at each
        /// end of the bar.
        /// </summary>
        public float speed = 1f;

        private float internalSpeed;

        Image redBar;
        Image yellowBar;
        Image greenBar;
        Image indicator;

        float YellowBarSizePx {
            get { return yellowBarSize * METER_BAR_LENGTH; }
        }

        float GreenBarSizePx {
            get { return greenBarSize * METER_BAR_LENGTH; }
        }

        public MeterType chosenType()
        {
            // The bands are centred, so only the distance from x = 0 counts, and each band reaches
            // half its width to either side. With the defaults, green covers distances up to 26.2
            // pixels, yellow up to 150.65, and anything further is red.
            float indicatorPos = Mathf.Abs(indicator.rectTransform.anchoredPosition.x);
            float greenBarStart = (GreenBarSizePx / 2);
            float yellowBarStart = (YellowBarSizePx / 2);

            if (indicatorPos <= greenBarStart)
            {
                return MeterType.Green;
            }
            else if (indicatorPos <= yellowBarStart)
            {
                return MeterType.Yellow;
            }
            else
            {
                return MeterType.Red;
            }
        }

        bool running;
        public bool IsRunning { get { return running; } }

        public void Run()
        {
            running = true;
        }

        public void Pause()
        {
            running = false;
        }

        public void Stop()
        {
            Pause();
            var position = indicator.rectTransform.anchoredPosition;
            position.x = 0f;
            indicator.rectTransform.anchoredPosition = position;
        }
       

        private void Awake()
        {
            redBar = transform.Find("MeterBar/Bars/Red").GetComponent<Image>();
            yellowBar = transform.Find("MeterBar/Bars/Yellow").GetComponent<Image>();
            greenBar = transform.Find("MeterBar/Bars/Green").GetComponent<Image>();
            indicator = transform.Find("Indicator").GetComponent<Image>();

            // Resize bar
            redBar.rectTransform.sizeDelta = new Vector2(METER_BAR_LENGTH, METER_BAR_HEIGHT);
            yellowBar.rectTransform.sizeDelta = new Vector2(YellowBarSizePx, METER_BAR_HEIGHT);
            greenBar.rectTransform.sizeDelta = new Vector2(GreenBarSizePx, METER_BAR_HEIGHT);

            internalSpeed = speed;

            // The meter starts moving as soon as it wakes; callers use Pause or Stop to halt it.
            running = true;
        }

        public void Refresh()
        {
            // The null checks let Refresh run before Awake has cached the images.
            if (redBar != null)
            {
                redBar.rectTransform.sizeDelta = new Vector2(METER_BAR_LENGTH, METER_BAR_HEIGHT);
            }
            if (yellowBar != null)
            {
                yellowBar.rectTransform.sizeDelta = new Vector2(YellowBarSizePx, METER_BAR_HEIGHT);
            }
            if (greenBar != null)
            {
                greenBar.rectTransform.sizeDelta = new Vector2(GreenBarSizePx, METER_BAR_HEIGHT);
            }

            internalSpeed = speed;
        }

        private void Update()
        {
            if (!running)
                return ;

            var position = indicator.rectTransform.anchoredPosition;
            // Shifts the position by METER_BAR_HALF into a 0-to-METER_BAR_LENGTH range and moves
            // it by internalSpeed pixels per second. Past either end the direction flips for later
            // frames. PingPong folds this frame's overshoot back inside before shifting back to
            // the centred range, so 660 becomes 650 and then 322.
            position.x += internalSpeed * Time.deltaTime + METER_BAR_HALF;

            if (position.x > METER_BAR_LENGTH || position.x < 0)
                internalSpeed *= -1;

            position.x = Mathf.PingPong(position.x, METER_BAR_LENGTH) - METER_BAR_HALF;
            indicator.rectTransform.anchoredPosition = position;
        }

        public enum MeterType : int { Red = 0, Yellow = 1, Green = 2 }
    }
}
