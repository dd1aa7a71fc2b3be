/*
 * Shows a web page rendered into a RawImage, through one lazily created shared instance. On first
 * use, SetImgActive builds the page address from a device code and has PlayInOrderWebImageManager
 * open it, then keeps the image that manager exposes; later calls only reset the render size.
 * ShowOnScene gives that image its own Canvas and a 1080 by 1920 rect, then queues a coroutine
 * that attaches a stretched "Frame" child. SetTimeShowImage schedules showing the image again
 * after 60 seconds on a named task queue.
 */
using System.Collections;
using ND3DPPTCommon;
using NdWebPlugin;
using UnityEngine;
using UnityEngine.UI;

namespace EvvoTix
{
    public class PlayInOrderImageManager
    {
        /// <summary>
        /// Created on first read of Instance; no lock guards it.
        /// </summary>
        private static PlayInOrderImageManager _instance;

        public static PlayInOrderImageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayInOrderImageManager();
                }
                return _instance;
            }
        }

        private RawImage _webImage = null;
        /// <summary>
        /// Mirrors the last visibility applied in SetImgActive; stays false until an image exists.
        /// </summary>
        private bool _curActive = false;

        public bool CurActive
        {
            get
            {
                return _curActive;
            }
        }

        public GameObject WebGo
        {
            get
            {
                return _webImage != null ? _webImage.gameObject : null;
            }
        }

        /// <summary>
        /// On first call, opens the url and caches the RawImage from WebObj, turning off raycasts
        /// so it does not catch input; if WebObj is null nothing is cached and ShowOnScene does
        /// nothing. Later calls only reopen the url.
        /// </summary>
        private void CreateWebImage(int width, int height, string url, Transform parent)
        {
            if (_webImage == null)
            {
                PlayInOrderWebImageManager.Instance.OpenWebUrl(parent, width, height, url);

                var go = PlayInOrderWebImageManager.Instance.WebObj;
                if (go != null)
                {
                    _webImage = go.GetComponent<RawImage>();
                    _webImage.raycastTarget = false;
                }

                ShowOnScene();
            }
            else
            {
                PlayInOrderWebImageManager.Instance.OpenWebUrl(parent, width, height, url);
            }
        }

        /// <summary>
        /// Active state changes only if an image is held after the creation attempt, so a failed
        /// creation leaves CurActive unchanged.
        /// </summary>
        public void SetImgActive(bool isActive, Transform parent)
        {
            if (_webImage == null)
            {
                int webWidth = 1080;
                int webHeight = 1920;
                string activityDeviceCode = PackageSettingMgr.Instance.WebImageID;
                string webUrl = string.Format("http://display-web.example/#/?device_code={0}", activityDeviceCode);
                CreateWebImage(webWidth, webHeight, webUrl, parent);
            }
            else
            {
                PlayInOrderWebImageManager.Instance.ChangeRenderSize(1080, 1920);
            }
            if (_webImage != null)
            {
                // Moves the image to the first child slot of its parent so its siblings draw over
                // it.
                _webImage.transform.SetAsFirstSibling();
                _webImage.gameObject.SetActive(isActive);
                _curActive = isActive;
            }
        }

        void Awake()
        {
        }

        void OnDestroy()
        {
            PlayInOrderWebImageManager.Instance.Release();
        }

        const string TaskID = "ShowWebImage";
        const float ShowTime = 60;
        /// <summary>
        /// Waits setTime seconds, then shows the image, passing the image's own transform as
        /// parent.
        /// </summary>
        IEnumerator SetTimeShow(float setTime)
        {
            yield return new WaitForSeconds(setTime);
            Transform tra = null;
            if (WebGo != null)
            {
                tra = WebGo.transform;
            }
            SetImgActive(true, tra);
        }
        public void SetTimeShowImage()
        {
            // Clearing first makes each call replace any pending countdown, so repeated calls
            // restart the 60 seconds instead of stacking.
            TaskQueue.GetTaskQueue(TaskID).Clear();
            TaskQueue.GetTaskQueue(TaskID).Add(SetTimeShow(ShowTime));
        }

        void ShowOnScene()
        {
            if (_webImage != null)
            {
                if (!_webImage.GetComponent<Canvas>())
                {
                    _webImage.gameObject.AddComponent<Canvas>();
                }
                // A RectTransform is added only if missing, then reset to the origin with no
                // rotation, unit scale and a 1080 by 1920 size.
                var rec = !_webImage.GetComponent<RectTransform>() ? _webImage.gameObject.AddComponent<RectTransform>() : _webImage.GetComponent<RectTransform>();
                if (rec != null)
                {
                    rec.anchoredPosition3D = new Vector3(0, 0, 0);
                    rec.sizeDelta = new Vector2(1080, 1920);
                    rec.localEulerAngles = new Vector3(0, 0, 0);
                    rec.localScale = new Vector3(1, 1, 1);
                }
                Task.CreateTask(WaitOneFrameShow(_webImage.transform), true);
            }
        }

        IEnumerator WaitOneFrameShow(Transform parent)
        {
            var obj = new GameObject();
            obj.name = "Frame";
            var re = obj.AddComponent<RectTransform>();
            // Anchors spanning 0 to 1 with a zero sizeDelta make the child fill the image exactly.
            re.anchorMax = Vector2.one;
            re.anchorMin = Vector2.zero;
            re.pivot = new Vector2(0.5f, 0.5f);
            re.sizeDelta = Vector2.zero;
            re.anchoredPosition = Vector2.zero;
            obj.transform.SetParent(parent, false);
            new _3DPPT_IMAGE.PhotoFrameCtrl(null);
            // The layer is set only after the frame ends.
            yield return new WaitForEndOfFrame();
            obj.layer = LayerMask.NameToLayer("Ignore Raycast");
        }
    }
}
