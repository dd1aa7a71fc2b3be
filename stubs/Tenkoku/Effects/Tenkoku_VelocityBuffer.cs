// Stand-in for the Tenkoku dynamic sky (Tenkoku.Effects): the velocity buffer effect, a holder of its shader.
using UnityEngine;

namespace Tenkoku.Effects
{
    public class Tenkoku_VelocityBuffer : MonoBehaviour
    {
        public static Shader velocityShader;
    }
}
