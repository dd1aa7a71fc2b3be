/*
 * Each time this component is enabled, it looks up a Text under the name "Content" with
 * FindDeepChildComponent and keeps it in _txtContent.
 */
using UnityEngine;
using UnityEngine.Networking;
using SylaTec;
using UnityEngine.UI;

namespace EltaTix
{
    class DlgModelResourcesTip : MonoBehaviour
    {

        Text _txtContent = null;

        void OnEnable()
        {
            _txtContent = transform.FindDeepChildComponent<Text>("Content", true);
        }

        void OnDestroy()
        {
        }

        void OnDisable()
        {

        }

    }
}
