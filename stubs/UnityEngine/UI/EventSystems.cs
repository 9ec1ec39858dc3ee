// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem with its selection, pointer data and handler interfaces.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour { }

    // current is the instance enabled last, or another enabled one once that one is gone.
    public class EventSystem : UIBehaviour {
        static EventSystem last;
        [System.NonSerialized] GameObject selected;

        public static EventSystem current {
            get {
                if (last == null || !last.isActiveAndEnabled) last = FindObjectOfType<EventSystem>();
                return last;
            }
        }
        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject go) { selected = go; }

        protected virtual void OnEnable() { last = this; }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    // Filled by whoever plays the pointer (the example's click command).
    public class PointerEventData : BaseEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button;
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
