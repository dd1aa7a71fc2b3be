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
    }
}
