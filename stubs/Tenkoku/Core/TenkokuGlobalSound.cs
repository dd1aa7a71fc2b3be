// Stand-in for the Tenkoku dynamic sky (Tenkoku.Core): the ambient sound player, a holder of its clips; nothing is played.
using UnityEngine;

namespace Tenkoku.Core
{
    public class TenkokuGlobalSound : MonoBehaviour
    {
        public AudioClip audioWind;
        public AudioClip audioTurb1;
        public AudioClip audioTurb2;
        public AudioClip audioRain;
        public AudioClip audioAmbDay;
        public AudioClip audioAmbNight;
    }
}
