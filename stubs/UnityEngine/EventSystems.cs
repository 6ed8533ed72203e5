// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem.current, PointerEventData and the
// pointer and drag handler interfaces. The host's "click PATH" and "drag PATH DX DY" send the
// events to the handlers (UnityHost.Click/Drag); its "tap X Y" is a touch on the game world.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>Screen position of the pointer; delta is its move since the last drag event.</summary>
        public Vector2 position, delta;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem shared;
        /// <summary>Set by UnityHost while a click or drag on a UI object is being sent.</summary>
        internal static bool pointerOnUI;

        /// <summary>The scene's event system, or one the stand-in keeps when the scene has none.</summary>
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>() ?? shared ?? (shared = new EventSystem()); }
        }

        /// <summary>True while the host's pointer is on a UI object (click, drag); a tap hits the world.</summary>
        public bool IsPointerOverGameObject() { return pointerOnUI; }
    }
}
