/*
 * Keeps the scene side in step with FileManager's document model. Once listeners are attached,
 * file creation, item addition, page and item removal and file close each resolve an IFileAdapter
 * from the dependency container to add or delete the scene counterpart. Creation callbacks hand
 * back a GameObject and an id, which are written into Root and Data.Id; deletions clear Root so
 * model objects stop referring to scene objects. Successful saves and completed closes reset the
 * dirty flag. AddFileOperateListener must run before any of this takes effect, and
 * RemoveFileOperateListener detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using MotionFramework.Resource;
using UnityEngine;
using System.IO;
using Autofac;
using ObleRo;
using Tomato;
using PriviZo.Panorama.Common;
using Path = System.IO.Path;
using PriviZo.PPTFile;
using PriviZo.Commons;
using PriviZo.PPTPage;
using PriviZo.DataProvider.BaseData;
using PriviZo.ActionComponent;

namespace GalroRo
{
    internal class FileOeration
    {

        private static FileOeration instance = null;
        private static object locker = new object();

        public static FileOeration Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both passed the outer check from each creating an instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new FileOeration();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private FileOeration()
        {

        }

        /// <summary>
        /// Calling this twice registers each handler twice, so every event would then be handled
        /// twice; pair each call with RemoveFileOperateListener.
        /// </summary>
        public void AddFileOperateListener()
        {
            FileManager.Instance.OnFileCreateCompeleted += Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileSaveCompeleted;
            FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
            FileManager.Instance.OnItemAdded += Instance_OnItemAdded;
            FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;
        }

        public void RemoveFileOperateListener()
        {
            FileManager.Instance.OnFileCreateCompeleted -= Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileSaveCompeleted;
            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            FileManager.Instance.OnItemAdded -= Instance_OnItemAdded;
            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
        }

        /// <summary>
        /// Deletes the closed file's scene side, then clears Root on every item, every page and the
        /// file itself. An exception is logged and swallowed so the dirty flag is still reset
        /// below.
        /// </summary>
        private void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            try
            {
                if (e.File != null)
                {
                    var adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
                    adapter.DeleteFile(e.File);

                    //断开页和元素与游戏对象的关联
                    for (int i = 0; i < e.File.PageCount; i++)
                    {
                        var pageI = e.File.GetPage(i);
                        if (pageI != null)
                        {
                            for (int j = 0; j < pageI.ListItems.Count; j++)
                            {
                                var itemJ = pageI.ListItems[j];
                                if (itemJ != null && itemJ.Root != null)
                                {
                                    itemJ.Root = null;
                                }
                            }
                            if (pageI.Root != null)
                            {
                                pageI.Root = null;
                            }
                        }
                    }

                    if (e.File.Root != null)
                    {
                        e.File.Root = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }

            //删除文件时，文件有脏值，会弹出提示保存文档，设置脏值为false
            FileManager.Instance.SetFileIsDirty(e.File, false);
        }

        /// <summary>
        /// Subscribed but empty; all close handling happens in the completed handler.
        /// </summary>
        private void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
        }

        private void Instance_OnFileSaveCompeleted(object sender, FileSavedEventArgs e)
        {
            // A failed save leaves the file marked dirty.
            if (e.Result)
            {
                FileManager.Instance.SetFileIsDirty(e.File, false);
            }
        }

        private void Instance_OnFileCreateCompeleted(object sender, FileCreateEventArgs e)
        {
            var adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
            // Until the adapter invokes this callback, the file's Root and Data.Id keep their
            // earlier values.
            adapter.AddFile(e.File, (GameObject objInstance, string id) =>
            {
                e.File.Root = objInstance;
                e.File.Data.Id = id;
            });
        }

        private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
        {
            // Both Pages and Indexs must be non-empty, although only Pages is read below.
            if (e.File != null && e.Pages != null && e.Pages.Count > 0 && e.Indexs != null && e.Indexs.Count > 0)
            {
                for (int i = 0; i < e.Pages.Count; i++)
                {
                    var adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
                    adapter.DeletePage(e.Pages[i]);
                    e.Pages[i].Root = null;
                }

                // If the removal left no current page but pages remain, the first page becomes
                // current; for example, removing the current page of a three-page file selects the
                // remaining page at index 0.
                if (e.File.CurrentPage == null && e.File.PageCount > 0)
                {
                    FileManager.Instance.SwitchCurrentPage(e.File, 0);
                }
            }
        }

        private void Instance_OnItemRemoved(object sender, ItemRemoveEventArgs e)
        {
            // Items has no null guard. Every item is deleted through the adapter and unlinked
            // before any item's Destroy runs in the second loop.
            for (int i = 0; i < e.Items.Count; i++)
            {
                var adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
                adapter.DeleteItem(e.Page, e.Items[i]);
                e.Items[i].Root = null;
            }
            for (int i = 0; i < e.Items.Count; i++)
            {
                e.Items[i].Destroy();
            }
        }

        private void Instance_OnItemAdded(object sender, ItemAddEventArgs e)
        {
            if (e.File != null && e.Page != null && e.Items != null && e.Items.Count > 0)
            {
                //创建场景节点
                CreateItemSceneNode(e.File, e.Page, e.Items,e.Actions);
            }
        }

        /// <summary>
        /// 创建节点
        /// </summary>
        /// <param name="actions">包含自己的动作就需要传入动作列表</param>
        private void CreateItemSceneNode(FileInstance file, PageInstance page, List<BaseInstance> items, List<ActionData> actions = null)
        {
            // Each non-null item is registered separately, and each gets its own creation
            // callback.
            if (file != null && page != null && items != null && items.Count > 0)
            {
                //添加节点，创建id
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (item != null)
                    {
                        var adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
                        //根节点创建完毕后，获取到地址，并且创建数据节点
                        adapter.AddItem(page, item, (GameObject objInstance, string id) =>
                        {
                            //绑定动作
                            if (actions != null)
                            {
                                if (actions != null && actions.Count > 0)
                                {
                                    List<ActionData> action = new List<ActionData>();
                                    // Matching still uses the item's old id, because Data.Id is
                                    // replaced only after this loop. For example, an item with old
                                    // id a1 that receives new id b7 has each a1 action rewritten
                                    // to b7. All of them are then added in one AddAction call.
                                    for (int i1 = 0; i1 < actions.Count; i1++)
                                    {
                                        if (actions[i1].itemId == item.Data.Id)
                                        {
                                            actions[i1].itemId = id;
                                            action.Add(actions[i1]);                                           
                                        }
                                    }
                                    if (action.Count>0)
                                    {
                                        FileManager.Instance.AddAction(file, page, action);
                                    }
                                }
                            }
                            // Must stay after the action loop, or no action would match the old
                            // id.
                            item.Data.Id = id;
                            //编辑窗口节点需要设置名字
                            if (item.Root != null)
                            {
                                // The object name is the runtime type name followed by the id; a
                                // type named Shape with id 12 becomes Shape12.
                                item.Root.name = item.GetType().Name + id;
                            }
                            // The item is announced on its own, in a one-element list, once its id
                            // and actions are in place.
                            FileManager.Instance.InvokeItemCreated(file, page, new List<PriviZo.DataProvider.BaseData.BaseInstance>() { item });
                        });
                    }
                }
            }
        }
    }
}
