// Stand-in for Unity's UI graphics (UnityEngine.UI Text and Image, UnityEngine.CanvasRenderer): values held, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine {
    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component {
        float alpha = 1f;
        public float GetAlpha() => alpha;
        public void SetAlpha(float a) { alpha = a; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public Color color = Color.white;
        [System.NonSerialized] CanvasRenderer cr;
        // Unity keeps a CanvasRenderer beside every Graphic; added here on first use.
        public CanvasRenderer canvasRenderer {
            get {
                if (cr == null) cr = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return cr;
            }
        }
    }

    public class Text : Graphic {
        public string text = "";
        public FontStyle fontStyle;
    }

    public class Image : Graphic {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize() { }
    }
}
