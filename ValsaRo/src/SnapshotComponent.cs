/*
 * Hooks page snapshots into the snapshot pipeline. At snapshot start, every other page's root and
 * its active descendants have their layers saved in a shared cache and are moved to a no-snapshot
 * layer, and the target page is activated. When the camera is ready, word clouds on a non-current
 * page are refreshed against the snapshot camera. When the snapshot completes, the current page is
 * activated again and a non-current target is deactivated. The cached layers are written back, the
 * cache is emptied and word clouds go back to the main camera. Snapshot size is the screen size in
 * landscape order.
 */
using PriviZo.Snapshot;
using System;
using SylaTec;
using GalroRo;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.PPTPage;
using PriviZo.DataProvider.BaseData;
using PriviZo.WordCloud;

namespace ValsaRo
{
    class SnapshotComponent : IComponent
    {
        /// <summary>
        /// Holds the original layer of each object hidden for the snapshot in progress; filled at
        /// start and emptied at completion, so starts and completions must alternate.
        /// </summary>
        private Dictionary<GameObject, int> dicPageLayerCache = new Dictionary<GameObject, int>();

        public string ComponentName
        {
            get
            {
                return "截图";
            }
        }

        public void Init(string tempDirctory)
        {
            //设置截图配置的分辨率为设备的分辨率
            SnapshotHandler.onGetSanpshotSize += OnGetSnapSize;

            //编辑过程不使用设置的相机遮挡
            SnapshotHandler.mainCameraCullingMaskBuffer = CameraManager.MainCamera.cullingMask;
            SnapshotManager.Instance.OnSnapshotStart += OnSnapshotStart;
            SnapshotManager.Instance.OnSnapshotCompeleted += OnSnapshotCompeleted;
            SnapshotManager.Instance.OnCameraReady += OnSnapshotCameraReady;
            // Page textures are set up here and released in Release.
            PageTextureManager.Instance.Init();
        }

        public void Release()
        {
            SnapshotHandler.onGetSanpshotSize -= OnGetSnapSize;
            SnapshotManager.Instance.OnSnapshotStart -= OnSnapshotStart;
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnSnapshotCompeleted;
            SnapshotManager.Instance.OnCameraReady -= OnSnapshotCameraReady;
            PageTextureManager.Instance.Release();
        }

        /// <summary>
        /// Swaps the sides when the screen is taller than wide, so 1080x1920 yields 1920x1080;
        /// landscape sizes pass through unchanged.
        /// </summary>
        private void OnGetSnapSize(out int width, out int height)
        {
            width = Screen.width;
            height = Screen.height;

            //竖屏
            if (height > width)
            {
                int cache = height;
                height = width;
                width = cache;
            }
        }

        #region SnapshotManager Event
        /// <summary>
        /// 关联的GameObject被截图GObj时，触发的事件
        /// sender值为SnapshotManager
        /// e值包含了被截图的GObj指针
        /// </summary>
        private void OnSnapshotStart(object sender, SnapshotEventArgs e)
        {
            // A target that is not a page's GameObject gives null, and nothing is hidden.
            PageInstance pageCollider = FileManager.Instance.GetPage(e.Target as GameObject);
            if(pageCollider!= null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        // The target page is skipped so it keeps its own layers and is captured.
                        if (page == pageCollider)
                        {
                            continue;
                        }

                        //获取渲染根节点上的所有节点id，加入处理字典
                        if (page.Root != null)
                        {
                            // Layers are recorded before being overwritten; the indexer keeps the
                            // latest value if an object is already cached.
                            Dictionary<GameObject, int> dicGameObjectLayer = GetGameObjectLayer(page.Root);
                            if (dicGameObjectLayer != null)
                            {
                                foreach (GameObject item in dicGameObjectLayer.Keys)
                                {
                                    dicPageLayerCache[item] = dicGameObjectLayer[item];
                                }
                            }

                            SetGameObjectLayer(page.Root, LayerId.NoSnapshotLayer);
                        }
                    }
                    
                    //确保当前页为激活状态,防止截图异常
                    if (FileManager.Instance.CurrentFile.CurrentPage != pageCollider)
                    {
                        // Activated only when it is not already the current page; completion
                        // deactivates it again.
                        pageCollider.SetActive(true);
                    }
                }
            }
        }

        private void OnSnapshotCameraReady(object sender, SnapshotEventArgs e)
        {
            PageInstance pageCollider = FileManager.Instance.GetPage(e.Target as GameObject);
            // Word clouds are refreshed only for a page that is not current.
            if (pageCollider != null && FileManager.Instance.CurrentFile.CurrentPage != pageCollider)
            {
                // The word-cloud camera stays on the snapshot camera until OnSnapshotCompeleted
                // sets it back to the main camera.
                WordCloudUtility.SetCamera(e.Camera);
                for (int i = 0; i < pageCollider.ListItems.Count; i++)
                {
                    if (pageCollider.ListItems[i] is ItemWordCloud)
                    {
                        (pageCollider.ListItems[i] as ItemWordCloud).RefreshTransfrom();
                    }
                }
            }
        }

        private void OnSnapshotCompeleted(object sender, SnapshotEventArgs e)
        {
            PageInstance pageCollider = FileManager.Instance.GetPage(e.Target as GameObject);
            if (pageCollider != null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        // The current page is reactivated first; if the target is that same page,
                        // it stays active because the deactivation is skipped.
                        FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
                    }

                    if (FileManager.Instance.CurrentFile.CurrentPage != pageCollider)
                    {
                        pageCollider.SetActive(false);
                    }
                }
            }

            //截图后销毁字典
            RevertGameObjectLayer(dicPageLayerCache);
            // Restoring and clearing happen even when the target was not a page; the cache is then
            // already empty, so the next snapshot starts clean.
            dicPageLayerCache.Clear();

            WordCloudUtility.SetCamera(CameraManager.MainCamera);
        }
        /// <summary>
        /// 获取一个GameObject下所有对象的layerID数据
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        private Dictionary<GameObject, int> GetGameObjectLayer(GameObject gameObject)
        {
            // Records the root and its active descendants. If an exception is thrown, it is logged
            // and whatever was recorded so far is returned.
            Dictionary<GameObject, int> dicGameObjectLayer = new Dictionary<GameObject, int>();
            try
            {
                if (gameObject != null)
                {
                    int oldLayerID = gameObject.layer;
                    dicGameObjectLayer.Add(gameObject, oldLayerID);

                    List<GameObject> listChildren = GetChildren(gameObject.transform);
                    if (listChildren != null && listChildren.Count > 0)
                    {
                        for (int i = 0; i < listChildren.Count; i++)
                        {
                            // GetChildren leaves out the root, so the earlier Add cannot collide
                            // with these entries.
                            dicGameObjectLayer[listChildren[i]] = listChildren[i].layer;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }

            return dicGameObjectLayer;
        }

        /// <summary>
        /// 设置一个GameObject下所有对象的layerID
        /// </summary>
        /// <param name="gameObject"></param>
        /// <param name="layerId">需要修改的layerID</param>
        /// <param name="containChildren">true：修改fatherGameObject及child</param>
        private void SetGameObjectLayer(GameObject gameObject, int layerId, bool containChildren = true)
        {
            // With containChildren false only the root's layer changes; errors are logged, not
            // thrown.
            try
            {
                if (gameObject != null)
                {
                    gameObject.layer = layerId;
                    if (containChildren)
                    {
                        List<GameObject> listChildren = GetChildren(gameObject.transform);
                        if (listChildren != null && listChildren.Count > 0)
                        {
                            for (int i = 0; i < listChildren.Count; i++)
                            {
                                listChildren[i].layer = layerId;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// 还原heirarchy下所有对象的layer值
        /// </summary>
        /// <param name="dicGameObjectLayer"></param>
        private void RevertGameObjectLayer(Dictionary<GameObject, int> dicGameObjectLayer)
        {
            // Writes each recorded layer back to its object; a null or empty map does nothing.
            if (dicGameObjectLayer != null && dicGameObjectLayer.Count > 0)
            {
                foreach (GameObject gameObject in dicGameObjectLayer.Keys)
                {
                    gameObject.layer = dicGameObjectLayer[gameObject];
                }
            }
        }

        private List<GameObject> GetChildren(Transform tran)
        {
            List<GameObject> result = null;
            if (tran != null)
            {
                result = new List<GameObject>();
                // GetComponentsInChildren without arguments skips inactive objects and includes
                // tran itself, which is filtered out. A childless transform gives an empty list,
                // and a null one gives null.
                Array.ForEach(tran.GetComponentsInChildren<Transform>(), x =>
                {
                    if (x != tran)
                    {
                        result.Add(x.gameObject);
                    }
                });
            }
            return result;
        }
        #endregion
    }
}
