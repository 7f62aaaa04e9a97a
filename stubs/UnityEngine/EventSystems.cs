// Stand-in for the Unity engine: the UI event system. There is no UI here: EventSystem.current
// is null unless the host sets it, and its ray casts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        GameObject m_Selected;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_Selected = selected;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    // Nothing of the UI is used; this type only makes the namespace exist for its using directive.
    public class Selectable : MonoBehaviour
    {
    }
}
