/*
 * Shows a parse-report detail dialog that either applies the report's font and animation
 * replacements or dismisses it, and it suspends editor interaction while open. OnEnter wires the
 * close, cancel, confirm and upload buttons found under BG/BG, attaches a ReportShowPanel to
 * ShowPanel and then calls Shield; OnExit calls UnShield to undo that. The close, cancel and
 * confirm paths end in CloseView, which closes the dialog, tells ParseReportManager that the
 * current file's report view is closed and clears the upload queue. Shield saves two editor flags
 * in fields so that UnShield turns back on only what was on before.
 */
using Autofac;
using BasicOperation;
using GalroRo;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 解析报告详情
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgparsereportdetail.ab", Single = true)]
    class DlgParseReportDetail : DlgModelBase
    {
        ReportShowPanel _reportView;
        /// <summary>
        /// Records whether box-line drawing was on when Shield ran. UnShield re-enables it only
        /// when this is true, so a setting that was already off stays off.
        /// </summary>
        private bool _gizmoISDrawBoxLineEnabled;
        private bool _gizmoDragEnabled;

        protected override void OnEnter()
        {
            base.OnEnter();

            var panelRoot = transform.Find("BG/BG");
            Button btnClose = panelRoot.Find("CloseBtn").GetComponent<Button>();
            btnClose.onClick.AddListener(delegate ()
            {
                // Close and Cancel differ only in the flag passed to CloseReportDetail: true here,
                // false for Cancel.
                ParseReportStatistic.CloseReportDetail(true);
                CloseView();
            });

            Button btnCancel = panelRoot.Find("CancelBtn").GetComponent<Button>();
            btnCancel.onClick.AddListener(delegate ()
            {
                ParseReportStatistic.CloseReportDetail(false);
                CloseView();
            });

            Button btnSure = panelRoot.Find("SureBtn").GetComponent<Button>();
            btnSure.onClick.AddListener(SureBtnOnClick);

            Button btnUpload = panelRoot.Find("UploadBtn").GetComponent<Button>();
            btnUpload.onClick.AddListener(UploadFile);

            var reportView = panelRoot.Find("ShowPanel");
            _reportView = reportView.gameObject.AddComponent<ReportShowPanel>();

            Shield();
        }

        protected override void OnExit()
        {
            base.OnExit();
            UnShield();
        }

        void SureBtnOnClick()
        {
            // 更新资源
            _reportView.ReplaceFont();
            // The replacements run before ParseReportStatistic.Sure is called and before the
            // dialog closes.
            _reportView.ReplaceAnim();

            //关闭界面
            ParseReportStatistic.Sure();
            CloseView();
        }

        void CloseView()
        {
            UIManager.Instance.Close(this);
            // This needs FileManager to have a current file with fileData at the time the dialog
            // closes.
            var fileId = FileManager.Instance.CurrentFile.fileData.Id;
            Autofac.DependencyInjection.Container.Resolve<ParseReportManager>().CloseReportView(fileId);

            DlgUploadPPT.ClearUploadQueue();
        }

        void UploadFile()
        {
            UIManager.Instance.Open<DlgUploadPPT>();
        }

        #region 屏蔽设置 针对解析报告
        void Shield()
        {
            ShortcutKeysManager.Instance.Release();
            DragFile.Release();
            _gizmoISDrawBoxLineEnabled = SelectionManager.Instance.ISDrawBoxLineEnabled;
            if (_gizmoISDrawBoxLineEnabled == true)
            {
                SelectionManager.Instance.ISDrawBoxLineEnabled = false;
            }

            _gizmoDragEnabled = OperationManager.Instance.DragEnabled;
            if (_gizmoDragEnabled == true)
            {
                OperationManager.Instance.DragEnabled = false;
            }

            // Gizmo interaction and object selection are turned off unconditionally, and UnShield
            // turns both back on unconditionally, unlike the two flags saved above.
            EasyGizmoManager.Instance.InteractableAllGizmo2D(false);
            EditorObjectSelection.Instance.SetEnabled(false);
        }

        void UnShield()
        {
            ShortcutKeysManager.Instance.Init();
            DragFile.Register();
            if (_gizmoISDrawBoxLineEnabled == true)
            {
                SelectionManager.Instance.ISDrawBoxLineEnabled = true;
            }

            if (_gizmoDragEnabled == true)
            {
                // Assigns the saved value, which is always true inside this branch.
                OperationManager.Instance.DragEnabled = _gizmoDragEnabled;
            }
            EasyGizmoManager.Instance.InteractableAllGizmo2D(true);
            EditorObjectSelection.Instance.SetEnabled(true);
        }
        #endregion
    }


}
