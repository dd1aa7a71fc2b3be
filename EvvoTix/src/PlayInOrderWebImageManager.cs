using EvvoTix.CefHelper;
using UnityEngine;
using UnityEngine.UI;

namespace EvvoTix
{
    /// <summary>
    /// Shows one web page as an image: a RawImage under the given parent that draws the page's
    /// render texture.
    /// </summary>
    public class PlayInOrderWebImageManager
    {
        private static PlayInOrderWebImageManager _instance;

        public static PlayInOrderWebImageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayInOrderWebImageManager();
                }
                return _instance;
            }
        }

        private NdrWebUIComponent _web;

        public GameObject WebObj
        {
            get { return _web != null ? _web.gameObject : null; }
        }

        public void OpenWebUrl(Transform parent, int width, int height, string url)
        {
            if (_web == null)
            {
                CefHelper.CefHelper.InitializeCef();
                var go = new GameObject("WebImage", typeof(RectTransform));
                go.AddComponent<RawImage>();
                _web = go.AddComponent<NdrWebUIComponent>();
            }
            _web.transform.SetParent(parent, false);
            _web.OpenUrl(url, width, height, CEF.UrlType.KH);
            _web.GetComponent<RawImage>().texture = _web.Texture;
        }

        public void ChangeRenderSize(int width, int height)
        {
            if (_web != null)
            {
                _web.ChangeRenderSize(width, height);
                _web.GetComponent<RawImage>().texture = _web.Texture;
            }
        }

        public void Release()
        {
            if (_web != null)
            {
                _web.Close();
                Object.Destroy(_web.gameObject);
                _web = null;
            }
        }
    }
}
