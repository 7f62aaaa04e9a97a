/*
 * Marks objects to be treated as ignored by IsIgnoreDeactivateObj. That method finds the nearest
 * marker on the transform or one of its ancestors. The transform is ignored if that marker has
 * includeChild set or is attached to the transform itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.FlyingText3D
{
    public class InputIgnoreDeactivate : MonoBehaviour
    {
        public bool includeChild = true;

        public static bool IsIgnoreDeactivateObj(Transform tran)
        {
            // Only the nearest marker is checked. A farther ancestor with includeChild true is
            // never reached if a closer marker has it false.
            var ignoreDeactiveObj = GetComponentInParentDeep<InputIgnoreDeactivate>(tran);
            if (ignoreDeactiveObj != null)
            {
                if (ignoreDeactiveObj.includeChild)
                {
                    return true;
                }
                // When includeChild is false, only the object that holds the marker qualifies, and
                // its descendants return false.
                return ignoreDeactiveObj.transform == tran;
            }
            return false;
        }

        public static T GetComponentInParentDeep<T>(Transform target) where T : Component
        {
            if (target == null)
                return null;
            var result = target.GetComponent<T>();
            if (result == null)
            {
                // Walks up one parent at a time and stops at the first match or at the root; the
                // loop body is empty because the header does all the work.
                for (var parent = target.parent; parent != null && result == null; result = parent.GetComponent<T>(), parent = parent.parent)
                {
                }
            }
            return result;
        }
    }
}
