using System.Collections.Generic;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix.UI.MenuBar.Format.ImageWall;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 照片墙格式菜单条 (its view: ThirdPlugins/3DPPTEditor/photowallbar.ab). Its style button opens
    /// the drop-down of the photo wall styles, one entry a PhotoWallShowType in the enum's order; a
    /// pick switches every selected wall to that style as one undo step.
    /// </summary>
    internal sealed class PhotoWallBar : MenuBarBase
    {
        private Button _btnStyle;
        private UIPanelDown _stylePanel;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _btnStyle = BindButton("BtnStyle", OnBtnStyleClick);
            Transform panel = transform.FindDeepChild("StylePanel");
            _stylePanel = UIPanelDown.AddComponentIn(panel, 0);
            _stylePanel.onPointerClickEvent = OnStyleChosen;
            panel.gameObject.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshPanel();
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            Interactable(_btnStyle, GetSelectedPhotoWalls().Count > 0);
        }

        /// <summary>
        /// Opens or closes the style drop-down, with the first selected wall's style turned on.
        /// </summary>
        private void OnBtnStyleClick()
        {
            List<PhotoWallComp> photoWalls = GetSelectedPhotoWalls();
            if (photoWalls.Count == 0)
            {
                return;
            }
            int current = (int)photoWalls[0].itemDataPhotoWall.ShowType;
            for (int i = 0; i < _stylePanel._uiItemToggles.Count; i++)
            {
                _stylePanel._uiItemToggles[i].Turn(i == current);
            }
            _stylePanel.gameObject.SetActive(!_stylePanel.gameObject.activeSelf);
        }

        private void OnStyleChosen(int id)
        {
            List<PhotoWallComp> photoWalls = GetSelectedPhotoWalls();
            if (photoWalls.Count == 0)
            {
                return;
            }
            UndoRedoPhotoWallActionChange undoRedo = new UndoRedoPhotoWallActionChange(photoWalls);
            foreach (PhotoWallComp photoWall in photoWalls)
            {
                photoWall.SwitchShowType((PhotoWallShowType)id);
            }
            undoRedo.EndRecord();
            UndoRedoManager.Instance.AddOperation(undoRedo);
            SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
        }

        /// <summary>
        /// The selected photo walls; empty unless every selected item is one.
        /// </summary>
        private List<PhotoWallComp> GetSelectedPhotoWalls()
        {
            List<PhotoWallComp> photoWalls = new List<PhotoWallComp>();
            List<BaseInstance> items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (items != null)
            {
                foreach (BaseInstance item in items)
                {
                    PhotoWallComp photoWall = item as PhotoWallComp;
                    if (photoWall == null)
                    {
                        photoWalls.Clear();
                        break;
                    }
                    photoWalls.Add(photoWall);
                }
            }
            return photoWalls;
        }
    }
}
