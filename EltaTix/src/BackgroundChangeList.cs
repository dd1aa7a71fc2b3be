/*
 * A list of background cells that turns each cell's apply events into an undoable background
 * change. Applying to one covers the pages that PageSelection reports as selected, and applying to
 * all collects every page of the current file. Both paths first pass the data to
 * OnSelectedActionDataEvent, then build an UndoRedoSceneTrack operation for those pages and the
 * chosen track. The operation is registered with UndoRedoManager, and its Redo call makes the
 * change.
 */
using System.Collections.Generic;
using Autofac;
using GalroRo;
using SylaTec;
using PriviZo.PPTPage;
using UnityEngine;

namespace EltaTix
{
    public sealed class BackgroundChangeList : SelectedLoopList<BackgroundChangeItem, BackgroundChangeData>
    {
        protected override void Awake()
        {
            base.Awake();
            ItemPrefabRT = transform.FindComponent<RectTransform>("Viewport/Content/ItemPrefab");
            ItemPrefabRT.gameObject.SetActive(false);
            TopPadding = 20;
            ItemSpacing = 20;
            BottomPadding = 20;
        }

        /// <summary>
        /// Selects the first entry whose TrackIndex matches and refreshes the cells. If no entry
        /// matches, it returns false and the selection stays as it was.
        /// </summary>
        public bool SelectData(int trackIndex)
        {
            var data = DataList.Find(item => item.TrackIndex == trackIndex);
            if (data == null)
            {
                return false;
            }
            SelectedData = data;
            RefreshItemData();
            return true;
        }
        protected override void EnableItem(BackgroundChangeItem item)
        {
            // DisableItem removes these same handlers, so an item that is enabled again does not
            // invoke them twice.
            item.OnApplyAllAction += OnApplyAll;
            item.OnApplyOneAction += OnApplyOne;
        }

        protected override void DisableItem(BackgroundChangeItem item)
        {
            item.OnApplyAllAction -= OnApplyAll;
            item.OnApplyOneAction -= OnApplyOne;
        }

        private void OnApplyOne(BackgroundChangeData data)
        {
            OnSelectedActionDataEvent(data);
            var pages = DependencyInjection.Container.Resolve<PageSelection>().GetSelectedPages;
            ChangeBackground(pages, data.TrackIndex);
        }

        private void OnApplyAll(BackgroundChangeData data)
        {
            OnSelectedActionDataEvent(data);
            var pages = new List<PageInstance>();
            // Pages are gathered by index from 0 to PageCount - 1, in document order.
            for (var i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
            {
                pages.Add(FileManager.Instance.CurrentFile.GetPage(i));
            }

            ChangeBackground(pages, data.TrackIndex);
        }

        /// <summary>
        /// A null or empty page list changes nothing and records no undo step.
        /// </summary>
        private void ChangeBackground(List<PageInstance> list, int trackIndex)
        {
            if (list == null || list.Count == 0)
                return;

            var op = new UndoRedoOperations.UndoRedoSceneTrack(FileManager.Instance.CurrentFile, list, trackIndex);
            // The operation is recorded first, and Redo then applies the track change for the
            // first time.
            PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(op);
            op.Redo();
        }
    }
}
