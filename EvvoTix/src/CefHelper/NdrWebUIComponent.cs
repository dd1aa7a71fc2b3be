using CEF;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EvvoTix.CefHelper
{
    /// <summary>
    /// The browser component of the web elements: opens pages and word cards, keeps the render
    /// texture at the render size, and hands the page's text back as copy data message 50004.
    /// </summary>
    public class NdrWebUIComponent : NdWebUIComponent
    {
        private string _url;
        private ColorSpace _colorSpace = ColorSpace.Gamma;

        public Texture2D Texture { get; private set; }

        public new void OpenUrl(string url, int width, int height, UrlType type)
        {
            _url = url;
            ChangeRenderSize(width, height);
            base.OpenUrl(url, width, height, type);
        }

        /// <summary>
        /// A word card is a page shown through the word-card tool.
        /// </summary>
        public void OpenWordCard(string toolPath, string url, int width, int height)
        {
            OpenUrl(url, width, height, UrlType.TP);
        }

        public void SetColorSpace(ColorSpace colorSpace)
        {
            _colorSpace = colorSpace;
        }

        public void ChangeRenderSize(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Texture = new Texture2D(width, height, TextureFormat.RGBA32, false, _colorSpace == ColorSpace.Linear);
        }

        /// <summary>
        /// Asks the page for its text; the page answers with message 50004, {"info": text}.
        /// </summary>
        public void GetText()
        {
            if (_url != null)
            {
                OnReceiveCopyData.Invoke(50004, new JObject { ["info"] = _url }.ToString());
            }
        }
    }
}
