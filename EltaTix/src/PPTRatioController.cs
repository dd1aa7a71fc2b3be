/*
 * Loads scaling factors for the presentation page and the left menu from a JSON file in the
 * streaming assets Config folder, and falls back to 1 when nothing was loaded. Initialize must run
 * before the getters return configured values. GetHoriLimit and GetVerticalLimit take the distance
 * from the screen's right or top edge to the third corner reported by the page view list dialog.
 * They then scale that distance by the page ratio.
 */
namespace EltaTix
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.IO;
    using System.Text;
    using UnityEngine;

    public class PPTRatioController
    {
        private static PPTRatioController _instance;
        private static object locker = new object();
        /// <summary>
        /// Stays null until Initialize reaches its try block, and both ratio getters read null as
        /// 1.
        /// </summary>
        private PPTRatio _pptRatio;

        public static PPTRatioController Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new PPTRatioController();
                        }
                    }
                }
                return _instance;
            }
        }

        public PPTRatio PPTRatio => _pptRatio;

        private string _pptRatioConfigPath = String.Empty;
        private string _pptRatioConfigFilename = String.Empty;

        private PPTRatioController()
        {
        }

        /// <summary>
        /// 初始化Ratio模块
        /// </summary>
        public void Initialize()
        {
            Debug.Log($"## Uni Output ## module:3DPPTEditor  cls:PPTRatioController func:Initialize info: Init PPTRatio Part");

            _pptRatioConfigPath = Application.streamingAssetsPath + "/Config";
            _pptRatioConfigFilename = "PPTRatioConfig.json";
            string file = Path.Combine(_pptRatioConfigPath, _pptRatioConfigFilename);

            // A missing file leaves _pptRatio null, so both ratio getters return 1.
            if (!File.Exists(file))
            {
                Debug.Log($"## Uni Output ## module:3DPPTEditor  cls:PPTRatioController func:Initialize info: file not Exist {file}");
                return;
            }

            try
            {
                // The object is assigned before the file is read. If reading or parsing throws,
                // _pptRatio stays non-null with whatever Parse filled in, and the getters read its
                // Data instead of falling back to 1.
                _pptRatio = new PPTRatio();
                byte[] bytes = File.ReadAllBytes(file);
                if (bytes != null)
                {
                    string s = Encoding.UTF8.GetString(bytes);
                    Debug.Log($"## Uni Output ## module:3DPPTEditor  cls:PPTRatioController func:Initialize info: json data {s}");
                    var root = JObject.Parse(s);
                    _pptRatio.Parse(root);
                    GetHoriLimit();
                }
            }
            catch (Exception e)
            {
                Debug.Log($"## Uni Output ## module:3DPPTEditor  cls:PPTRatioController func:Initialize info: Read PPTRatio Exception {e.StackTrace}");
            }
        }

        public float GetHoriLimit()
        {
            var width = (float)Screen.width;
            // If the dialog is not open or returns null, the null-conditional chain yields null,
            // and the full screen width is returned unscaled.
            var screenCorners = UIManager.Instance.GetExistDlg<PageViewList>()?.GetScreenCorners();
            if (screenCorners?.Length > 0)
            {
                // For example, a width of 1920, a corner x of 1500 and a ratio of 0.8 give |1920 -
                // 1500| * 0.8 = 336.
                float right = screenCorners[2].x;
                float abs = Mathf.Abs(width - right);
                width = abs * GetPPTRatio();
            }
            return width;
        }

        public float GetVerticalLimit()
        {
            var height = (float)Screen.height;
            var screenCorners = UIManager.Instance.GetExistDlg<PageViewList>()?.GetScreenCorners();
            if (screenCorners?.Length > 0)
            {
                // This is the same calculation on the y axis: a height of 1080, a corner y of 900
                // and a ratio of 1 give 180.
                float right = screenCorners[2].y;
                float abs = Mathf.Abs(height - right);
                height = abs * GetPPTRatio();
            }
            return height;
        }

        /// <summary>
        /// 获取PPT页面的缩放系数
        /// </summary>
        /// <returns>当前屏幕的比例 Float类型</returns>
        public float GetPPTRatio()
        {
            var pptRatio = 1f;
            if (_pptRatio != null)
            {
                pptRatio = _pptRatio.Data.PPTPageRatio;
            }
            return pptRatio;
        }

        /// <summary>
        /// 获取左侧菜单的缩放系数
        /// </summary>
        /// <returns>当前屏幕的比例 Float类型</returns>
        public float GetLeftMenuRatio()
        {
            var leftMenuRatio = 1f;
            if (_pptRatio != null)
            {
                leftMenuRatio = _pptRatio.Data.LeftMenuRatio;
            }
            return leftMenuRatio;
        }
    }
}
