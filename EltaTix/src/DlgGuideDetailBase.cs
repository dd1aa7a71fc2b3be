/*
 * Base for step-by-step guide dialogs that show groups of highlight elements one group at a time.
 * Subclasses register groups with AddGuide or AddGuideGroup, then move through them with
 * NextGuideEvent, PreviousGuideEvent and PassGuideEvent, which call SwitchGuideIndex or close the
 * dialog. Each element's Guide is placed over its Target through the UI camera, and its Contnet
 * follows. Positions are refreshed when the dialog's rect changes size, and the guide manager is
 * shielded while the dialog is enabled.
 */
using System;
using System.Collections.Generic;
using LordeMex;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class DlgGuideDetailBase : DlgModelBase
    {
        /// <summary>
        /// Each inner list is one step; all of its elements are shown together and receive their
        /// start and end callbacks together.
        /// </summary>
        private readonly List<List<DetailGuideObj>> _guideList = new List<List<DetailGuideObj>>();

        protected Button PreviousBtn;
        protected Button PassBtn;
        protected RectTransform RT;
        private Rect _recodeRect;
        protected int CurIndex;

        protected class DetailGuideObj
        {
            public RectTransform Target;
            public RectTransform Guide;
            public RectTransform Contnet;

            private bool _isCustomPivot;
            private Vector2 _pivot;
            public Vector2 Pivot
            {
                // An explicitly set pivot wins; otherwise the Target's pivot is used, and with no
                // Target the default zero vector.
                get { return _isCustomPivot ? _pivot : (Target?.pivot ?? _pivot); }
                set
                {
                    _isCustomPivot = true;
                    _pivot = value;
                }
            }
            
            public Action OnGuideStart;
            public Action OnGuideEnd;
        }

        protected void AddGuideGroup(List<DetailGuideObj> list)
        {
            _guideList.Add(list);
        }

        protected void AddGuide(DetailGuideObj obj)
        {
            _guideList.Add(new List<DetailGuideObj> { obj });
        }

        protected override void Start()
        {
            base.Start();
            RT = GetComponent<RectTransform>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            GuideManager.Instance.Shield();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            GuideManager.Instance.UnShield();
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
            // Guards against an empty list or an index past the end before re-placing the current
            // step's elements.
            if (_guideList.Count > CurIndex)
            {
                var curGroup = _guideList[CurIndex];
                curGroup.ForEach(UpdatePosition);
            }
        }

        protected virtual void SwitchGuideIndex(int index)
        {
            // An index past the last step is logged and closes the dialog instead of switching.
            if (index >= _guideList.Count)
            {
                Debug.LogError($"SwitchGuideItem Error: index = {index}, Count = {_guideList.Count}");
                CloseSelf();
                return;
            }

            var prevIndex = CurIndex;
            CurIndex = index;

            // Previous is hidden on the first step and Pass on the last; with 3 steps, index 2
            // shows Previous and hides Pass.
            PreviousBtn?.gameObject.SetActive(index != 0);
            PassBtn?.gameObject.SetActive(index != _guideList.Count - 1);

            for (int i = 0; i < _guideList.Count; i++)
            {
                // Groups are visited in index order, so when moving back from step 2 to step 1,
                // the new group's start callbacks run before the old group's end callbacks.
                _guideList[i].ForEach(obj =>
                {
                    // End callbacks fire only for the group being left, in either direction.
                    if (i == prevIndex && i != index)
                    {
                        obj.OnGuideEnd?.Invoke();
                    }

                    obj.Guide?.gameObject.SetActive(i == index);
                    obj.Contnet?.gameObject.SetActive(i == index);

                    // Start also fires when index equals the previous index, so re-entering the
                    // same step repeats its start callbacks without an end.
                    if (i == index)
                    {
                        obj.OnGuideStart?.Invoke();
                        UpdatePosition(obj);
                    }
                });
            }
        }

        private void UpdatePosition(DetailGuideObj obj)
        {
            if (obj == null) return;
            // Contnet copies the Guide's pivot and position only when the move helper returns true
            // and a Contnet exists.
            if (TransformHelper.MoveUIToTargetPos(CameraManager.UICamera, obj.Guide, obj.Target, obj.Pivot, true) && obj.Contnet != null)
            {
                obj.Contnet.pivot = obj.Guide.pivot;
                obj.Contnet.position = obj.Guide.position;
            }
        }

        protected virtual void NextGuideEvent()
        {
            // Next on the last step ends the guide through PassGuideEvent.
            if (CurIndex == _guideList.Count - 1)
            {
                PassGuideEvent();
            }
            else
            {
                SwitchGuideIndex(CurIndex + 1);
            }
        }

        protected virtual void PreviousGuideEvent()
        {
            SwitchGuideIndex(CurIndex - 1);
        }

        protected virtual void PassGuideEvent()
        {
            // Only the current step's end callbacks run here; steps already left had theirs fired
            // in SwitchGuideIndex.
            if (_guideList.Count > CurIndex)
            {
                var curGroup = _guideList[CurIndex];
                curGroup.ForEach(obj =>
                {
                    obj.OnGuideEnd?.Invoke();
                });
            }

            CloseSelf();
        }
    }
}
