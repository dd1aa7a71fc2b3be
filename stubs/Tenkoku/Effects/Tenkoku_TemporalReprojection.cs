// Stand-in for the Tenkoku dynamic sky (Tenkoku.Effects): the temporal anti-aliasing effect, a holder of its shader.
using UnityEngine;

namespace Tenkoku.Effects
{
    public class Tenkoku_TemporalReprojection : MonoBehaviour
    {
        public static Shader reprojectionShader;
    }
}
