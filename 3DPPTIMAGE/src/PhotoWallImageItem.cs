using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// One picture of a photo wall, on its cell object.
    /// </summary>
    public class PhotoWallImageItem : MonoBehaviour
    {
        public string ImagePath;
    }
}
