// Stand-in for the Tenkoku dynamic sky (Tenkoku.Effects): the sky blur image effect, a holder of its settings.
using UnityEngine;

namespace Tenkoku.Effects
{
    public class TenkokuSkyBlur : MonoBehaviour
    {
        public int downSample;
        public float blurSpread;
        public Shader blurShader;
        public Material material;
    }
}
