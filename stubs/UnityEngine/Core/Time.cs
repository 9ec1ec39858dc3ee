// Stand-in for Unity's Time: a clock advanced by the stand-in frame loop, not by the wall clock.
namespace UnityEngine {
    public static class Time {
        internal static double t, ut, ft;
        internal static float dt, udt, scale = 1f;
        internal static float fixedDt = StandIn.Settings.fixedDeltaTime;
        internal static int frames;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDt : dt;
        public static float unscaledTime => (float)ut;
        public static float fixedDeltaTime { get => fixedDt; set => fixedDt = value > 0.0001f ? value : 0.0001f; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static int frameCount => frames;
    }
}
