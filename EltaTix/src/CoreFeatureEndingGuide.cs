using System;
using GestureFX;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Closing dialog of the feature walkthrough: plays the ending frames, background, title and
    /// light effects; Complete closes it, Review closes it and asks for the walkthrough again.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/CoreFeatureEndingGuide.ab")]
    internal class CoreFeatureEndingGuide : DlgModelBase
    {
        public event Action OnComplete;
        public event Action OnReview;

        protected override void OnEnter()
        {
            base.OnEnter();

            this.transform.Find("CompleteBtn").GetComponent<Button>().onClick.AddListener(this.Complete);
            this.transform.Find("ReviewBtn").GetComponent<Button>().onClick.AddListener(this.Review);

            this.PlayEffect("Background", GuideEffectManager.Instance.GetEndingBackground());
            this.PlayEffect("Frame", GuideEffectManager.Instance.GetEndingFrame());
            this.PlayEffect("Title", GuideEffectManager.Instance.GetEndingTitle());
            this.PlayEffect("Light", GuideEffectManager.Instance.GetEndingLight());
        }

        private void PlayEffect(string name, string[] paths)
        {
            var trans = this.transform.Find(name);
            if (trans != null)
            {
                var ani = trans.GetOrAddComponent<SequenceFrameAnimation>();
                ani.Loop = true;
                ani.SetNativeSize = false;
                ani.Init(paths);
            }
        }

        private void Complete()
        {
            this.CloseSelf();
            this.OnComplete?.Invoke();
        }

        private void Review()
        {
            this.CloseSelf();
            this.OnReview?.Invoke();
        }
    }
}
