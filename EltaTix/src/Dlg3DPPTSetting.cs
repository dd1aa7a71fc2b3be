/*
 * Drives a menu dialog with open, save, save-as, settings, update and about entries. OnEnter finds
 * each button by its child path, wires its click handler, collects labels to size the panel, hides
 * the backup, contact and log viewer entries, and sets the save buttons from the current file.
 * While the dialog is open it listens to FileManager's file switch event, so save and save-as are
 * enabled only when a file is current; OnExit removes that handler. Most click handlers record a
 * statistic event, perform one action and close the dialog through OnClose.
 */
using ND3DPPTCommon;
using GalroRo;
using PriviZo;
using PriviZo.Statistic;
using PriviZo.Update;
using SylaTec;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = @"ThirdPlugins/3DPPTEditor/dlg3dpptsetting.ab")]
    public class Dlg3DPPTSetting : DlgModelBase
    {
        /// <summary>
        /// Labels whose preferred widths set the panel width in RefreshItemWidth; the backup and
        /// contact labels are never added, so they never widen it.
        /// </summary>
        private List<Text> _txts = new List<Text>();

        private Button btnSave;

        private Button btnSaveOther;
        private Image imageSave;
        private Image imageSaveOther;


        #region 语言相关

        private Text _txtOpenFile;
        private Text _txtPublicSetup;
        private Text _txtBackup;
        private Text _txtCheckUpdate;
        private Text _txtUpdateLog;
        private Text _txtAboutUs;
        private Text _txtContractUs;
        private Text _txtLogViewer;
        private Text _txtSave;
        private Text _txtSaveOther;

        /// <summary>
        /// Original label color, captured in OnEnter from the prefab so RefreshSaveButtonState can
        /// restore it after greying the label out.
        /// </summary>
        private Color colorTxtSave;

        private Sprite spriteSave;
        /// <summary>
        /// The disabled sprites start null, are loaded from the asset bundle the first time no file
        /// is current, and are then kept so later refreshes reuse them.
        /// </summary>
        private Sprite spriteSaveDisable;

        /// <summary>
        /// Save-as counterparts of the save label color and sprites, captured and restored the same
        /// way.
        /// </summary>
        private Color colorSaveOther;
        private Sprite spriteSaveOther;
        private Sprite spriteSaveOtherDisable;

        #endregion 语言相关

        /// <summary>
        /// OnEnter
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;

            // Each button is wired the same way: find it by child path, attach its handler, then
            // keep its label for language and width updates.
            Button button = transform.FindDeepChildComponent<Button>("BtnOpenFile", true);
            button.onClick.AddListener(OnBtnOpenFileClick);
            _txtOpenFile = transform.FindDeepChildComponent<Text>("BtnOpenFile/Text", true);
            _txts.Add(_txtOpenFile);

            btnSave = transform.FindDeepChildComponent<Button>("BtnSave", true);
            btnSave.onClick.AddListener(OnBtnSaveClick);
            imageSave = btnSave.transform.Find("Image").GetComponent<Image>();
            // The sprite the prefab shows is kept as the enabled look before any refresh can
            // replace it.
            spriteSave = imageSave.sprite;
            _txtSave = transform.FindDeepChildComponent<Text>("BtnSave/Text", true);
            colorTxtSave = _txtSave.color;
            _txts.Add(_txtSave);

            btnSaveOther = transform.FindDeepChildComponent<Button>("BtnSaveOther", true);
            btnSaveOther.onClick.AddListener(OnBtnSaveOtherClick);
            imageSaveOther = btnSaveOther.transform.Find("Image").GetComponent<Image>();
            spriteSaveOther = imageSaveOther.sprite;
            _txtSaveOther = transform.FindDeepChildComponent<Text>("BtnSaveOther/Text", true);
            colorSaveOther = _txtSaveOther.color;
            _txts.Add(_txtSaveOther);


            Button btnPublicSetup = transform.FindDeepChildComponent<Button>("BtnPublicSetup", true);
            btnPublicSetup.onClick.AddListener(OnPublicSetup);
            _txtPublicSetup = transform.FindDeepChildComponent<Text>("BtnPublicSetup/Text", true);
            _txts.Add(_txtPublicSetup);

            Button btnBackup = transform.FindDeepChildComponent<Button>("BtnBackup", true);
            btnBackup.onClick.AddListener(OnBackup);
            _txtBackup = transform.FindDeepChildComponent<Text>("BtnBackup/Text", true);


            Button btnCheckUpdate = transform.FindDeepChildComponent<Button>("BtnCheckUpdate", true);
            btnCheckUpdate.onClick.AddListener(OnCheckUpdate);
            _txtCheckUpdate = transform.FindDeepChildComponent<Text>("BtnCheckUpdate/Text", true);
            _txts.Add(_txtCheckUpdate);

            Button btnUpdateLog = transform.FindDeepChildComponent<Button>("BtnUpdateLog", true);
            btnUpdateLog.onClick.AddListener(OnUpdateLog);
            _txtUpdateLog = transform.FindDeepChildComponent<Text>("BtnUpdateLog/Text", true);
            _txts.Add(_txtUpdateLog);

            Button btnAboutUs = transform.FindDeepChildComponent<Button>("BtnAboutUs", true);
            btnAboutUs.onClick.AddListener(OnAboutUs);
            _txtAboutUs = transform.FindDeepChildComponent<Text>("BtnAboutUs/Text", true);
            _txts.Add(_txtAboutUs);

            Button btnContractUs = transform.FindDeepChildComponent<Button>("BtnContractUs", true);
            btnContractUs.onClick.AddListener(OnContractUs);
            _txtContractUs = transform.FindDeepChildComponent<Text>("BtnContractUs/Text", true);


            Button btnLogViewerUs = transform.FindDeepChildComponent<Button>("BtnLogViewer", true);
            btnLogViewerUs.onClick.AddListener(OnBtnLogViewerClick);
            _txtLogViewer = transform.FindDeepChildComponent<Text>("BtnLogViewer/Text", true);
            _txts.Add(_txtLogViewer);

            // Runs after all labels are collected, so the panel width follows the widest of them
            // as their text reads at this moment.
            RefreshItemWidth();

            // Hidden here when no log viewer exists; the unconditional SetActive(false) a few
            // lines below hides it as well.
            if (!LogViewerHelper.CheckLogViewerExist()) btnLogViewerUs.gameObject.SetActive(false);

            // Backup and contact entries are hidden together with their labels, while their click
            // handlers stay attached.
            btnBackup.gameObject.SetActive(false);
            _txtBackup.gameObject.SetActive(false);

            btnContractUs.gameObject.SetActive(false);
            _txtContractUs.gameObject.SetActive(false);

            btnLogViewerUs.gameObject.SetActive(false);


            // Sets the initial save state before subscribing; from then on the handler refreshes
            // it each time FileManager finishes switching files.
            RefreshSaveButtonState();
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
        }

        /// <summary>
        /// 退出
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            // Removes the handler added in OnEnter, so a closed dialog no longer reacts to file
            // switches.
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
        }

        protected override void Start()
        {
            base.Start();
        }

        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            RefreshSaveButtonState();
        }

        /// <summary>
        /// With a current file, both save buttons get their prefab color and sprite back and become
        /// clickable. Without one, both are disabled, their labels are greyed to 0.76 on each color
        /// channel, and the disabled sprites are swapped in.
        /// </summary>
        private void RefreshSaveButtonState()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                btnSave.interactable = true;
                _txtSave.color = colorTxtSave;
                imageSave.sprite = spriteSave;

                btnSaveOther.interactable = true;
                _txtSaveOther.color = colorSaveOther;
                imageSaveOther.sprite = spriteSaveOther;
            }
            else
            {
                btnSave.interactable = false;
                _txtSave.color = new Color(0.76f, 0.76f, 0.76f);
                if (spriteSaveDisable == null)
                {
                    // Loaded from the same bundle the dialog itself comes from, under
                    // streamingAssetsPath.
                    spriteSaveDisable = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/dlg3dpptsetting.ab"), "icon_save_disable", false);
                }
                imageSave.sprite = spriteSaveDisable;

                btnSaveOther.interactable = false;
                _txtSaveOther.color = new Color(0.76f, 0.76f, 0.76f);
                imageSaveOther.sprite = spriteSaveOther;
                if (spriteSaveOtherDisable == null)
                {
                    spriteSaveOtherDisable = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(Path.Combine(Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/dlg3dpptsetting.ab"), "icon_save_other_disable", false);
                }
                imageSaveOther.sprite = spriteSaveOtherDisable;
            }
        }
        #region 按钮点击相应方法

        /// <summary>
        /// OnBtnOpenFileClick
        /// </summary>
        private void OnBtnOpenFileClick()
        {
            // The statistic is recorded before the picker opens, so every click is counted.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_OpenFile]);
            string path = FilePickerUtility.OpenFilePicker(FileExtendHelper.Instance.GetPPTFileFilter(), "", "选择文件");
            // The picker result goes straight to OpenFile.Open, and the menu closes only after
            // that call returns.
            OpenFile.Open(path);
            OnClose();
        }

        /// <summary>
        /// 保存文件 
        /// </summary>
        private void OnBtnSaveClick()
        {
            // The menu closes first; the save itself then runs as a task through DoSave.
            OnClose();
            Task.CreateTask(DoSave(), true);
        }

        /// <summary>
        /// 异步保存
        /// </summary>
        private System.Collections.IEnumerator DoSave()
        {
            // Yields once, so the save happens on a later step than the click and the close.
            yield return null;
            if (FileManager.Instance.CurrentFile != null)
            {
                // Saves only when the current file has unsaved changes, appears in PPTFileRecord,
                // or has no path yet; a clean file with a path and no record is left alone.
                // CurrentFile is checked again because it can change while waiting.
                if (FileManager.Instance.GetFileIsDirty(FileManager.Instance.CurrentFile) || PPTFileRecord.Instance.Contains(FileManager.Instance.CurrentFile) || string.IsNullOrEmpty(FileManager.Instance.CurrentFile.FilePath))
                {
                    SaveFile.Save(FileManager.Instance.CurrentFile);
                }
            }
        }
        /// <summary>
        /// 另存为
        /// </summary>
        private void OnBtnSaveOtherClick()
        {
            // The menu stays open until SaveAs invokes this callback, and this handler does not
            // close it in any other way.
            SaveFile.SaveAs(FileManager.Instance.CurrentFile, delegate
            {
                OnClose();
            });
        }
        /// <summary>
        /// 通用设置
        /// </summary>
        private void OnPublicSetup()
        {
            StatisticManager.Instance.StatisticEvent(
                StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet]);
            // Opens the settings dialog before closing this menu.
            UIManager.Instance.Open<DlgPublicSetup>();
            OnClose();
        }

        /// <summary>
        /// 备份
        /// </summary>
        private void OnBackup()
        {
            // Shows a toast and closes the menu; the button is hidden in OnEnter.
            DlgToast.ShowToast("备份恢复界面还没有制作");
            OnClose();
        }
        /// <summary>
        /// 检查更新
        /// </summary>
        private void OnCheckUpdate()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.CheckUpdate]);
            // Errors from the update check are logged instead of propagated, so the menu still
            // closes.
            try
            {
                UpdateManager.Instance.CheckUpdate();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
            OnClose();
        }

        /// <summary>
        /// 更新日志
        /// </summary>
        private void OnUpdateLog()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_UpdateLog]);
            try
            {
                // As with the update check, a failure is only logged and the close below still
                // runs.
                UpdateManager.Instance.ShowLogUI();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
            OnClose();
        }

        /// <summary>
        /// 关于我们
        /// </summary>
        private void OnAboutUs()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_AboutUs]);
            UIManager.Instance.Open<DlgAboutUs>();
            OnClose();
        }

        /// <summary>
        /// 联系我们
        /// </summary>
        private void OnContractUs()
        {
            // Unlike the other handlers, this one records no statistic event.
            UIManager.Instance.Open<DlgContractUs>();
            OnClose();
        }

        #endregion 按钮点击相应方法

        /// <summary>
        /// OnBtnLogViewerClick
        /// </summary>
        private void OnBtnLogViewerClick()
        {
            // Records the statistic and closes; no viewer is opened from this handler.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_PerformanceCheck]);
            OnClose();
        }

        /// <summary>
        /// Sizes the container to the widest collected label plus 70 units of padding and keeps its
        /// current height. Example: labels with preferred widths 80, 120 and 95 give a width of 120
        /// + 70 = 190.
        /// </summary>
        private void RefreshItemWidth()
        {
            if (_txts != null && _txts.Count > 0)
            {
                float maxWith = 0;
                foreach (Text item in _txts)
                {
                    maxWith = item.preferredWidth > maxWith ? item.preferredWidth : maxWith;
                }

                maxWith += 70;
                RectTransform rctf = transform.Find("container").GetComponent<RectTransform>();
                if (rctf != null)
                {
                    rctf.sizeDelta = new Vector2(maxWith, rctf.rect.height);
                }
            }
        }
        /// <summary>
        /// Fills the labels from MultiLanguageDef; the open-file and log viewer labels are not set
        /// here and keep their prefab text.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();

            _txtPublicSetup.text = MultiLanguageDef.OptionBar_CommonSettings;
            _txtBackup.text = MultiLanguageDef.TitleBar_RestoreBackup;
            _txtCheckUpdate.text = MultiLanguageDef.TitleBar_CheckUpdate;
            _txtUpdateLog.text = MultiLanguageDef.TitleBar_UpdateLog;
            _txtAboutUs.text = MultiLanguageDef.TitleBar_About;
            _txtContractUs.text = MultiLanguageDef.TitleBar_ContractUs;
            _txtSave.text = MultiLanguageDef.TitleBar_Save;
            _txtSaveOther.text = MultiLanguageDef.TitleBar_SaveOther;
        }
        /// <summary>
        /// Every handler closes the menu through here, which hands it to UIManager.
        /// </summary>
        private void OnClose()
        {
            UIManager.Instance.Close(this);
        }
    }
}
