using UnityEngine;

namespace PriviZo.WordCloud
{
    internal static class Tools
    {
        //文字朝向的相机，未设置时用主相机
        public static Camera camera;

        public static void SetCamera(Camera camera)
        {
            Tools.camera = camera;
        }
    }
}
