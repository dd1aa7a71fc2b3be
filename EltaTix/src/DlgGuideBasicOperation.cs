/*
 * Drives a one-step hands-on tutorial for rotating or moving a selected item with the gizmo,
 * showing a title, looping video, description and a checklist of toggles. ShowGuide picks the
 * guide data and builds the toggles. OnGMouseBeginDragEvent records the 2D bounds of the
 * selection, so OnMouseDragEvent can turn drag distance into an angle and tick the matching toggle
 * once a threshold is crossed. When every visible toggle is on, a toast shows for two seconds and
 * the dialog closes after two seconds. Event hooks are added in OnEnter and removed in OnExit. The
 * dialog hides outside the Selecting state and closes when the selection becomes empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using BasicOperation;
using ND.PPT.MediaPlayer;
using LordeMex;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgguidebasicoperation.ab")]
    public class DlgGuideBasicOperation : DlgBase
    {
        private Transform _guide;
        private MultiLanguageHelper _title;
        private PPTMediaPlayer _video;
        private LinkImageText _desc;
        private Toggle _togglePrefab;
        private Transform _toast;

        /// <summary>
        /// Holds one toggle per entry of _data.Link, in the same order; toggles are reused across
        /// ShowGuide calls, and surplus ones are hidden rather than destroyed.
        /// </summary>
        private readonly List<Toggle> _toggles = new List<Toggle>();

        private DetailGuideManager.BasicOperationGuideType _type;
        private DetailGuideManager.BasicOperationGuideData _data;
        /// <summary>
        /// Set when a rotate drag begins and read by the rotate checks in OnMouseDragEvent;
        /// MoveStep neither sets nor reads it.
        /// </summary>
        private GizmoControlBounds _gizmoControlBounds;
        /// <summary>
        /// Kept so ShowGuide can skip reloading an unchanged video, and so OnEnable can reload it
        /// after OnDisable stopped the player.
        /// </summary>
        private string _videoFullPath;
        private Task _showToaskTask;
        private Task _completeTask;

        protected override void OnEnter()
        {
            _guide = transform.Find("Guide");
            _title = _guide.FindComponent<MultiLanguageHelper>("Title");
            _video = _guide.FindComponent<PPTMediaPlayer>("Video");
            _video.Isloop = true;
            _video.OnMovieReady.AddListener(OnMovieReadyEvent);
            _desc = _guide.FindComponent<LinkImageText>("Description");
            // Inline sprites in the description are loaded from the same asset bundle that the
            // dialog's UIResInfo names.
            _desc.funLoadSprite = spriteName => LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(
                Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/dlgguidebasicoperation.ab"), spriteName, false, null);
            _togglePrefab = _guide.FindComponent<Toggle>("Toggle");
            // The template stays hidden; AddToggle clones it, and AdaptToggle activates each clone
            // that is in use.
            _togglePrefab.gameObject.SetActive(false);
            _guide.FindComponent<Button>("PassBtn", PassGuideEvent);

            _toast = transform.Find("Toast");
            _toast.gameObject.SetActive(false);

            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransitionEvent;

            GizmoEventHandler.OnGMouseDrag += OnMouseDragEvent;
            GizmoEventHandler.OnGMouseBeginDrag += OnGMouseBeginDragEvent;

            // The selection service may be absent, so the subscription is skipped on null; OnExit
            // resolves it again to unsubscribe.
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if(itemSelection!= null) {
                itemSelection.onSelectedItemsChanged += OnSelectedItemsChanged;
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            // Each subscription made in OnEnter is undone here, so the handlers stop running after
            // the dialog exits.
            _video.OnMovieReady.RemoveListener(OnMovieReadyEvent);

            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransitionEvent;

            GizmoEventHandler.OnGMouseDrag -= OnMouseDragEvent;
            GizmoEventHandler.OnGMouseBeginDrag -= OnGMouseBeginDragEvent;

            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if(itemSelection!= null) {
                itemSelection.onSelectedItemsChanged -= OnSelectedItemsChanged;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // OnDisable stops the player, so the last video is loaded again on re-enable;
            // OnMovieReadyEvent then starts it, and Isloop keeps it repeating.
            if (!string.IsNullOrEmpty(_videoFullPath))
                _video.Load(_videoFullPath);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _video.Stop();
        }

        private void OnSelectedItemsChanged(List<BaseInstance> obj)
        {
            // A null or empty selection leaves nothing to operate on, so the guide closes.
            if (obj == null || obj.Count == 0)
                CloseSelf();
        }

        private void OnMovieReadyEvent()
        {
            _video.Play();
        }

        private void OnStateTransitionEvent(object sender, StateTransitionEventArgs e)
        {
            // Only the Selecting state shows the dialog; Transistion, RePlay and every other state
            // hide it.
            switch (e.CurState)
            {
                case FSMStateEnum.Transistion:
                case FSMStateEnum.RePlay:
                default:
                    gameObject.SetActive(false);
                    return;

                case FSMStateEnum.Selecting:
                    gameObject.SetActive(true);
                    break;
            }
        }

        private void OnMouseDragEvent(GizmoEventInfo eventInfo)
        {
            // Once the current type is marked passed, further drags do nothing, which also keeps
            // the completion tasks from being restarted.
            if (DetailGuideManager.Instance.IsPassBasicOperationGuide(_type))
                return;

            bool isOK = false;

            switch (_type)
            {
                case DetailGuideManager.BasicOperationGuideType.RotateX:
                    if (eventInfo.gizmoKind == GizmoKind.Rotate2D)
                    {
                        // Vertical drag is mapped to degrees by treating the selection's bounds
                        // height as 180 degrees: a 60-unit drag over a 300-unit height gives 36
                        // degrees and passes the 30-degree threshold. A near-zero height falls
                        // back to 180, so the drag distance counts directly as degrees.
                        float mouseContain = eventInfo.nowPos.y - eventInfo.pressPos.y;
                        float containHeight = _gizmoControlBounds.height;
                        if (Math.Abs(containHeight) < 0.001) containHeight = 180;
                        float angle = Math.Abs(mouseContain / containHeight * 180);
                        isOK = angle > 30;
                        if (isOK) { GuideStatisticMgr.Instance.BasicOperation_RotateXEnd(); }
                    }
                    break;
                case DetailGuideManager.BasicOperationGuideType.RotateY:
                    if (eventInfo.gizmoKind == GizmoKind.RotateY)
                    {
                        // Uses the same mapping as RotateX, with horizontal drag against the
                        // bounds width: a 40-unit drag across a 200-unit width gives 36 degrees.
                        float mouseContain = eventInfo.nowPos.x - eventInfo.pressPos.x;
                        float containWidth = _gizmoControlBounds.width;
                        if (Math.Abs(containWidth) < 0.001) containWidth = 180;
                        float angle = Math.Abs(mouseContain / containWidth * 180);
                        isOK = angle > 30;
                        if (isOK) { GuideStatisticMgr.Instance.BasicOperation_RotateYEnd(); }
                    }
                    break;
                case DetailGuideManager.BasicOperationGuideType.RotateZ:
                    if (eventInfo.gizmoKind == GizmoKind.Rotate)
                    {
                        // The reference point is the bounds' middle center minus its offset.
                        // Vector2.Angle returns the unsigned angle, 0 to 180 degrees, between
                        // straight up and the pointer's direction. The check therefore passes once
                        // the pointer sits more than 30 degrees away from straight up, wherever
                        // the drag began.
                        float angle = CalcCircleAngle(_gizmoControlBounds.middleCenter - _gizmoControlBounds.offset, eventInfo.nowPos);
                        isOK = Math.Abs(angle) > 30;
                        if (isOK) { GuideStatisticMgr.Instance.BasicOperation_RotateZEnd(); }
                    }
                    break;
                case DetailGuideManager.BasicOperationGuideType.MoveStep:
                    if (eventInfo.gizmoKind == GizmoKind.Scale2D)
                    {
                        // MoveStep is checked against the Scale2D gizmo and passes once the
                        // pointer is more than 10 units from where it was pressed.
                        var distance = Vector3.Distance(eventInfo.nowPos, eventInfo.pressPos);
                        isOK = distance > 10;
                        if (isOK) { GuideStatisticMgr.Instance.BasicOperation_ScaleEnd(); }
                    }
                    break;

                default:
                    // A guide type not handled above throws on every drag.
                    throw new ArgumentOutOfRangeException();
            }

            if (isOK)
            {
                if (_data.Link != null)
                {
                    // The toggle is found by the type's position in Link, and the type is marked
                    // passed only when such a toggle exists, so a type missing from Link is not
                    // recorded here.
                    var idx = _data.Link.IndexOf(_type);
                    if (idx >= 0 && _toggles.Count > idx)
                    {
                        _toggles[idx].isOn = true;
                        DetailGuideManager.Instance.PassBasicOperationGuide(_type);
                    }
                }
            }

            // Hidden toggles count as done, so only the toggles for the current Link decide
            // completion; with no toggles at all, the check is true. Any running toast is stopped
            // before a new one starts.
            if (_toggles.All(t => t.isOn || !t.gameObject.activeSelf))
            {
                _showToaskTask?.Stop();
                _showToaskTask = Task.CreateTask(ShowToast(), true);
                _completeTask = Task.CreateTask(CompleteGuide(), true);
            }
        }

        //计算任意(鼠标)点到参考点(中心点)的弧度(角度)
        private static float CalcCircleAngle(Vector2 screenMiddlePos, Vector2 mousePos)
        {
            return Vector2.Angle(Vector2.up, mousePos - screenMiddlePos);
        }

        private void OnGMouseBeginDragEvent(GizmoEventInfo eventInfo)
        {
            switch (_type)
            {
                case DetailGuideManager.BasicOperationGuideType.RotateX:
                case DetailGuideManager.BasicOperationGuideType.RotateY:
                case DetailGuideManager.BasicOperationGuideType.RotateZ:
                    // Bounds are taken from the roots of all selected items when a rotate drag
                    // begins, so the angle checks measure against the size of the whole selection.
                    var items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                    if (items != null)
                        _gizmoControlBounds = GizmoGeneral.GetGizmo2DBounds(items.Select(item => item.Root).ToList(), false);
                    break;
                case DetailGuideManager.BasicOperationGuideType.MoveStep:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ShowGuide(DetailGuideManager.BasicOperationGuideType type)
        {
            // A completion pending from the previous guide is stopped, so it cannot close the
            // dialog after it has switched to the new type.
            _completeTask?.Stop();

            _type = type;
            switch (_type)
            {
                case DetailGuideManager.BasicOperationGuideType.RotateX: GuideStatisticMgr.Instance.BasicOperation_RotateXStart(); break;
                case DetailGuideManager.BasicOperationGuideType.RotateY: GuideStatisticMgr.Instance.BasicOperation_RotateYStart(); break;
                case DetailGuideManager.BasicOperationGuideType.RotateZ: GuideStatisticMgr.Instance.BasicOperation_RotateZStart(); break;
                case DetailGuideManager.BasicOperationGuideType.MoveStep: GuideStatisticMgr.Instance.BasicOperation_ScaleStart(); break;
            }

            _data = DetailGuideManager.Instance.GetBasicOperationGuideData(type);
            if (_data != null)
            {
                // Guide data without a Link is given one holding only its own type, which yields a
                // single toggle; this changes the data object itself.
                if (_data.Link == null)
                    _data.Link = new List<DetailGuideManager.BasicOperationGuideType> { _data.Type };

                _title.UpdateLanguageKey(_data.Title);
                _desc.GetComponent<MultiLanguageHelper>().UpdateLanguageKey(_data.Description);

                var path = Path.Combine(Application.streamingAssetsPath, _data.VideoPath);
                // The video is reloaded only when its path changes, so switching between guides
                // that share a video does not restart it.
                if (_videoFullPath != path)
                {
                    _videoFullPath = path;
                    _video.Load(_videoFullPath);
                }

                AdaptToggle();
            }
            else
            {
                // When no data exists for the type, the dialog closes.
                CloseSelf();
            }
        }

        private void AdaptToggle()
        {
            // Brings the toggle count in line with Link by creating missing toggles and hiding
            // surplus ones from the end. With 3 toggles and a Link of 1, delta is -2, so indices 2
            // and 1 are hidden before index 0 is shown.
            var delta = _data.Link.Count - _toggles.Count;
            if (delta > 0)
            {
                for (int i = 0; i < delta; i++)
                {
                    AddToggle();
                }
            }
            else if (delta < 0)
            {
                for (int i = 0; i < -delta; i++)
                {
                    _toggles[_toggles.Count - 1 - i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < _data.Link.Count; i++)
            {
                var t = _toggles[i];
                var lt = _data.Link[i];

                t.gameObject.SetActive(true);
                // The current type's tip comes from _data; each other linked type looks up its own
                // guide data for its tip.
                t.GetComponentInChildren<Text>().GetComponent<MultiLanguageHelper>().UpdateLanguageKey(lt == _type ? _data.Tip : DetailGuideManager.Instance.GetBasicOperationGuideData(lt).Tip);

                // Each toggle starts ticked if its type was already passed.
                t.isOn = DetailGuideManager.Instance.IsPassBasicOperationGuide(lt);
            }
        }

        private Toggle AddToggle()
        {
            var toggle = Instantiate(_togglePrefab);
            toggle.transform.SetParent(_togglePrefab.transform.parent, false);

            // Clones stack downward by one prefab height per existing toggle: with a 40-unit
            // height, the third toggle (Count 2) sits 80 units below the template.
            var y = _toggles.Count * _togglePrefab.GetComponent<RectTransform>().rect.height;
            toggle.transform.localPosition -= Vector3.up * y;

            _toggles.Add(toggle);

            return toggle;
        }

        private IEnumerator CompleteGuide()
        {
            // Runs alongside ShowToast, so the dialog closes as the toast's two seconds end.
            yield return new WaitForSeconds(2);
            CloseSelf();
        }

        private IEnumerator ShowToast()
        {
            // The toast text comes from the current guide data and is set on each showing, before
            // the toast is activated.
            _toast.GetComponentInChildren<Text>().GetComponent<MultiLanguageHelper>().UpdateLanguageKey(_data.Toast);
            _toast.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            _toast.gameObject.SetActive(false);
        }

        private void PassGuideEvent()
        {
            switch (_type)
            {
                case DetailGuideManager.BasicOperationGuideType.RotateX: GuideStatisticMgr.Instance.BasicOperation_RotateXSkip(); break;
                case DetailGuideManager.BasicOperationGuideType.RotateY: GuideStatisticMgr.Instance.BasicOperation_RotateYSkip(); break;
                case DetailGuideManager.BasicOperationGuideType.RotateZ: GuideStatisticMgr.Instance.BasicOperation_RotateZSkip(); break;
                case DetailGuideManager.BasicOperationGuideType.MoveStep: GuideStatisticMgr.Instance.BasicOperation_ScaleSkip(); break;
            }
            // Skipping marks every linked type as passed, not only the current one.
            _data.Link.ForEach(DetailGuideManager.Instance.PassBasicOperationGuide);
            CloseSelf();
        }
    }
}
