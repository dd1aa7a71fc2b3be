using System.Collections.Generic;
using GalroRo;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.PPTFile;
using PriviZo.InputEvent;

namespace EltaTix
{
    /// <summary>
    /// One tab per open file, cloned from the hidden "FileTab" child: its "Name" text shows the
    /// file name (again after a save, which may rename it), its "Mark" image the file's mark, a
    /// click makes the file current and its "BtnClose" closes the file. A right click on a tab
    /// opens the file's menu. The tabs share the list's width, none wider than the template.
    /// </summary>
    class FileTabList : MonoBehaviour
    {
        private GameObject _tabTemplate = null;
        private List<GameObject> _tabs = new List<GameObject>();
        private float _width = -1;

        private void Awake()
        {
            Transform template = transform.Find("FileTab");
            if (template != null)
            {
                _tabTemplate = template.gameObject;
                _tabTemplate.SetActive(false);
            }
            FileManager.Instance.OnFileAdd += Instance_OnFileChanged;
            FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileChanged;
            FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileChanged;
            FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileChanged;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileChanged;
            FileMarkHelper.Instance.OnFileMarkSet += Instance_OnFileChanged;
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Up, EMouseKey.Right, OnMouseRightUp);
            Refresh();
        }

        private void OnDestroy()
        {
            FileManager.Instance.OnFileAdd -= Instance_OnFileChanged;
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileChanged;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileChanged;
            FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileChanged;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileChanged;
            FileMarkHelper.Instance.OnFileMarkSet -= Instance_OnFileChanged;
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Up, EMouseKey.Right, OnMouseRightUp);
        }

        private void OnMouseRightUp(MouseManager.ResonseInfo eventinfo)
        {
            for (int i = 0; eventinfo.objTarget != null && i < _tabs.Count && i < FileManager.Instance.FileCount; i++)
            {
                if (eventinfo.objTarget.transform.IsChildOf(_tabs[i].transform))
                {
                    FileInstance file = FileManager.Instance.GetFile(i);
                    DlgContextMenu menu = UIManager.Instance.Open<DlgContextMenu>();
                    menu.CreateMenu(new List<MenuElement>
                    {
                        new MenuItemSaveAs(file),
                        new MenuItemSaveAllFiles(),
                        new MenuItemCloseOtherFiles(file),
                        new MenuItemCloseAllFiles(),
                    });
                    return;
                }
            }
        }

        public void AdaptSize(float width)
        {
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
            _width = width;
            RectTransform template = _tabTemplate != null ? _tabTemplate.transform as RectTransform : null;
            if (template == null || _tabs.Count == 0)
            {
                return;
            }
            float tabWidth = Mathf.Min(width / _tabs.Count, template.rect.width);
            for (int i = 0; i < _tabs.Count; i++)
            {
                RectTransform tab = _tabs[i].transform as RectTransform;
                if (tab != null)
                {
                    tab.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tabWidth);
                }
            }
        }

        private void Instance_OnFileChanged(object sender, System.EventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            for (int i = 0; i < _tabs.Count; i++)
            {
                Destroy(_tabs[i]);
            }
            _tabs.Clear();
            if (_tabTemplate == null)
            {
                return;
            }
            for (int i = 0; i < FileManager.Instance.FileCount; i++)
            {
                FileInstance file = FileManager.Instance.GetFile(i);
                GameObject tab = Instantiate(_tabTemplate, transform, false);
                tab.SetActive(true);
                _tabs.Add(tab);

                Text name = tab.transform.Find("Name")?.GetComponent<Text>();
                if (name != null)
                {
                    name.text = file.FileName;
                }
                Image mark = tab.transform.Find("Mark")?.GetComponent<Image>();
                if (mark != null)
                {
                    mark.sprite = FileMarkHelper.Instance.GetFileMark(file);
                    mark.gameObject.SetActive(mark.sprite != null);
                }
                Button btn = tab.GetComponent<Button>();
                if (btn != null)
                {
                    btn.onClick.AddListener(() => FileManager.Instance.SwitchCurrentFile(file));
                }
                Button btnClose = tab.transform.Find("BtnClose")?.GetComponent<Button>();
                if (btnClose != null)
                {
                    btnClose.onClick.AddListener(() => CloseFile.Close(file));
                }
            }
            if (_width >= 0)
            {
                AdaptSize(_width);
            }
        }
    }
}
