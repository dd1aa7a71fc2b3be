// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): a planet of the night sky, a holder of its settings.
using UnityEngine;

namespace Tenkoku.Core
{
    public class ParticlePlanetHandler : MonoBehaviour
    {
        public bool planetReset;
        public string planetName;
        public float planetVis;
        public Color planetColor;
        public float planetSize;
        public Vector3 planetOffset;
    }
}
