/*
 * Lets the user tag one file with a mark picked from a grid of toggles, or clear its mark. When
 * entered, the dialog wires its cancel button and each Toggle under the mark grid. SetFile
 * supplies the target, which the handlers read only at click time, so it must be set before the
 * user interacts. Picking and cancelling both go through FileMarkHelper and then close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviZo.PPTFile;
namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/DlgFileMark.ab")]
    class DlgFileMark : DlgModelBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();

            IsAutoClose = true;
            btnCancelMark = transform.Find("Background/Container/BtnCancelMark").GetComponent<Button>();
            btnCancelMark.onClick.AddListener(OnBtnCancelMarkClick);
          
            groupMarkGrid = transform.Find("Background/Container/MarkGrid").GetComponent<ToggleGroup>();
            for (int i = 0, imax = groupMarkGrid.transform.childCount; i < imax; i++)
            {
                Toggle tmp = groupMarkGrid.transform.GetChild(i).GetComponent<Toggle>();
                if (tmp != null)
                {
                    tmp.onValueChanged.AddListener(OnMarkToggleValueChanged);
                }
            }
          
        }
        protected override void OnExit()
        {
            base.OnExit();
        }
        /// <summary>
        /// Clears the file's mark when a file is set, and closes the dialog either way.
        /// </summary>
        private void OnBtnCancelMarkClick()
        {
            if (file != null)
            {
                FileMarkHelper.Instance.ClearFileMark(file);
            }
            UIManager.Instance.Close(this);
        }
        /// <summary>
        /// Only a toggle being switched on matters, so the off event from the previous selection is
        /// ignored. With no file set, nothing happens and the dialog stays open.
        /// </summary>
        private void OnMarkToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                if (file != null)
                {
                    foreach (Toggle tmp in groupMarkGrid.ActiveToggles())
                    {
                        if (tmp.isOn)
                        {
                            // The mark sprite comes from the toggle's child named Image. If that
                            // child or its Image component is missing, no mark is set, but the
                            // loop still stops and the dialog closes.
                            Transform imageTransform = tmp.transform.Find("Image");
                            if (imageTransform != null)
                            {
                                Image imageControl = imageTransform.GetComponent<Image>();
                                if (imageControl != null)
                                {
                                    FileMarkHelper.Instance.SetFileMark(file, imageControl.sprite);
                                }
                            }
                            break;
                        }
                    }
                    UIManager.Instance.Close(this);
                }
            }

        }
        public void SetFile(FileInstance file)
        {
            this.file = file;
        }
        private FileInstance file = null;
        private Button btnCancelMark;
        private ToggleGroup groupMarkGrid;

    }
}
