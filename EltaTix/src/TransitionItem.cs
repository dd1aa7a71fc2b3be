/*
 * One tile in a transition-effect list: shows a localized name and a thumbnail loaded from
 * StreamingAssets. It forwards clicks and pointer hover as events carrying its TransitionData.
 * LoadIcon reads the file directly on Windows; elsewhere it starts an asynchronous Task through
 * WWWUtility, stopping any earlier load. Hover scales the icon with a tween that is killed before
 * each new one and on disable. Highhight and SetAlreadyApplyOne toggle the selection frame and the
 * applied marker once data is set.
 */
using System;
using LordeMex;
using SylaTec;
using MultiLanguage;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using DG.Tweening;

namespace EltaTix
{
    internal sealed class TransitionItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public class TransitionEvent : UnityEvent<TransitionData> { }

        TransitionEvent _onSelect = new TransitionEvent();
        public TransitionEvent onSelect
        {
            get { return _onSelect; }
            set { _onSelect = value; }
        }

        private TransitionEvent _onMouseEnter = new TransitionEvent();
        public TransitionEvent onMouseEnter
        {
            get { return _onMouseEnter; }
            set { _onMouseEnter = value; }
        }

        private TransitionEvent _onMouseExit = new TransitionEvent();
        public TransitionEvent onMouseExit
        {
            get { return _onMouseExit; }
            set { _onMouseExit = value; }
        }

        private TransitionData _data;
        public TransitionData Data => _data;

        private RawImage _icon;
        private Text _txtName;
        private Transform _selectTran;
        private Transform _applyTipTran;
        private DG.Tweening.Tweener _tween;

        /// <summary>
        /// Path of the texture currently shown, set only on success. A repeat call with the same
        /// path skips reloading, while a failed path is retried.
        /// </summary>
        private string _tempIconPath = string.Empty;
        private bool _isHighlight = false;
        /// <summary>
        /// Pending non-Windows icon load. It is stopped before a new load and on disable, and
        /// cleared in its own callback.
        /// </summary>
        private Task _taskIcon = null;

        void Awake()
        {
            Transform tran = transform;
            _icon = tran.FindDeepChildComponent<RawImage>("Main/Icon");
            _txtName = tran.FindDeepChildComponent<Text>("Text");
            // The icon's button is the tile's click target and raises onSelect.
            Button btn = tran.FindDeepChildComponent<Button>("Main/Icon");
            btn.onClick.AddListener(OnPreview);
            _selectTran = tran.Find("Main/SelectHov");
            _applyTipTran = tran.Find("Main/ApplyTip");

        }

        void OnDisable()
        {
            this.KillTween();
            // Restores the icon scale if the tile is disabled mid-hover, so it does not reappear
            // enlarged.
            _icon.transform.localScale = Vector3.one;
            
            _taskIcon?.Stop();
            _taskIcon = null;
        }

        public void SetData(TransitionData data)
        {
            _data = data;
            _txtName.text = MultiLanguageManager.Instance.GetStringByID(data.ThemeText);
            //使用StreamingAssets路径加载图标
            string path = Path.Combine(Application.streamingAssetsPath, data.ThumbImagePath);
            this.LoadIcon(path);

            //为多语言添加扩展信息
            _txtName.gameObject.GetOrAddComponent<MultiLanguageHelper>().MultiLanguageKey = this._data.ThemeText;
            // The helper receives the text key and the string currently looked up for it.
            _txtName.gameObject.GetOrAddComponent<MultiLanguageHelper>().SimplifiedChineseContent = MultiLanguageManager.Instance.GetStringByID(data.ThemeText);
        }

        private void LoadIcon(string path)
        {
            if (this._tempIconPath != path)
            {
                if (PlatformUtility.IsWindows)
                {
                    try
                    {
                        if (File.Exists(path))
                        {
                            // LoadImage resizes the texture to the decoded image, so the initial
                            // 2x2 size does not matter.
                            Texture2D texture = new Texture2D(2, 2);
                            texture.LoadImage(File.ReadAllBytes(path));
                            this._icon.texture = texture;
                            this._tempIconPath = path;
                            this._icon.color = Color.white; ;
                        }
                        else
                        {
                            // A missing file keeps the old texture but makes it fully transparent.
                            this._icon.color = new Color(1, 1, 1, 0);
                        }
                    }
                    catch (Exception exc)
                    {

                        // Read or decode errors are logged, and the icon keeps its previous state.
                        LogHelper.LogError(exc, "");
                    }
                }
                else
                {
                    // Stops a pending load so that an earlier, slower request cannot overwrite the
                    // newer icon.
                    this._taskIcon?.Stop();
                    this._taskIcon = Task.CreateTask(WWWUtility.LoadTexture(path, (b, d) =>
                    {
                        this._taskIcon = null;
                        if (b)
                        {
                            this._icon.texture = d;
                            this._tempIconPath = path;
                            this._icon.color = Color.white; ;
                        }
                        else
                        {
                            this._icon.color = new Color(1, 1, 1, 0);
                        }
                    }), true);
                }

            }
        }

        //已应用了某个Transition特效
        public void SetAlreadyApplyOne(int id)
        {
            if (this._data != null)
            {
                // Shows the marker only on tiles whose EffectID equals id and hides it on the
                // others.
                this._applyTipTran.gameObject.SetActive(this._data.EffectID == id);
            }
        }

        public void Highhight(bool highlight)
        {
            // The flag is stored even before data is set, but the frame only changes once data
            // exists.
            _isHighlight = highlight;
            if (this._data != null)
            {
                this._selectTran.gameObject.SetActive(highlight);
            }
        }

        void OnPreview()
        {
            this.onSelect.Invoke(this.Data);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this.KillTween();
            // Grows to 1.15 over 0.5 s from the current scale, so a quick exit and re-enter
            // continues smoothly.
            this._tween = this._icon.transform.DOScale(new Vector3(1.15f, 1.15f, 1f), 0.5f);

            this.onMouseEnter?.Invoke(this._data);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.KillTween();
            this._tween = this._icon.transform.DOScale(Vector3.one, 0.5f);

            this.onMouseExit?.Invoke(this._data);
        }

        void KillTween()
        {
            var tween = this._tween;
            if (tween == null) return;
            // Kill(false) leaves the icon at its current scale instead of jumping to the end
            // value.
            tween.Kill(false);
            this._tween = null;
        }

    }

}
