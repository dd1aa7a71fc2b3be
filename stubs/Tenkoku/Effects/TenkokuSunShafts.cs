// Stand-in for the Tenkoku dynamic sky (Tenkoku.Effects): the sun-shaft image effect, a holder of its shader.
using UnityEngine;

namespace Tenkoku.Effects
{
    public class TenkokuSunShafts : MonoBehaviour
    {
        public static Shader sunShafts;
    }
}
