/*
 * A selectable list cell for one background choice. Awake caches its child objects by path and
 * wires the two apply buttons. SetData shows a placeholder, then asynchronously loads either an
 * icon file from disk or a snapshot of the track, and SetTexture fills the image when the load
 * returns. Hovering enlarges the cell and reveals the highlight and the apply panel, and leaving
 * reverses this. Each apply button raises its own event with the bound data and then records a
 * statistic event.
 */
using System;
using SylaTec;
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    public sealed class BackgroundChangeItem : SelectedLoopItem<BackgroundChangeData>, IPointerEnterHandler, IPointerExitHandler
    {
        public float EnterScale = 1.05f;
        public float ExitScale = 1f;
        public int TextScale = 4;

        private Transform _scale;
        private RawImage _icon;
        private GameObject _noIcon;
        private GameObject _selectState;
        private GameObject _current;
        private GameObject _applyPanel;
        private Button _apply;

        public event Action<BackgroundChangeData> OnApplyOneAction;

        public event Action<BackgroundChangeData> OnApplyAllAction;

        protected void Awake()
        {
            _selectState = transform.Find("SelectHov").gameObject;
            _scale = transform.Find("Scale");
            _current = transform.Find("Scale/ApplyTip").gameObject;
            _applyPanel = transform.Find("Apply").gameObject;
            _icon = transform.FindComponent<RawImage>("Scale/Icon");
            _noIcon = transform.Find("Scale/NoIcon").gameObject;
            // The one-page button is kept so SetData can change its label and enabled state; the
            // apply-all button only needs its click handler, so it is not stored.
            _apply = transform.FindComponent<Button>("Apply/BtnApplyOne", OnApplyOneEvent);
            transform.FindComponent<Button>("Apply/BtnApplyAll", OnApplyAllEvent);
        }

        public override void SetData(BackgroundChangeData data)
        {
            // Null data leaves the cell showing whatever it was bound to before.
            if (data == null)
            {
                return;
            }

            base.SetData(data);
            // The placeholder only replaces an empty image, so a reused cell keeps its previous
            // picture until SetTexture swaps in the new one.
            if (_icon.texture == null)
            {
                _noIcon.SetActive(true);
                _icon.gameObject.SetActive(false);
            }

            // The icon file is used only when its path is non-empty and the file exists on disk;
            // otherwise the texture is a snapshot looked up by TrackIndex.
            if (!string.IsNullOrEmpty(data.Icon) && System.IO.File.Exists(data.Icon))
                ScenePreviewDataManager.Instance.AsycGetTexture(data.Icon, SetTexture);
            else
                ScenePreviewDataManager.Instance.AnsyGetTrackSnapshot(data.TrackIndex, SetTexture);
            
            // For the selected entry the tip shows, the button reads "applied" and is disabled, so
            // the current background cannot be applied again from this cell; other entries read
            // "apply".
            _current.SetActive(data.Selected);
            _apply.GetComponentInChildren<Text>(true).text = data.Selected ? "已应用" : "应用";
            _apply.interactable = !data.Selected;
        }

        /// <summary>
        /// Loader callback: a null texture logs the icon path and track index, and leaves the
        /// placeholder visible instead of the image.
        /// </summary>
        private void SetTexture(Texture texture)
        {
            var hasTexture = texture != null;
            if (!hasTexture)
            {
                LogHelper.LogError($"{GetType()} 背景加载失败 Icon:{GetData()?.Icon} TrackIndex:{GetData()?.TrackIndex}");
            }
            _noIcon.SetActive(!hasTexture);
            _icon.gameObject.SetActive(hasTexture);
            _icon.texture = texture;
        }

        private void OnApplyOneEvent()
        {
            // Listeners are invoked before the statistic is recorded.
            OnApplyOneAction?.Invoke(GetData());
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Background_Change_Apply]);
        }

        private void OnApplyAllEvent()
        {
            OnApplyAllAction?.Invoke(GetData());
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Background_Change_ApplyAll]);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Content and highlight are scaled by the same factor, so with EnterScale 1.05 both
            // grow by 5 percent.
            _scale.localScale = Vector3.one * EnterScale;
            _selectState.transform.localScale = Vector3.one * EnterScale;
            ShowHighlight(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _scale.localScale = Vector3.one * ExitScale;
            _selectState.transform.localScale = Vector3.one * ExitScale;
            ShowHighlight(false);
        }

        /// <summary>
        /// The apply panel is tied to the highlight, so the apply buttons are only visible while
        /// the pointer is over the cell.
        /// </summary>
        private void ShowHighlight(bool show)
        {
            _selectState.SetActive(show);
            _applyPanel.SetActive(show);
        }
    }
}
