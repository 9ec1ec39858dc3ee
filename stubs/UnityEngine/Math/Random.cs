// Stand-in for Unity's UnityEngine.Random: one seeded generator, reseeded when the engine stand-in resets.
using System;
using UnityEngine.StandIn;

namespace UnityEngine {
    public static class Random {
        /// <summary>
        /// Starts from a fixed seed of 0, so every run draws the same numbers; Unity seeds its
        /// generator randomly at startup.
        /// </summary>
        static System.Random rng = new System.Random(0);
        static Random() { Engine.OnReset += () => InitState(0); }

        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
        public static Vector2 insideUnitCircle {
            get { double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
        }
    }
}
