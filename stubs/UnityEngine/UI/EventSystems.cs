// Stand-in for UnityEngine.EventSystems (Unity is not here): the UI base behaviour and the pointer callbacks
// that the host calls itself (there is no event system or pointer here).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    /// One pointer event; the host fills in what it simulates.
    public class PointerEventData
    {
        /// Pointer movement since the last event, in pixels.
        public Vector2 delta { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
