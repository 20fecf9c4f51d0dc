// Stand-in for UnityEngine.EventSystems: UIBehaviour (the base of the UI components), the pointer
// handler interfaces and the event data a tap carries. There is no input module: the host taps an
// object by calling its handlers with a PointerEventData.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    // What a tap carries; the game's handlers read nothing of it.
    public class PointerEventData { }
}
