/*
 * Models a power gauge as the height of the PowerGauge child. Swipes add height, every frame
 * drains some, and Swipe reports how full the gauge is.
 */
using UnityEngine;

namespace Scenes.Game
{
    public class SwipeMeter : MonoBehaviour
    {
        private const float METER_BAR_LENGTH = 556;

        private RectTransform powerGauge;
        public float depletionRate = 150;
        
        public float Swipe(float amount)
        {
            var gaugeSize = powerGauge.sizeDelta;
            // The height is clamped to 0..556. For example, from the starting height of 278,
            // Swipe(139) gives 417 and returns 0.75.
            gaugeSize.y = Mathf.Clamp(gaugeSize.y + amount, 0, METER_BAR_LENGTH);
            powerGauge.sizeDelta = gaugeSize;
            
            return Mathf.Clamp01(powerGauge.sizeDelta.y / METER_BAR_LENGTH);
        }

        private void Awake()
        {
            powerGauge = transform.Find("PowerGauge").GetComponent<RectTransform>();
            
        }

        private void OnEnable()
        {
            var size = powerGauge.sizeDelta;
            size.y = 278;
            powerGauge.sizeDelta = size;
        }

        private void Update()
        {
            var gaugeSize = powerGauge.sizeDelta;

            // Drains depletionRate units per second. At 150, a half-full gauge of 278 empties in
            // about 1.85 seconds if there are no swipes.
            gaugeSize.y = Mathf.Clamp(
                gaugeSize.y - (Time.smoothDeltaTime * depletionRate), 
                0, 
                METER_BAR_LENGTH
            );

            powerGauge.sizeDelta = gaugeSize;
        }
    }
}
