/*
 * Shows the about dialog: version and release text read from a version file next to the data
 * folder, plus a button that uploads the user operation log. OnEnter wires the buttons, subscribes
 * to the uploader's success, failure and nothing-to-upload events and registers the dialog as
 * modal; OnExit undoes both. Starting an upload disables the button and shows a tip. Each outcome
 * callback re-enables the button, shows its result tip and starts a timer that hides the tip after
 * three seconds.
 */
using ND3DPPTCommon;
using GalroRo;
using PriviZo.Statistic;
using SylaTec;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 软件关于
    /// </summary>
    [UIResInfo(ResPath = @"ThirdPlugins/3DPPTEditor/dlgaboutus.ab")]
    public class DlgAboutUs : DlgModelBase, IModal
    {
        /// <summary>
        /// Tip texts by index: 0 is empty for hiding, 1 uploading, 2 success, 3 failure, 4 nothing
        /// to upload, 5 no network.
        /// </summary>
        private string[] TIP_MESSAGE = { string.Empty, MultiLanguageDef.AboutUs_UpLoadLoging, MultiLanguageDef.AboutUs_UpLoadLogSuccess, MultiLanguageDef.AboutUs_UpLoadLogFail, MultiLanguageDef.AboutUs_UpLoadLogComplete, MultiLanguageDef.AboutUs_UpLoadLogNetDisconnect };

        /// <summary>
        /// Tip colors by index: 0 is used when hiding, 1 while uploading, 2 for success and for
        /// nothing-to-upload, 3 for failure and for no network.
        /// </summary>
        private readonly Color[] TIP_MESSAGE_COLOR = { new Color(), new Color(7 / 255f, 209 / 255f, 197 / 255f, 1), new Color(126 / 255f, 206 / 255f, 244 / 255f, 1), new Color(248 / 255f, 67 / 255f, 67 / 255f, 1) };

        private const float TIP_SHOW_TIME = 3f;

        private Button _btnClose;

        private Button _btnUploadLog;

        private Text _btnUploadLogText;

        private UserOperationLog _userOperationLog = new UserOperationLog();

        private Text _tipText;

        private Text _currentVersionText;

        private Text _releaseTimeText;

        private Text _txtCompanyInfo;

        /// <summary>
        /// Version sent with the log upload; SetVersionAndTime replaces it when the version file
        /// provides one.
        /// </summary>
        private string _serverVersion = "1.0.0.0";

        protected override void OnEnter()
        {
            Transform background = transform.Find("Background")?.GetComponent<Transform>();
            background.AddComponent<UIMiddleCenterAdapter>();
            base.OnEnter();

            _btnClose = transform.FindDeepChildComponent<Button>("Background/BtnClose", true);
            _btnClose.onClick.AddListener(OnCloseDlgClick);

            _btnUploadLog = transform.FindDeepChildComponent<Button>("Background/BtnUploadLog", true);
            _btnUploadLog.onClick.AddListener(OnUploadLogClick);
            _btnUploadLogText = transform.FindDeepChildComponent<Text>("Background/BtnUploadLog/Text", true);

            _tipText = transform.FindDeepChildComponent<Text>("Background/LoadingTips", true);

            _currentVersionText = transform.FindDeepChildComponent<Text>("Background/TxtPPT/Version/Text", true);
            _releaseTimeText = transform.FindDeepChildComponent<Text>("Background/Time", true);

            // Handlers are added on every enter and removed in OnExit, so each enter and exit pair
            // leaves the handler count unchanged.
            _userOperationLog.UpLoadSuccessEvent += UpLoadSuccessCallBack;
            _userOperationLog.UpLoadFailedEvent += UpLoadFailedCallBack;
            _userOperationLog.UpLoadNoneEvent += UpLoadNoneCallBack;

            _txtCompanyInfo = transform.FindDeepChildComponent<Text>("Background/CompanyInfo", true);

            SetVersionAndTime();
            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();

            _userOperationLog.UpLoadSuccessEvent -= UpLoadSuccessCallBack;
            _userOperationLog.UpLoadFailedEvent -= UpLoadFailedCallBack;
            _userOperationLog.UpLoadNoneEvent -= UpLoadNoneCallBack;

            UnregisterModal();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void OnCloseDlgClick()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_AboutUs_Close]);
            UIManager.Instance.Close(this);
        }

        private void OnUploadLogClick()
        {
            // With no network the tip is shown and then hidden after TIP_SHOW_TIME, and the button
            // stays enabled because no upload starts.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ChangeLoadingTip(true, TIP_MESSAGE_COLOR[3], TIP_MESSAGE[5]);
                Task.CreateTask(WaitForWhile(TIP_SHOW_TIME), true);
                return;
            }
            // Stays disabled until one of the three upload callbacks re-enables it, so a second
            // upload cannot start in the meantime.
            _btnUploadLog.interactable = false;
            ChangeLoadingTip(true, TIP_MESSAGE_COLOR[1], TIP_MESSAGE[1]); //上传日志中
            _userOperationLog.UploadFile(_serverVersion);                 // 开始上传日志
        }

        /// <summary>
        /// 日志上传成功的回调
        /// </summary>
        private void UpLoadSuccessCallBack()
        {
            _btnUploadLog.interactable = true;
            ChangeLoadingTip(true, TIP_MESSAGE_COLOR[2], TIP_MESSAGE[2]);
            Task.CreateTask(WaitForWhile(TIP_SHOW_TIME), true);
            LogHelper.Log("日志上传成功");
        }

        /// <summary>
        /// 日志上传失败的回调
        /// </summary>
        private void UpLoadFailedCallBack()
        {
            _btnUploadLog.interactable = true;
            ChangeLoadingTip(true, TIP_MESSAGE_COLOR[3], TIP_MESSAGE[3]);
            Task.CreateTask(WaitForWhile(TIP_SHOW_TIME), true);
            LogHelper.Log("日志上传失败");
        }

        /// <summary>
        /// 没有日志可以上传的回调
        /// </summary>
        private void UpLoadNoneCallBack()
        {
            _btnUploadLog.interactable = true;
            // An empty log is reported as a completion, with the success color and the complete
            // text.
            ChangeLoadingTip(true, TIP_MESSAGE_COLOR[2], TIP_MESSAGE[4]);
            Task.CreateTask(WaitForWhile(TIP_SHOW_TIME), true);
            LogHelper.Log("没有日志可以上传");
        }

        /// <summary>
        /// 执行完后隐藏提示框
        /// </summary>
        /// <param name="times"></param>
        private IEnumerator WaitForWhile(float times)
        {
            // After the given seconds the tip is hidden, and its text and color are reset to index
            // 0.
            yield return new WaitForSeconds(times);
            ChangeLoadingTip(false, TIP_MESSAGE_COLOR[0], TIP_MESSAGE[0]);
        }

        /// <summary>
        /// 改变加载提示
        /// </summary>
        /// <param name="isActive">是否显示</param>
        /// <param name="color">字体颜色</param>
        /// <param name="tip">显示内容</param>
        private void ChangeLoadingTip(bool isActive, Color color, string tip)
        {
            _tipText.gameObject.SetActive(isActive);
            _tipText.color = color;
            _tipText.text = tip;
        }


        private void SetVersionAndTime()
        {
            string versionInfoFile = Path.Combine(Application.dataPath, @"../YanYiVersion.dat");
            bool versionRead = false;
            if (File.Exists(versionInfoFile))
            {
                string[] lines = File.ReadAllLines(versionInfoFile);
                if (lines != null && lines.Length >= 3)
                {
                    _currentVersionText.text = string.IsNullOrEmpty(lines[1]) ? "1.0.0.0" : lines[1];
                    _releaseTimeText.text = string.IsNullOrEmpty(lines[2]) ? "Final.1999.9999.9999" : lines[2]; 
                    versionRead = true;
                    // Taken from the label, so an empty version line also makes uploads use the
                    // fallback 1.0.0.0.
                    _serverVersion = _currentVersionText.text;
                }
            }
            // A missing file or fewer than three lines gives the default texts and leaves
            // _serverVersion at its initial value.
            if (versionRead == false)
            {
                _currentVersionText.text = "1.0.0.0";
                _releaseTimeText.text = "Final.1999.9999.9999"; 
            }
        }

        protected override void SetLanguage()
        {
            base.SetLanguage();
            // The field initializer fixed these strings at construction, so they are rebuilt each
            // time the language is applied.
            TIP_MESSAGE = new string[] { string.Empty, MultiLanguageDef.AboutUs_UpLoadLoging, MultiLanguageDef.AboutUs_UpLoadLogSuccess, MultiLanguageDef.AboutUs_UpLoadLogFail, MultiLanguageDef.AboutUs_UpLoadLogComplete, MultiLanguageDef.AboutUs_UpLoadLogNetDisconnect };
            _btnUploadLogText.text = MultiLanguageDef.AboutUs_UpLoadLog;
            _txtCompanyInfo.text = MultiLanguageDef.AboutUs_CompanyInfo;
            // Turns literal backslash-n sequences in the translated text into real line breaks.
            _txtCompanyInfo.text = _txtCompanyInfo.text.Replace("\\n", "\n");
        }

        /// <summary>
        /// Called from OnEnter; OnExit calls UnregisterModal to match it.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
