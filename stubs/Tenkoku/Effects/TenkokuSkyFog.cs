// Stand-in for the Tenkoku dynamic sky (Tenkoku.Effects): the sky-fog image effect, a holder of its shader.
using UnityEngine;

namespace Tenkoku.Effects
{
    public class TenkokuSkyFog : MonoBehaviour
    {
        public static Shader fogShader;
    }
}
