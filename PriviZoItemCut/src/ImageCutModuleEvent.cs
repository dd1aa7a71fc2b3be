using UnityEngine.Events;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// Events the crop raises for the host.
    /// </summary>
    public static class ImageCutModuleEvent
    {
        /// <summary>
        /// A crop shape got smaller on screen than the limit: the item id, and whether it is a new element.
        /// </summary>
        public static UnityEvent<string, bool> OnShowAlertEvent = new ShowAlertEvent();

        public class ShowAlertEvent : UnityEvent<string, bool>
        {
        }

        /// <summary>
        /// A picture's page was snapshotted: the item id.
        /// </summary>
        public static UnityEvent<string> OnSnapShotEvent = new SnapShotEvent();

        public class SnapShotEvent : UnityEvent<string>
        {
        }
    }
}
