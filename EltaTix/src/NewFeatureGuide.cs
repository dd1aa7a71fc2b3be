/*
 * Shows a paged list of new features and keeps the guide shield on while it is open. The close and
 * complete buttons share one handler, which closes the dialog and then raises onComplete. SetData
 * passes the feature list to the scroll list component that OnEnter adds to the Scroll View child.
 */
using UnityEngine;
using UnityEngine.UI;
using ND.PPT.Desktop;
using SylaTec;
using System;
using System.Collections.Generic;

namespace EltaTix
{
    [UIResInfo(ResPath = EditorResPath.Bundle_NewFeatureGuide)]
    internal class NewFeatureGuide : DlgModelBase
    {
        private NewFeatureScrollList _scrollList;
        public event Action onComplete;

        protected override void OnEnter()
        {
            base.OnEnter();

            var bg = transform.Find("BG");
            var closeBtn = bg.Find("CloseBtn").GetComponent<Button>();
            // The close button is not a cancel: it takes the same path as complete and raises
            // onComplete too.
            closeBtn.onClick.AddListener(CompleteBtnOnClick);
            var completeBtn = bg.Find("CompleteBtn").GetComponent<Button>();
            completeBtn.onClick.AddListener(CompleteBtnOnClick);
            _scrollList = bg.Find("Scroll View").AddComponent<NewFeatureScrollList>();
            // Shield is paired with UnShield in OnExit, so closing by any route lifts it.
            GuideManager.Instance.Shield();
        }

        protected override void OnExit()
        {
            base.OnExit();
            GuideManager.Instance.UnShield();
        }

        private void CompleteBtnOnClick()
        {
            CloseSelf();
            onComplete?.Invoke();
        }

        /// <summary>
        /// Needs OnEnter to have run first, since _scrollList is created there.
        /// </summary>
        public void SetData(List<NewFeatureData> datas)
        {
            _scrollList.SetDataList(datas);
        }
    }
}
