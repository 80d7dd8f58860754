// Stand-in for UnityEngine.Screen, Resolution, RefreshRate and QualitySettings (Unity engine): the
// window size (1920 x 1080 by default), full-screen flag, a fixed display-mode list and quality
// levels, kept as plain state.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => denominator == 0 ? 0.0 : (double)numerator / denominator;

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public RefreshRate refreshRateRatio { get; set; }

        internal Resolution(int width, int height, uint hz)
        {
            this.width = width;
            this.height = height;
            refreshRateRatio = new RefreshRate { numerator = hz, denominator = 1 };
        }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRateRatio + "Hz";
        }
    }

    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution(1280, 720, 60),
            new Resolution(1600, 900, 60),
            new Resolution(1920, 1080, 60),
            new Resolution(2560, 1440, 60)
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// This stub always reports 60 Hz and the current window size, whereas Unity reports the
        /// display's own mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution(width, height, 60);

        /// <summary>The display's modes, smallest first (a fresh copy each time).</summary>
        public static Resolution[] resolutions => (Resolution[])modes.Clone();

        /// <summary>
        /// The new size takes effect at once, and sizes below 1 become 1; Unity applies a
        /// resolution switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width);
            Screen.height = Math.Max(1, height);
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Low", "Medium", "High" };
        private static int level = 2;

        public static string[] names => (string[])levelNames.Clone();

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < levelNames.Length)
            {
                level = index;
            }
        }
    }
}
