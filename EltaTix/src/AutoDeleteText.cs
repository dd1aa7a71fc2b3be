/*
 * Deletes an empty 3D text item once it loses selection. While enabled, the component listens for
 * selection changes and remembers whether its own item was selected at the previous change. The
 * item is removed from the current page when it drops out of the selection after being selected,
 * has no text and no background effect, is past its creation frame, and the editor is in the
 * normal state. Before removal, the text input is closed and the handler is unsubscribed.
 */
using System;
using System.Collections.Generic;
using Autofac;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EltaTix
{
/// <summary>
/// 当退出文本编辑时如果内容为空则删除文本
/// </summary>
internal class AutoDeleteText : MonoBehaviour
{
    /// <summary>
    /// The frame in which the component woke; a selection change raised in that same frame never
    /// deletes the item.
    /// </summary>
    private int _createFrameCount = 0;

    private ItemText _itemText = null;

    private ItemText thisItemText
    {
        // The item lookup runs on first access and its result is cached; a null result is looked
        // up again on the next access.
        get { return _itemText ?? (_itemText = GalroRo.FileManager.Instance.GetItem(this.gameObject) as ItemText); }
    }

    /// <summary>
    /// Whether the item was in the selection at the previous change; deletion requires it to have
    /// been selected before.
    /// </summary>
    private bool prevIsSelect = false;

    private void Awake()
    {
        _createFrameCount = Time.frameCount;
    }

    private void OnEnable()
    {
        DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChange;
    }

    private void OnDisable()
    {
        RemoveListener();
    }

    private void OnSelectedItemsChange(List<BaseInstance> items)
    {
        var itemText = thisItemText;
        if (prevIsSelect && itemText != null && string.IsNullOrEmpty(itemText.Text) 
            && itemText.effectBackTypeEnum == EffectBackTypeEnum.None
            && _createFrameCount != Time.frameCount &&
            PPTStateManager.Instance.CurState == FSMStateEnum.NormalState)
        {
            // A null list counts as the item having been deselected.
            if (items == null || (items != null && items.IndexOf(itemText) < 0))
            {
                if (Text3DInputUtility.Instance.isFocus
                    && Text3DInputUtility.Instance.itemText == itemText)
                {
                    Text3DInputUtility.Instance.DeactivateInput();
                }
                
                // Unsubscribing first keeps later selection events from reaching this handler for
                // an item that is being removed.
                RemoveListener();
                List<BaseInstance> itemList = new List<BaseInstance>();
                itemList.Add(itemText);
                DependencyInjection.Container.Resolve<ArtificialOperationItem>()
                    .OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage,
                        itemList);
                FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, itemList);
            }
           
        }

        if (itemText != null && items != null)
        {
            // With a null list the flag keeps its old value.
            prevIsSelect = items.IndexOf(itemText) >= 0;
        }
       
    }

    private void RemoveListener()
    {
        DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemsChange;
    }
}
}
