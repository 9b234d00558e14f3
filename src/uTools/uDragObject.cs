/*
 * Lets the user drag a UI element by adding each pointer drag delta to a RectTransform's
 * localPosition.
 */
namespace uTools {
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    [AddComponentMenu("uTools/Internal/Drag Object(uTools)")]
    public class uDragObject : MonoBehaviour, IDragHandler {

        public RectTransform target;

        public void OnDrag(PointerEventData eventData) {
            var rectTransform = cacheTarget;
            // Only x and y change; the pixel delta is added directly to localPosition.
            rectTransform.localPosition += new Vector3(eventData.delta.x, eventData.delta.y, 0);
        }

        RectTransform cacheTarget {
            get {
                // With no target assigned, this object's own RectTransform is used and stored for
                // later drags.
                if (target == null) {
                    target = GetComponent<RectTransform>();
                }
                return target;
            }
        }
    }
}
