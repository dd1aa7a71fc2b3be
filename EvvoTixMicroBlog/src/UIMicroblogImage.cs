using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// A picture of a post: its thumbnail, fetched when shown; a click opens it in the preview
    /// panel, which shows it fetched at full size.
    /// </summary>
    public class UIMicroblogImage : MonoBehaviour
    {
        private const int PreviewSize = 960;

        private UIMicroblogItem _item;
        private int _index;
        private RawImage _thumb;

        public MicroblogImageInfo ImageInfo
        {
            get { return _item.Info.imgListinfo[_index]; }
        }

        public void Show(UIMicroblogItem item, int index)
        {
            _item = item;
            _index = index;
            _thumb = gameObject.AddComponent<RawImage>();
            gameObject.AddComponent<Button>().onClick.AddListener(OpenPreview);
            MicroblogsModule.Instance.GetMicroblogSingleTex(ImageInfo.id, OnThumbTex);
        }

        /// <summary>
        /// Fetches the picture at preview size into the preview panel.
        /// </summary>
        public void GetPreviewTex()
        {
            MicroblogsModule.Instance.GetMicroblogSingleTex(ImageInfo.id, OnPreviewTex, PreviewSize);
        }

        private void OpenPreview()
        {
            var panel = MicroBlogPreviewManager.Instance.OpenDlgMbPreviewImgPanel();
            panel.CurMicroblog = _item;
            panel.CurIndex = _index;
            GetPreviewTex();
            panel.RefreshUI();
        }

        private void OnThumbTex(HTTPRequest request, object[] args)
        {
            Texture2D tex = UIMicroblogItem.ToTexture(request);
            if (this != null && tex != null)
            {
                _thumb.texture = tex;
            }
        }

        private void OnPreviewTex(HTTPRequest request, object[] args)
        {
            Texture2D tex = UIMicroblogItem.ToTexture(request);
            if (tex != null)
            {
                MicroBlogPreviewManager.Instance.OpenDlgMbPreviewImgPanel().SetImgTex(tex);
            }
        }
    }
}
