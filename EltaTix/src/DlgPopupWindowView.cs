/*
 * Confirmation dialog for deleting notes, loaded from the asset bundle path in its UIResInfo
 * attribute. OnEnter finds the two text objects and wires the close, cancel and confirm buttons. A
 * caller then picks ShowCurWindow or ShowAllWindow, which stores a tag string and shows the
 * matching text. Confirm passes the stored tag to OnConfirmEvent and closes the dialog. Close and
 * cancel close the dialog without raising the event and log a cancel statistic chosen by the tag,
 * so a show method should run before any button is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTExternalAB/Note/dlgpopupwindow.ab")]
    public class DlgPopupWindowView : DlgModelBase
    {
        private Button _btnClose;
        /// <summary>
        /// Tag shared by the show methods and both button handlers. It stays empty until a show
        /// method runs, and confirm does nothing while it is empty.
        /// </summary>
        private string _info = string.Empty;

        private GameObject _textDelCur;
        private GameObject _textDelAll;

        private Button _btnConfirm;
        private Button _btnCancel;
        public event Action<string> OnConfirmEvent;

        protected override void OnEnter()
        {
            base.OnEnter();

            //关闭按钮 
            _btnClose = transform.Find("Panel/WindowUp/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(CloseWindow);
            //对应的UI
            _textDelCur = transform.Find("Panel/WindowDown/TxtDeleteCur").gameObject;
            _textDelAll = transform.Find("Panel/WindowDown/TxtDeleteAll").gameObject;
            //确定按钮
            _btnConfirm = transform.Find("Panel/WindowDown/BtnConfirm").GetComponent<Button>();
            _btnConfirm.onClick.AddListener(OnBtnConfirmClick);
            //取消按钮
            _btnCancel = transform.Find("Panel/WindowDown/BtnCancel").GetComponent<Button>();
            _btnCancel.onClick.AddListener(CloseWindow);
        }
        protected override void OnExit()
        {
            base.OnExit();

        }

        /// <summary>
        /// 当前这一页，点击调用
        /// </summary>
        /// <param name="info"></param>
        public void ShowCurWindow(string info)
        {
            _info = info;
            // The text objects are found in OnEnter, so if this runs before that, only the tag is
            // stored and no text is switched.
            if (_textDelAll != null && _textDelCur != null)
            {
                _textDelCur.SetActive(true);
                _textDelAll.SetActive(false);
            }
        }
        /// <summary>
        /// 全部页，点击调用
        /// </summary>
        /// <param name="info"></param>
        public void ShowAllWindow(string info)
        {
            _info = info;
            if (_textDelAll != null && _textDelCur != null)
            {
                _textDelAll.SetActive(true);
                _textDelCur.SetActive(false);
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void OnBtnConfirmClick()
        {
            if (!string.IsNullOrEmpty(_info))
            {
                OnConfirmEvent?.Invoke(_info);
                CloseSelf();
            }
        }

        /// <summary>
        /// 关闭处理
        /// </summary>
        private void CloseWindow()
        {
            CloseSelf();

            // Only the exact tag "DelCur" logs the delete-current cancel. Any other tag, including
            // an empty one, logs the delete-all cancel.
            if (_info == "DelCur")
            {
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteNote_Cancel]);
            }
            else
            {
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteAllNote_Cancel]);
            }
        }
        private void CloseSelf()
        {
            UIManager.Instance.Close(this);
        }
    }
}
