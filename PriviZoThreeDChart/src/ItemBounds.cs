using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// Keeps the item's box collider the size of its rect.
    /// </summary>
    public class ItemBounds : MonoBehaviour
    {
        private void Update()
        {
            BoxCollider box = GetComponent<BoxCollider>();
            RectTransform rect = GetComponent<RectTransform>();
            if (box != null && rect != null)
            {
                box.size = new Vector3(rect.rect.width, rect.rect.height, box.size.z);
            }
        }
    }
}
