using UnityEngine;

namespace PriviZo.WordCloud
{
    public class WordCloudUtility
    {
        public static void SetCamera(Camera camera)
        {
            // Forwards to Tools so callers outside the namespace can set the camera.
            Tools.SetCamera(camera);
        }

        /// <summary>
        /// 按文字算球半径: the sphere's surface holds the words (a character is about its size
        /// square), and the widest word fits across it.
        /// </summary>
        public static void CalcWordCloudRadius(ItemWordCloud wordCloud)
        {
            float area = 0;
            float maxWidth = 0;
            foreach (var text in wordCloud.ItemData.Texts)
            {
                int length = string.IsNullOrEmpty(text.text) ? 0 : text.text.Length;
                area += length * text.size * text.size;
                maxWidth = Mathf.Max(maxWidth, length * text.size);
            }
            float radius = Mathf.Max(Mathf.Sqrt(area / (4 * Mathf.PI)), maxWidth * 0.5f);
            if (radius > 0)
            {
                wordCloud.ItemData.Radius = radius;
            }
        }
    }
}
