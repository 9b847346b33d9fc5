/*
 * Holds a fixed per-level table of two bar fractions and a marker speed, built once by the static
 * constructor before the class is first used. Callers look up a Setting by level number and can
 * only read it, because its setters are private.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public static class GameDifficulty
    {
        /// <summary>
        /// Keys run from 1 to 16. The indexer throws KeyNotFoundException for any other level, such
        /// as 0 or 17.
        /// </summary>
        public static readonly Dictionary<int, Setting> level;

        public class Setting
        {
            public Setting(float yellowBar, float greenBar, float markerSpeed)
            {
                this.YellowBar = yellowBar;
                this.GreenBar = greenBar;
                this.MarkerSpeed = markerSpeed;
            }

            public float YellowBar { get; private set; }

            public float GreenBar { get; private set; }

            public float MarkerSpeed { get; private set; }
        }
        
        static GameDifficulty()
        {
            level = new Dictionary<int, Setting>();
            // Going down the table, both bars shrink or hold and the speed rises or holds. Level 1
            // is 0.80, 0.50, 400 and level 16 is 0.46, 0.03, 1400.
            level.Add(1, new Setting(0.80F, 0.50f, 400F));
            level.Add(2, new Setting(0.80F, 0.45f, 500F));
            level.Add(3, new Setting(0.75F, 0.40f, 600F));
            level.Add(4, new Setting(0.70F, 0.32F, 700F));
            level.Add(5, new Setting(0.68F, 0.28F, 800F));
            level.Add(6, new Setting(0.62F, 0.22F, 900F));
            level.Add(7, new Setting(0.60F, 0.20F, 1000F));
            level.Add(8, new Setting(0.58F, 0.18F, 1100F));
            level.Add(9, new Setting(0.56F, 0.16F, 1200F));
            level.Add(10, new Setting(0.54F, 0.14F, 1200F));
            level.Add(11, new Setting(0.54F, 0.12F, 1200F));
            level.Add(12, new Setting(0.54F, 0.10f, 1300F));
            level.Add(13, new Setting(0.52F, 0.10f, 1300F));
            level.Add(14, new Setting(0.52F, 0.08f, 1300F));
            level.Add(15, new Setting(0.46F, 0.06F, 1400F));
            level.Add(16, new Setting(0.46F, 0.03F, 1400F));
        }
    }
}
