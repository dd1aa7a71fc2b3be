/*
 * A selectable cell for one scene in a scene picker. It shows the cover image, the scene name, the
 * default and local badges and, while a download runs, a progress overlay that Update refreshes
 * every frame. While enabled, it listens to ScenePreviewDataManager for finished cover and preview
 * downloads, and it refreshes itself when they concern its current data. A left click on a scene
 * that is not local, not temporary and not already downloading starts its download and records a
 * statistic. Only an unselected cell passes the click on to the base selection logic.
 */
using System;
using PriviZo.Statistic;
using Autofac;
using GalroRo;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    public sealed class ScenePreviewItem : SelectedLoopItem<ScenePreviewData>, IPointerEnterHandler, IPointerExitHandler

    {
        public float EnterScale = 1.05f;
        public float ExitScale = 1f;

        private GameObject _isDefualt;
        private GameObject _local;
        private GameObject _frame;
        private GameObject _download;
        private GameObject _noIcon;
        private GameObject _mask;
        private RawImage _icon;
        private Text _title;
        private Text _progress;
        private Transform _scale;
        /// <summary>
        /// Tracks hover so that SetData does not hide the frame while the pointer is over the cell.
        /// </summary>
        private bool _pointIn;
        private string _tmpVideoPath;

        protected void Awake()
        {
            _scale = transform.Find("Scale");
            _download = transform.Find("Download").gameObject;
            _mask = _scale.Find("Mask").gameObject;
            _frame = _scale.Find("Frame").gameObject;
            _isDefualt = _scale.Find("Default").gameObject;
            _local = _scale.Find("Local").gameObject;
            _noIcon = _scale.Find("NoIcon").gameObject;
            _icon = _scale.FindComponent<RawImage>("Icon");
            _title = transform.FindComponent<Text>("Title");
            _progress = transform.FindComponent<Text>("Download/Text");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // These handlers are removed in OnDisable, so a disabled cell receives no download
            // callbacks.
            ScenePreviewDataManager.Instance.OnSceneCoverDownloadCompleted += OnSceneCoverDownloadCompletedEvent;
            ScenePreviewDataManager.Instance.OnScenePreviewDownloadCompleted += OnScenePreviewDownloadCompletedEvent;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ScenePreviewDataManager.Instance.OnSceneCoverDownloadCompleted -= OnSceneCoverDownloadCompletedEvent;
            ScenePreviewDataManager.Instance.OnScenePreviewDownloadCompleted -= OnScenePreviewDownloadCompletedEvent;
        }

        private void OnSceneCoverDownloadCompletedEvent(string path)
        {
            var data = GetData();
            if (data != null)
            {
                string url = data.CoverFullPath;
                // The finished path is compared with the current cover path, so a reused cell that
                // now shows another scene ignores the download.
                if (path == url)
                {
                    SetIcon(url);
                }
            }
        }

        private void OnScenePreviewDownloadCompletedEvent(ScenePreviewData data)
        {
            // The check is by reference; a match re-runs SetData to refresh the icon, badges,
            // title and progress.
            if (data == GetData())
            {
                SetData(data);
            }
        }

        /// <summary>
        /// Download progress is polled every frame rather than pushed by an event.
        /// </summary>
        public void Update()
        {
            var data = GetData();
            if (data != null)
            {
                SetProgress();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _scale.localScale = Vector3.one * EnterScale;
            _frame.SetActive(true);
            _pointIn = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _scale.localScale = Vector3.one * ExitScale;
            // After the pointer leaves, the frame stays visible only for the selected scene.
            _frame.SetActive(GetData().Selected);
            _pointIn = false;
        }

        public override void SetData(ScenePreviewData data)
        {
            if (data == null)
                return;

            base.SetData(data);
            SetIcon(data.CoverFullPath);
            SetProgress();
            _title.text = data.GetSceneName();
            // The local badge is suppressed for default scenes, so at most one of the two badges
            // shows.
            _local.SetActive(!data.Default && data.Local);
            _isDefualt.SetActive(data.Default);
            // While the pointer is over the cell the frame stays on whatever the selection.
            if (!_pointIn) _frame.SetActive(data.Selected);
        }

        /// <summary>
        /// The placeholder shows first. The callback discards the texture if the cell's cover path
        /// has changed meanwhile, so a slow load for earlier data cannot overwrite the current
        /// image.
        /// </summary>
        private void SetIcon(string path)
        {
            _noIcon.SetActive(true);
            _icon.gameObject.SetActive(false);
            ScenePreviewDataManager.Instance.AsycGetTexture(path, texture =>
            {
                if (GetData()?.CoverFullPath != path) return;
                var v = texture != null;
                _noIcon.SetActive(!v);
                _icon.gameObject.SetActive(v);
                _icon.texture = texture;
            });
        }

        private void SetProgress()
        {
            var data = GetData();
            if (data != null && data.IsDownloading)
            {
                var d = data.GetProgress();
                // The overlay and mask are toggled only when the download state changes.
                if (!_download.activeSelf)
                {
                    _download.SetActive(true);
                    _mask.SetActive(true);
                }

                // Progress below 0.001 shows the waiting text; otherwise it shows a truncated
                // percentage, so 0.456 reads "45%".
                if (Math.Abs(d) < 0.001)
                    _progress.text = "等待中";
                else
                    _progress.text = $"{(int)(d * 100)}%";
            }
            else
            {
                if (_download.activeSelf)
                {
                    _download.SetActive(false);
                    _mask.SetActive(false);
                }
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                var data = GetData();
                if (data != null && !data.Local && !data.IsTemporary() && !data.IsDownloading)
                {
                    // The flag is set before the request, so further clicks fail the
                    // !IsDownloading check and start no second download.
                    data.IsDownloading = true;
                    ScenePreviewDataManager.Instance.DownloadPreview(data);
                    var statisticData = new System.Collections.Generic.Dictionary<string, string>();
                    var sceneGuid = data.Data.Guid;
                    statisticData.Add("SceneGuid", sceneGuid);
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_Download], statisticData);
                }

                // An unselected cell forwards the click to base selection even when it has just
                // started a download; a selected cell does not forward it.
                if (GetData()?.Selected == false)
                {
                    base.OnPointerClick(eventData);
                }
            }
        }
    }
}
