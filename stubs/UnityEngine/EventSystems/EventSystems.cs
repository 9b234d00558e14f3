// Stands in for the Unity engine's pointer events: the host builds a PointerEventData and calls OnDrag.
namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 delta { get; set; }

        public PointerEventData() { }
    }
}
