/*
 * Opens the image preview dialog on demand, building it from a prefab in the shared asset bundle
 * on the first call and reshowing that same dialog on every later call.
 */
using UnityEngine;

namespace EvvoTix.MicroBlog
{
    public class MicroBlogPreviewManager
    {
        private static MicroBlogPreviewManager _instance;
        private GameObject _dlgMbPreviewImgPanelPfb;
        private UIDlgMbPreviewImgPanel _dlgMbPreviewImgPanel;

        /// <summary>
        /// 设置小班微博图片预览窗口的父节点
        /// </summary>
        public static Transform Parent { get; set; }
        public static MicroBlogPreviewManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MicroBlogPreviewManager();
                }
                return _instance;
            }
        }
        public UIDlgMbPreviewImgPanel OpenDlgMbPreviewImgPanel()
        {
            //只实例化一次，支持分享的多预览图
            if (_dlgMbPreviewImgPanel == null)
            {
                _dlgMbPreviewImgPanelPfb = LoadAssetsByAssetBundle.Instance.LoadAseets<GameObject>(MicroblogDataManager.WeiboABPath, "DlgMbPreviewImgPanel");
                // Parent is read only here, at first creation; ShowMicroblogs in MicroblogsModule
                // sets it beforehand, and later changes to Parent do not move the existing dialog.
                GameObject go = GameObject.Instantiate(_dlgMbPreviewImgPanelPfb, Parent);
                _dlgMbPreviewImgPanel = new UIDlgMbPreviewImgPanel();
                _dlgMbPreviewImgPanel.uiPanel = go.GetComponent<RectTransform>();
                _dlgMbPreviewImgPanel.Init();
            }

            _dlgMbPreviewImgPanel.ShowDialog();
            return _dlgMbPreviewImgPanel;
        }
    }
}
