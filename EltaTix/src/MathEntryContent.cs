/*
 * Component that, each time it is enabled, looks up a child Text named "TextContent" and a child
 * Image named "ImgMath" and caches both.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    class MathEntryContent : MonoBehaviour
    {
        private Text _txtContent = null;
        private Image _ImgBG = null;

        private void OnEnable()
        {
            _txtContent = this.transform.FindDeepChildComponent<Text>("TextContent");
            _ImgBG = this.transform.FindDeepChildComponent<Image>("ImgMath");
        }
        
        private void OnDestroy()
        {

        }

        private void OnDisable()
        {
            
        }
    }
}
