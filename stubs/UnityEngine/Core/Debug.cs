// Stand-in for Unity's Debug: log lines go to the console (warnings and errors prefixed).
using System;

namespace UnityEngine {
    public static class Debug {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) {
            StandIn.Engine.exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }
}
