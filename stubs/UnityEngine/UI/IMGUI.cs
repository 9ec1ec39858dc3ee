// Stand-in for Unity's immediate-mode GUI and Gizmos: styles hold values, drawing calls do nothing.
namespace UnityEngine {
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState {
        public Color textColor = Color.black;
    }

    public class GUIStyle {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUI {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class GUILayout {
        /// <summary>
        /// Unlike Unity's, this reserves no layout space in the current GUILayout group.
        /// </summary>
        public static void Label(string text) { }
    }

    public static class Gizmos {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
