using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Play-time component of a word cloud root, added beside WordCloudHandler.
    /// </summary>
    public class WordCloudPlayControl : MonoBehaviour
    {
    }
}
