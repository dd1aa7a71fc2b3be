/*
 * Tags a word's text object with an index kept out of Unity serialization.
 */
using UnityEngine;

namespace PriviZo.WordCloud
{
    internal class WordCloudTextObject : MonoBehaviour
    {
        [System.NonSerialized]
        public int index;
    }
}
