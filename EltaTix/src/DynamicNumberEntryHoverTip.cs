using System;
using System.IO;
using LordeMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Shows a tip view (loaded from its view file on the first hover) while the pointer is over
    /// the button.
    /// </summary>
    public class DynamicNumberEntryHoverTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private string _tip;
        private string _viewPath;
        private Type _contentType;
        private GameObject _content;

        public void Init(string tip, string viewPath, Type contentType)
        {
            _tip = tip;
            _viewPath = viewPath;
            _contentType = contentType;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_content == null)
            {
                GameObject prefab = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(_viewPath, Path.GetFileNameWithoutExtension(_viewPath));
                if (prefab == null)
                {
                    return;
                }
                _content = Instantiate(prefab, transform, false);
                _content.AddComponent(_contentType);
                Text text = _content.GetComponentInChildren<Text>(true);
                if (text != null)
                {
                    text.text = _tip;
                }
            }
            _content.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_content != null)
            {
                _content.SetActive(false);
            }
        }
    }
}
