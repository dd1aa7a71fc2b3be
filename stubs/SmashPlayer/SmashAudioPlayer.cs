// Stand-in for SmashPlayer (SmashPlayer.Src.UnityComponent): the audio output of a SmashPlayController (plays no sound).
using UnityEngine;

namespace SmashPlayer.Src.UnityComponent
{
    public class SmashAudioPlayer : MonoBehaviour
    {
    }
}
