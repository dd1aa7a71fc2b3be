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
    }
}
