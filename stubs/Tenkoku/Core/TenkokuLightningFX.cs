// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the lightning effect, a holder of its thunder objects and clips.
using UnityEngine;

namespace Tenkoku.Core
{
    public class TenkokuLightningFX : MonoBehaviour
    {
        public GameObject[] thunderObjects;
        public AudioClip[] audioThunderNear;
        public AudioClip[] audioThunderDist;
        public AudioClip[] audioThunderMed;
    }
}
