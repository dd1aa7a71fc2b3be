/*
 * Shows how many files are open and acts as a button for switching between them. Awake reads the
 * current count and subscribes to FileManager's close, create, open-start and open-complete
 * events. Each handler repeats the same refresh, and OnDestroy removes all four subscriptions. The
 * object is visible only while more than one file is open. Because the handlers hang off the
 * singleton's events, the object can show itself again after hiding. A click lists every open file
 * in a context menu placed at the control's bottom-left corner.
 */
using GalroRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SylaTec;
using System.Collections.Generic;
using PriviZo.Statistic;
namespace EltaTix
{
    class FilesCountUI : MonoBehaviour
    {
        private void Awake()
        {
            Button btn=GetComponent<Button>();
            btn.onClick.AddListener(OnFilesCountClick);
            textCount =transform.Find("Count").GetComponent<Text>();
            textCount.text = FileManager.Instance.FileCount.ToString();
            // Example: with one file open the text reads 1 and the object is hidden; opening a
            // second file fires the open events, the text becomes 2 and the object is shown.
            if(FileManager.Instance.FileCount>1){
                gameObject.SetActive(true);
            }
            else{
                gameObject.SetActive(false);
            }
            // Subscribing after SetActive(false) still takes effect, because Awake runs to its end
            // and the events are raised by the manager, not by this object.
            FileManager.Instance.OnFileCloseCompeleted+=Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnFileCreateCompeleted += Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
        }
        private void OnDestroy()
        {
            FileManager.Instance.OnFileCloseCompeleted-=Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnFileCreateCompeleted -= Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
        }
        private void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            textCount.text = FileManager.Instance.FileCount.ToString();
            if (FileManager.Instance.FileCount > 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        private void Instance_OnFileCreateCompeleted(object sender, GalroRo.FileCreateEventArgs e)
        {
            textCount.text = FileManager.Instance.FileCount.ToString();
            if (FileManager.Instance.FileCount > 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        private void Instance_OnFileOpenStart(object sender, GalroRo.FileOpenStartEventArgs e)
        {
            textCount.text = FileManager.Instance.FileCount.ToString();
            if (FileManager.Instance.FileCount > 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        private void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            textCount.text = FileManager.Instance.FileCount.ToString();
            if (FileManager.Instance.FileCount > 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        private void OnFilesCountClick()
        {
            // With no files open the click does nothing.
            if (FileManager.Instance.FileCount > 0)
            {
                // A click while the menu is already open closes it instead of opening another, so
                // the button toggles the menu.
                DlgContextMenu dlg=UIManager.Instance.GetExistDlg<DlgContextMenu>();
                if(dlg!=null){
                    UIManager.Instance.Close(dlg);
                    return;
                }
                dlg = UIManager.Instance.Open<DlgContextMenu>();

                List<MenuElement> menuList = new List<MenuElement>();
                //add menu item
                for (int i = 0; i < FileManager.Instance.FileCount; i++)
                {
                    PriviZo.PPTFile.FileInstance file = FileManager.Instance.GetFile(i);
                    MenuItemFile menuItem = new MenuItemFile(file);
                    menuList.Add(menuItem);
                }
                dlg.CreateMenu(menuList);
                // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
                // order, so v[0] is the bottom-left corner, which is converted to screen space
                // with the UI camera for the menu position.
                Vector3[] v = new Vector3[4];
                (transform as RectTransform).GetWorldCorners(v);
                dlg.SetPosition(RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, v[0]));
            }
        }
        private Text textCount = null;
       

      
    }

}
