// Stand-in for Unity's Screen, Resolution, Cursor and QualitySettings: plain holders with a fixed window size.
namespace UnityEngine {
    public struct Resolution {
        public int width, height, refreshRate;
    }

    public static class Screen {
        internal static int w = 1920, h = 1080;
        public static int width => w;
        public static int height => h;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions => new[] {
            new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
    }

    public static class Cursor {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings {
        public static int vSyncCount { get; set; } = 1;
    }
}
