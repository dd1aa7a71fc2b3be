using UnityEngine;

namespace UIFrame
{
    /// <summary>
    /// The EvvoTix panel of the play-mode dialog; the dialog only makes sure it is there.
    /// </summary>
    public class EvvoTixPanel : MonoBehaviour
    {
    }
}
