// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the star field, a holder of its settings and star data.
using UnityEngine;

namespace Tenkoku.Core
{
    public class ParticleStarfieldHandler : MonoBehaviour
    {
        public bool starReset;
        public int numParticles;
        public float baseSize;
        public float setSize;
        public float constellationSize;
        public Color starBrightness;
        public Vector3 offset;
        public float starDistance;
        public TextAsset fileData;
    }
}
