/*
 * Lays out the file tab bar and its add-file button. Awake attaches a FileTabList to the child of
 * that name and wires the button and its hover tip. Start, every Update and each rect size change
 * give the tab list the panel width minus the button width. The button creates a file only while
 * fewer than three are open, and reports a statistic event either way.
 */
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using PriviZo.PPTFile;
using NdWebPlugin;
using DG.Tweening;
using SylaTec;
using PriviZo.Statistic;

namespace EltaTix
{
    class FilesPanel : MonoBehaviour
    {

        private void Awake()
        {
            rectTrans = transform as RectTransform;

            Transform fileTabListTransform= transform.Find("FileTabList");
            fileTabList = fileTabListTransform.gameObject.AddComponent<FileTabList>();

            rectTransAddFile = transform.Find("BtnAddPanel/BtnAddFile") as RectTransform;
            btnAddFile = rectTransAddFile.GetComponent<Button>();
            btnAddFile.onClick.AddListener(OnBtnAddFileClick);

            MouseHoverTip.AddMouseHoverTip(btnAddFile.gameObject, MultiLanguageDef.TIP_BtnAddFile, TextAnchor.MiddleCenter, true);
        }

    
        void Start()
        {
            // Example: a 1000-wide panel with a 40-wide button leaves 960 for the tabs.
            float w = rectTrans.rect.width - rectTransAddFile.rect.width;
            fileTabList.AdaptSize(w);
        }

        void Update()
        {
            float w = rectTrans.rect.width - rectTransAddFile.rect.width;
            fileTabList.AdaptSize(w);
        }

        private void OnRectTransformDimensionsChange()
        {
            float w = rectTrans.rect.width - rectTransAddFile.rect.width;
            fileTabList.AdaptSize(w);
        }
        private void OnBtnAddFileClick()
        {
            // At three open files a toast explains the limit instead of creating one.
            if (FileManager.Instance.FileCount < 3)
            {
                StatisticEventImpl.Instance.isCreateFile = true;
                FileManager.Instance.Create(true);
            }
            else
            {
                DlgToast.ShowToast("已打开3个PPT，请确认需要关闭的PPT再打开新的PPT。");
            }            
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_CreatePPT]);
            // isCreateFile is true only across the create call and the statistic report on that
            // path, and is reset so later reports do not see it.
            StatisticEventImpl.Instance.isCreateFile = false;
        }
        private FileTabList fileTabList = null;
        private Button btnAddFile = null;
        private RectTransform rectTransAddFile = null;
        private RectTransform rectTrans = null;
    }
}
