// Stand-in for Unity's Screen, Resolution, Cursor and QualitySettings: plain holders; the window size and mode
// are kept in PlayerPrefs, as Unity's player keeps them.
namespace UnityEngine {
    public struct Resolution {
        public int width, height, refreshRate;
    }

    public static class Screen {
        const string kWidth = "Screenmanager Resolution Width", kHeight = "Screenmanager Resolution Height", kFull = "Screenmanager Fullscreen mode";
        public static int width => PlayerPrefs.GetInt(kWidth, 1920);
        public static int height => PlayerPrefs.GetInt(kHeight, 1080);
        public static bool fullScreen { get => PlayerPrefs.GetInt(kFull, 1) == 1; set => PlayerPrefs.SetInt(kFull, value ? 1 : 0); }
        /// <summary>
        /// A fixed three-entry list here, while Unity returns the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[] {
            new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static void SetResolution(int width, int height, bool fullscreen) {
            PlayerPrefs.SetInt(kWidth, width); PlayerPrefs.SetInt(kHeight, height); fullScreen = fullscreen;
        }
    }

    public static class Cursor {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings {
        public static int vSyncCount { get; set; } = 1;
    }
}
