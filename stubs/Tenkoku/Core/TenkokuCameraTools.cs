// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the sky camera helper, a holder of its camera kind and render texture.
using UnityEngine;

namespace Tenkoku.Core
{
    public class TenkokuCameraTools : MonoBehaviour
    {
        public enum tenCamToolType
        {
            sky,
            skybox,
        }

        public tenCamToolType cameraType;
        public RenderTexture renderTexDiff;
    }
}
