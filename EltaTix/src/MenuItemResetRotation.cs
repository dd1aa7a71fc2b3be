/*
 * Builds a "重置旋转" context menu item that, when clicked, returns each selected item's local
 * rotation to its stored origin rotation and records the changes as one undo step. Create loads a
 * prefab without a child menu, finds its children and background sprites, and RefreshInteractable
 * picks the normal or greyed look from isActive. The pointer handlers share _isSelected and spList
 * with OnDeselect to drive the background highlight. After a handled click, the item disables and
 * greys itself, and it closes the context menu when isAutoCloseSelf is set. HaveRotationChange,
 * EqualRotation and RegularAngle compare rotations axis by axis after folding angles into [0,
 * 360).
 */
using Autofac;
using PriviZo.InputEvent;
using SylaTec;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 重置旋转菜单项
    /// </summary>
    class MenuItemResetRotation : MenuItem
    {private GameObject _itemObj;
    Text txtName;
    Image imgIcon;
    private bool _isSelected = false;
    private Image BG = null;
    /// <summary>
    /// Filled in Create. Index 1 is the hover background and index 0 the pressed one.
    /// </summary>
    private List<Sprite> spList = new List<Sprite>();
    /// <summary>
    /// When true, a handled click also closes DlgContextMenu. When false, the menu stays open with
    /// this item greyed out.
    /// </summary>
    public bool isAutoCloseSelf = true;
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            // A null result is only logged and is returned unchanged to the caller.
            _itemObj =LoadABResource(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (_itemObj!=null)
            {
                txtName = _itemObj.transform.Find("Container/Name").GetComponent<Text>();
                if (txtName!=null)
                {
                    txtName.text = "重置旋转";
                }
                else if (txtName == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.ContextMenu);
                }
                imgIcon = _itemObj.transform.Find("Container/Icon").GetComponent<Image>();
                if (imgIcon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.ContextMenu);
                }

                BG = _itemObj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.ContextMenu);
                }
                spList = LoadABResourceForPrefabsBGSprite();
                // This runs after the Name and Icon lookups because RefreshInteractable writes to
                // both.
                RefreshInteractable();
            }
            else if (_itemObj == null)
            {
                LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error: obj为null  ##", LogHelper.LogType.ContextMenu);
            }
            return _itemObj;
        }

        #region 实现接口
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf counts the root itself as well as its descendants.
                if (eventInfo.objTarget.transform.IsChildOf(_itemObj.transform))
                {
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }

                    _isSelected = true;

                    this.BG.sprite = spList[1];
                }
            }
        }
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
        
            if (isActive)
            {
                // The reset lives in OnDeselect so OnClick can clear the highlight after setting
                // isActive to false, when this method would no longer act.
                OnDeselect();
            }
        }

        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(_itemObj.transform))
                {
                    this.BG.sprite = spList[0];
                }
            }
        }

        private void OnDeselect()
        {
            if (_isSelected)
            {
                this.BG.sprite = null;
                _isSelected = false;
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventinfo)
        {
            // Unlike enter and down, this handler ignores events that have no target object.
            if (isActive&&eventinfo.objTarget!=null)
            {
                if (eventinfo.objTarget.transform.IsChildOf(_itemObj.transform))
                {
                    List<PriviZo.DataProvider.BaseData.BaseInstance> selectedItems = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();

                    // With no selection, no transform change or undo step happens, but the item is
                    // still disabled and the menu closed below.
                    if (selectedItems != null && selectedItems.Count > 0)
                    {
                        List<PriviZo.UndoRedo.UndoRedoOperation> undoOperationList = new List<PriviZo.UndoRedo.UndoRedoOperation>();
                        for (int i = 0; i < selectedItems.Count; i++)
                        {
                            PriviZo.DataProvider.BaseData.BaseInstance ins = selectedItems[i];
                            // The transform and size are captured before any change, so the undo
                            // operation can hold both the old and new values.
                            Vector3 oriPosition = ins.Data.LocalPosition;
                            Vector3 oriRotation = ins.Data.LocalRotation;
                            Vector3 oriScale = ins.Data.LocalScale;
                            float oriWidth = ins.Data.Width;
                            float oriHeight = ins.Data.Height;

                            //实现原理是重置旋转后补偿中心点的位移，使得重置旋转后，Root不会移动了
                            if (ins.Root.GetComponent<BasicOperation.ModelBoundsRange>() ==null)
                            {
                                // The bounds centre is measured before and after the reset, and
                                // the difference moves the root. For example, a centre at (2,1,0)
                                // that lands at (2.5,1,0) shifts the position by (-0.5,0,0).
                                Vector3 oriCenterPos = BasicOperation.PositionHelper.GetGObjCenterPosition(ins.Root);
                                ins.Root.transform.localRotation = Quaternion.Euler(ins.Data.OriginRotation);
                                Vector3 curCenterPos = BasicOperation.PositionHelper.GetGObjCenterPosition(ins.Root);
                                ins.Root.transform.position += (oriCenterPos - curCenterPos);
                            }
                            else
                            {
                                // Items that carry ModelBoundsRange skip the centre compensation.
                                // Their animation is stopped and replayed, and then the rotation
                                // is set directly.
                                GameObject[] rootArray = new GameObject[] { ins.Root };
                                BasicOperation.DynamicAnimationUtility.StopAnimation(rootArray);
                                BasicOperation.DynamicAnimationUtility.PlayAnimation(rootArray);
                                ins.Root.transform.localRotation = Quaternion.Euler(ins.Data.OriginRotation);
                            }
                            
                            // The undo operation reads its new values from ins.Data after this
                            // call, so the call has to follow the transform change.
                            ins.SyncData();
                            if (ins is PriviZo.WordCloud.ItemWordCloud)
                            {
                                (ins as PriviZo.WordCloud.ItemWordCloud).RefreshTransfrom();
                            }
                            //创建撤销恢复操作
                            UndoRedoOperations.UndoRedoItemModify undoOp = new UndoRedoOperations.UndoRedoItemModify(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPage, ins, oriPosition, oriRotation, oriScale, oriWidth, oriHeight, ins.Data.LocalPosition, ins.Data.LocalRotation, ins.Data.LocalScale, ins.Data.Width, ins.Data.Height);
                            // Only operations that report a change are kept, so items that end up
                            // unchanged add nothing to the undo history.
                            if (undoOp.HaveChange())
                            {
                                undoOperationList.Add(undoOp);
                            }
                        }

                        if (undoOperationList.Count > 0)
                        {
                            // All the per-item changes are grouped so that one undo reverts the
                            // whole selection. The page snapshot is taken only when at least one
                            // change was recorded.
                            UndoRedoOperations.UndoRedoMultiOperations undoRedo = new UndoRedoOperations.UndoRedoMultiOperations(undoOperationList);
                            PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoRedo);
                            SnapshotHelper.SnapshotPage(GalroRo.FileManager.Instance.CurrentFile.CurrentPage);
                        }
                    }
                    // The item is disabled and greyed after every handled click, whether or not
                    // any rotation changed.
                    isActive = false;
                    RefreshInteractable();

                    OnDeselect();

                    if (isAutoCloseSelf)
                    {
                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                   
                }
            }
        }
        #endregion

        /// <summary>
        /// When active, sets the normal icon. When inactive, and only if the name text exists, it
        /// sets the disabled icon and wraps the label in a grey rich-text colour tag.
        /// </summary>
        void RefreshInteractable()
        {
            if (isActive)
            {
                imgIcon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Reset_Rotation_nor");
            }
            else
            {
                if (txtName!=null)
                {
                    imgIcon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Reset_Rotation_dis");
                    txtName.text = string.Format("<color=#BEBEBEFF>{0}</color>", txtName.text);
                }
            }
        }

        /// <summary>
        /// 旋转是否发生了变化
        /// </summary>
        /// <returns></returns>
        public bool HaveRotationChange(List<PriviZo.DataProvider.BaseData.BaseInstance> items)
        {
            // A null or empty list returns false. Otherwise the first item whose local rotation
            // differs from its origin rotation returns true.
            if (items!=null&&items.Count>0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (!EqualRotation(items[i].Data.LocalRotation,items[i].Data.OriginRotation))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        bool EqualRotation(Vector3 rotation1,Vector3 rotation2)
        {
            // Each axis is normalised and then compared within 0.0001. For example, -90 and 270
            // match, because -90 + 360 = 270.
            return Mathf.Abs(RegularAngle(rotation1.x)-RegularAngle(rotation2.x))<0.0001f && Mathf.Abs(RegularAngle(rotation1.y) - RegularAngle(rotation2.y)) < 0.0001f && Mathf.Abs(RegularAngle(rotation1.z) - RegularAngle(rotation2.z)) < 0.0001f;
        }
        float RegularAngle(float angle)
        {
            // Adds or subtracts 360 recursively until the angle is in [0, 360). For example, 725
            // becomes 365 and then 5, and -30 becomes 330.
            if (angle >= 360)
            {
                angle = angle - 360;
                angle = RegularAngle(angle);
            }
            else if (angle < 0)
            {
                angle = angle + 360;
                angle = RegularAngle(angle);
            }
            return angle;
        }
    }
}
