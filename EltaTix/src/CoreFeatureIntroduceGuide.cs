/*
 * A modal, paged introduction dialog that shows a localized title and text for each entry and
 * plays its optional video, with a read-only slider tracking playback progress. SetData resets to
 * the first page, and Next steps forward until the last page swaps next and skip for a complete
 * button. GuideManager shielding is turned on in OnEnter and released in OnExit. Skip and complete
 * both close the dialog and raise onComplete.
 */
using System;
using System.Collections.Generic;
using ND.PPT.MediaPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/CoreFeatureIntroduceGuide.ab")]
    internal class CoreFeatureIntroduceGuide : DlgModelBase
    {
        public event Action onComplete;

        private int _curIndex = 0;

        private Button _nextBtn;
        private Button _skipBtn;
        private Button _completeBtn;
        private Slider _slider;

        private MultiLanguageHelper _title;
        private MultiLanguageHelper _detail;

        private List<CoreFeatureIntroData> _datas;

        private int _totalCount
        {
            get { return this._datas == null ? 0 : this._datas.Count; }
        }

        private PPTMediaPlayerWarp _pptMediaPlayerWarp;

        public void SetData(List<CoreFeatureIntroData> datas)
        {
            this._datas = datas;
            this.Review();
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            var bg = this.transform.Find("BG");

            this._title = bg.Find("Title").GetComponent<MultiLanguageHelper>();
            this._detail = bg.Find("Detail").GetComponent<MultiLanguageHelper>();
            this._nextBtn = bg.Find("NextBtn").GetComponent<Button>();
            this._skipBtn = bg.Find("SkipBtn").GetComponent<Button>();
            this._completeBtn = bg.Find("CompleteBtn").GetComponent<Button>();
            this._slider = bg.Find("Slider").GetComponent<Slider>();
            // The slider only displays progress reported by the video wrapper; disabling
            // interaction keeps the user from dragging it.
            this._slider.interactable = false;

            this._nextBtn.onClick.AddListener(this.OnNext);
            this._skipBtn.onClick.AddListener(this.OnSkip);
            this._completeBtn.onClick.AddListener(this.OnComplete);

            {
                var videoGo = bg.Find("Video").gameObject;
                
                this._pptMediaPlayerWarp = new PPTMediaPlayerWarp(videoGo.GetComponent<ND.PPT.MediaPlayer.PPTMediaPlayer>());
                this._pptMediaPlayerWarp.OnMovieReady.AddListener(OnMovieReady);
                this._pptMediaPlayerWarp.OnProgressChanged.AddListener(OnProgressChanged);
                this._pptMediaPlayerWarp.OnMovieErrorOccurred.AddListener(OnMovieErrorOccurred);
            }

            // Paired with UnShield in OnExit, so shielding lasts exactly as long as the dialog is
            // entered.
            GuideManager.Instance.Shield();
        }

        protected override void OnExit()
        {
            base.OnExit();

            GuideManager.Instance.UnShield();
            
            this._pptMediaPlayerWarp.OnMovieReady.RemoveListener(OnMovieReady);
            this._pptMediaPlayerWarp.OnProgressChanged.RemoveListener(OnProgressChanged);
            this._pptMediaPlayerWarp.OnMovieErrorOccurred.RemoveListener(OnMovieErrorOccurred);
            this._pptMediaPlayerWarp.Dispose();
        }
        
        private void OnMovieReady()
        {
            this._pptMediaPlayerWarp.Play();
        }

        /// <summary>
        /// Copies the wrapper's reported progress straight into the slider value, with no scaling.
        /// </summary>
        private void OnProgressChanged(float progress)
        {
            this._slider.value = progress;
        }

        /// <summary>
        /// A failed clip is stopped and no error is shown; the page's text stays visible.
        /// </summary>
        private void OnMovieErrorOccurred(Exception ex)
        {
            this._pptMediaPlayerWarp.Stop();
        }

        private void ShowFeature(int page)
        {
            // Last-page test: with 4 pages, page 3 shows only the complete button and pages 0 to 2
            // show next and skip.
            if (page == this._totalCount - 1)
            {
                this._nextBtn?.gameObject.SetActive(false);
                this._skipBtn?.gameObject.SetActive(false);
                this._completeBtn?.gameObject.SetActive(true);
            }
            else
            {
                this._nextBtn?.gameObject.SetActive(true);
                this._skipBtn?.gameObject.SetActive(true);
                this._completeBtn?.gameObject.SetActive(false);
            }

            var data = this._datas[page];

            //标题
            this._title.UpdateLanguageKey(data.title);
            //文本说明
            this._detail.UpdateLanguageKey(data.detail);

            // With no video the previous clip is stopped, and the early return skips Load;
            // otherwise the path is resolved under StreamingAssets and OnMovieReady starts
            // playback.
            if (string.IsNullOrEmpty(data.video))
            {
                this._pptMediaPlayerWarp.Stop();
                return;
            }

            string clipPath = System.IO.Path.Combine(Application.streamingAssetsPath, data.video);

            this._pptMediaPlayerWarp.Load(clipPath);
        }

        private void OnNext()
        {
            // Throws when the index is not below the page count; otherwise it pre-increments and
            // shows the new page.
            if (!(this._curIndex < this._totalCount))
                throw new Exception(
                    $"Page Exception,_nextPage:{this._curIndex + 1},_totalCount:{this._totalCount}");
            
            this.ShowFeature(++this._curIndex);
        }

        private void Review()
        {
            this._curIndex = 0;
            this.ShowFeature(this._curIndex);
        }

        /// <summary>
        /// Skip raises the same onComplete as finishing, so subscribers cannot tell the two apart.
        /// </summary>
        private void OnSkip()
        {
            this.CloseSelf();
            this.onComplete?.Invoke();
        }

        private void OnComplete()
        {
            this.CloseSelf();
            this.onComplete?.Invoke();
        }
    }
}
