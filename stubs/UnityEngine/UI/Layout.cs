// Stand-in for Unity's UI layout (layout groups, LayoutRebuilder, RectOffset, RectTransformUtility): values held, no layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine {
    [System.Serializable]
    public class RectOffset {
        public int left, right, top, bottom;
    }

    public static class RectTransformUtility {
        // Screen-space overlay (no camera): the point relative to the rect's position, in its scale.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2((screenPoint.x - p.x) / (s.x == 0 ? 1 : s.x), (screenPoint.y - p.y) / (s.y == 0 ? 1 : s.y));
            return true;
        }
    }
}

namespace UnityEngine.UI {
    public abstract class LayoutGroup : UIBehaviour {
        public RectOffset padding = new RectOffset();
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
        public float spacing;
    }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public static class LayoutRebuilder {
        // Nothing is laid out in the stand-in.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
