/*
 * Wires the top bar's search, open-file and login buttons, and only opening a file does work. On
 * Windows a native picker returns one path, while on other platforms AndroidSender is asked for
 * presentation files. Either way the chosen path is handed to FileUtility.OpenPPTFile.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgrecenttopmenubar.ab")]
    class DlgRecentTopMenubar : DlgBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            Transform panel = transform.Find("Panel");
            Button _searchBtn = panel.Find("SearchBtn").GetComponent<Button>();
            Button _openFileBtn = panel.Find("OpenFileBtn").GetComponent<Button>();
            Button _loginBtn = panel.Find("LoginBtn").GetComponent<Button>();
            _searchBtn.onClick.AddListener(SearchBtnOnClick);
            _openFileBtn.onClick.AddListener(OpenFileBtnOnClick);
            _loginBtn.onClick.AddListener(LoginBtnOnClick);
        }
        protected override void OnExit()
        {
            base.OnExit();
        }

        void SearchBtnOnClick()
        {

        }
        void OpenFileBtnOnClick()
        {
            if (PlatformUtility.IsWindows)
            {
                // The filter is a description and a pattern list separated by a null character,
                // limited to .pptx and .3dpx files.
                string filePath = FilePicker.OpenFilePicker("PPT File(*.pptx;*.3dpx)\0*.pptx;*.3dpx", "", null);
                // A cancelled pick gives a null or empty path, and nothing is opened.
                if (!string.IsNullOrEmpty(filePath))
                {
                    OpenPPTFile(filePath);
                }
            }
            else
            {
                // Only the .pptx MIME type is requested here, and each path the callback delivers
                // is opened.
                AndroidSender.OpenBrowserMulit(new string[] { "application/vnd.openxmlformats-officedocument.presentationml.presentation" }, (filePath) =>
                {
                    OpenPPTFile(filePath);
                });
            }
        }
        void LoginBtnOnClick()
        {
        }

        void OpenPPTFile(string filePath)
        {
            FileUtility.OpenPPTFile(filePath);
        }
    }
}
