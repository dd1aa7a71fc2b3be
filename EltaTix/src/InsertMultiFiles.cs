/*
 * Takes a list of file paths and puts them into the current page. Files ending in .pptx or .3dpx
 * are opened as documents, and every other file becomes an item on the page. Insert sorts the
 * paths by extension and records the current file and page under a new GUID key. It then passes
 * the item files to the resource cache, whose callback builds one item per cached resource with
 * the Create helpers, adds the items to the recorded page, places and sizes them, and reports them
 * to the resolved ArtificialOperationItem.
 */
namespace EltaTix
{
    using GalroRo;
    using SylaTec;
    using PriviZo.ActionComponent;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.ExtendFileData;
    using PriviZo.MediaComponent;
    using PPTMode = PriviZo.MediaComponent.PPT_MODE;
    using static Autofac.DependencyInjection;
    using PriviZo.Model;
    using PriviZo.PPTSceneModule;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;
    using GarreLor;
    using _3DPPT_IMAGE;
    using Autofac;
    using Image = System.Drawing.Image;
    /// <summary>
    /// 单例：只能通过 Instance 获得唯一对象，私有构造函数阻止外部 new。
    /// </summary>
    internal sealed class InsertMultiFiles
    {
        /// <summary>
        /// Created lazily by the Instance getter and never reset afterwards.
        /// </summary>
        private static InsertMultiFiles instance = null;
        /// <summary>
        /// Lock object that the getter uses, so two threads reaching a null instance at the same
        /// moment cannot both construct one.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// 单例对象
        /// </summary>
        internal static InsertMultiFiles Instance
        {
            get
            {
                // The first check skips the lock once the instance exists, so ordinary reads cost
                // only a null test.
                if (instance == null)
                {
                    lock (locker)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one was waiting for it.
                        if (instance == null)
                        {
                            instance = new InsertMultiFiles();
                        }
                    }
                }
                return instance;
            }
        }
        private InsertMultiFiles()
        {
        }
        /// <summary>
        /// A null or empty list returns at once. If item files are present but no file or page is
        /// current, the else-if branch runs, so only the presentation files are opened and the item
        /// files are dropped.
        /// </summary>
        public void Insert(List<string> listFiles)
        {
            if (listFiles == null || listFiles.Count < 1)
                return;
            List<string> listItemFiles = new List<string>();
            List<string> listPPTFiles = new List<string>();
            for (int i = 0; i < listFiles.Count; i++)
            {
                string file = listFiles[i];
                // Null or empty paths are skipped, so a list that holds only such entries leaves
                // both buckets empty and nothing happens.
                if (string.IsNullOrEmpty(listFiles[i]))
                    continue;
                // Lower-casing lets ".PPTX" match. A path with no extension gives an empty string
                // and goes to the item bucket.
                string ext = Path.GetExtension(file).ToLower();
                if (ext == ".pptx" || ext == ".3dpx")
                    listPPTFiles.Add(file);
                else
                    listItemFiles.Add(file);
            }
            if (listItemFiles.Count > 0 && FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                // The fresh GUID keys a resource spot that holds the file and page as they are
                // now. The callback uses resSpot.File and resSpot.Page, not CurrentFile, so the
                // items go to the page that was current when the request was made.
                string resspotGuid = Guid.NewGuid().ToString();
                ResFactorySync.Instance.AddResSpot(resspotGuid, listItemFiles, FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
                List<BasicModel> model_list = new List<BasicModel>();
                for (int i = 0; i < listItemFiles.Count; i++)
                {
                    // Each item file becomes a model at LOD_2048 with ResStyle.Original and
                    // FileCategory.Custem, in the same order as listItemFiles.
                    BasicModel model = new BasicModel(listItemFiles[i], LODValue.LOD_2048, ResStyle.Original,
                     FileCategory.Custem, false);
                    model_list.Add(model);
                }
                if (model_list.Count > 0)
                {
                    ResFactory.Instance.SaveLocalResAndInfoToCache(model_list, delegate (List<LocalResInfo> listLocalResInfo, string errMsg)
                     {
                         // If the spot is no longer registered, or the cache returned a null list,
                         // nothing else runs, and that includes opening the presentation files.
                         ResSpot resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                         if (resSpot != null && listLocalResInfo != null)
                         {
                             List<BaseInstance> itemInstances = new List<BaseInstance>();
                             for (int i = 0; i < listLocalResInfo.Count; i++)
                             {
                                 LocalResInfo resInfo = listLocalResInfo[i];
                                 // The type checks run in a fixed order: image, audio, video, 3D
                                 // model, then anything else as an external file. The first match
                                 // decides the item kind.
                                 if (FileExtendHelper.Instance.IsImageFile(resInfo.m_filePath))
                                 {
                                     BaseInstance item = CreateImageItem(resInfo.m_ResourceId, resInfo.m_filePath);
                                     if (item != null)
                                         itemInstances.Add(item);
                                 }
                                 else if (FileExtendHelper.Instance.IsAudioFile(resInfo.m_filePath))
                                 {
                                     // The title comes from the source path the user gave, so the
                                     // item shows the original file name rather than the name of
                                     // the cached copy.
                                     string fileTitle = Path.GetFileName(resInfo.m_SourceResPath);
                                     BaseInstance item = CreateAudioItem(resInfo.m_ResourceId, resInfo.m_filePath, fileTitle);
                                     if (item != null)
                                         itemInstances.Add(item);
                                 }
                                 else if (FileExtendHelper.Instance.IsVideoFile(resInfo.m_filePath))
                                 {
                                     BaseInstance item = CreateVideoItem(resInfo.m_ResourceId, resInfo.m_filePath);
                                     if (item != null)
                                         itemInstances.Add(item);
                                 }
                                 else if (FileExtendHelper.Instance.IsModelFile(resInfo.m_filePath))
                                 {
                                     // The count passed is the number of all item files in the
                                     // batch, not only the models. For example, three files of
                                     // which one is a model give nTotalNum 3.
                                     BaseInstance item = Create3DModelItem(resInfo.m_ResourceId, resInfo.m_filePath, listItemFiles.Count);
                                     if (item != null)
                                         itemInstances.Add(item);
                                 }
                                 else
                                {
                                     string fileTitle = Path.GetFileName(resInfo.m_SourceResPath);
                                     BaseInstance item = CreateExternalFileItem(resInfo.m_ResourceId, resInfo.m_filePath, fileTitle);
                                     if (item != null)
                                         itemInstances.Add(item);
                                 }
                             }
                             // The spot is cleared and the items are added only when at least one
                             // Create helper returned an item.
                             if (itemInstances.Count > 0)
                             {
                                 ResFactorySync.Instance.ClearResSpot(resspotGuid);
                                 FileManager.Instance.AddItem(resSpot.File, resSpot.Page, itemInstances, null);

                                 for (int i = 0; i < itemInstances.Count; i++)
                                 {
                                     // Placement looks at the page's item list after AddItem has
                                     // run.
                                     ItemHelper.AdaptionPosition(itemInstances[i], resSpot.Page.ListItems);
                                     // Looked up again for each item. Both size adaptations and
                                     // the video callback below receive it.
                                     SceneTrack trackInfo = SceneTrackController.Instance.GetSceneTrackByPage(resSpot.Page);
                                     if (itemInstances[i] is ItemImageComp)
                                     {
                                         AdaptationImageSize(itemInstances[i] as ItemImageComp, trackInfo);
                                         // Each image item schedules a page snapshot after a 0.2
                                         // delay.
                                         SnapshotHelper.SnapshotPageDelay(resSpot.Page, 0.2f);
                                     }
                                     else if (itemInstances[i] is ItemExtendFile)
                                     {
                                         Debug.LogError("InsertMultiFiles ItemExtendFile");
                                         // The RawImage is searched in child objects here, unlike
                                         // images, whose RawImage sits on the root. With no
                                         // texture the size passed is 0 by 0.
                                         RawImage image = itemInstances[i].Root.GetComponentInChildren<RawImage>();
                                         if (image != null)
                                         {
                                             float width = 0;
                                             float height = 0;
                                             if (image.texture != null)
                                             {
                                                 width = image.texture.width;
                                                 height = image.texture.height;
                                             }
                                             ItemHelper.AdaptionSize(itemInstances[i], image.gameObject, new Vector2(width, height), trackInfo);
                                         }
                                     }
                                     else if (itemInstances[i] is ItemVideo)
                                     {
                                         (itemInstances[i] as ItemVideo).VideoPlayer.SetAfterLoadCallback(delegate (ItemVideo itemVedio)
                                         {
                                             // A video's size is only known once it has loaded, so
                                             // sizing is put off to the player's after-load
                                             // callback, which uses the trackInfo captured for
                                             // this item.
                                             ItemHelper.AdaptionSize(itemVedio, itemVedio.VideoPlayer.GetVideoSize(), trackInfo);
                                         });
                                     }
                                 }
                                 // Called once with the whole batch, after every item has been
                                 // added and adapted.
                                 Container.Resolve<ArtificialOperationItem>().OnAddItems(resSpot.File, resSpot.Page, itemInstances);
                             }
                             // When item files were inserted, presentation files are opened only
                             // here, after the items have been handled inside the cache callback.
                             if (listPPTFiles.Count > 0)
                             {
                                 for (int i = 0; i < listPPTFiles.Count; i++)
                                 {
                                     OpenFile.Open(listPPTFiles[i]);
                                 }
                             }
                         }
                     });
                }
            }
            else if (listPPTFiles.Count > 0)
            {
                // No item files could be inserted, so the presentation files are opened directly
                // in list order.
                for (int i = 0; i < listPPTFiles.Count; i++)
                {
                    OpenFile.Open(listPPTFiles[i]);
                }
            }
        }
        /// <summary>
        /// Works out the image's pixel size before calling ItemHelper.AdaptionSize. It uses the
        /// texture size of the root RawImage if one is loaded. Otherwise a .gif is measured by
        /// loading it with System.Drawing, and any other image is measured by
        /// ImageLoader.GetImageSize. Nothing happens if the root or its RawImage is missing.
        /// </summary>
        private void AdaptationImageSize(ItemImageComp itemImage, SceneTrack trackInfo)
        {
            if (itemImage.Root != null)
            {
                RawImage image = itemImage.Root.GetComponent<RawImage>();
                if (image != null)
                {
                    float width = 0;
                    float height = 0;
                    if (image.texture != null)
                    {
                        width = image.texture.width;
                        height = image.texture.height;
                    }
                    else
                    {
                        if (Path.GetExtension(itemImage.ImageFile).ToLower() == ".gif")
                        {
                            // Image.FromFile keeps the file locked until disposal, so the image is
                            // disposed as soon as its width and height have been read.
                            Image img = Image.FromFile(itemImage.ImageFile);
                            if (img != null)
                            {
                                width = img.Width;
                                height = img.Height;
                                img.Dispose();
                            }
                        }
                        else
                        {
                            Vector2 imgSize = ImageLoader.Instance.GetImageSize(itemImage.ImageFile);
                            width = imgSize.x;
                            height = imgSize.y;
                        }
                    }
                    ItemHelper.AdaptionSize(itemImage, new Vector2(width, height), trackInfo);
                }
            }
        }

        /// <summary>
        /// Returns null unless resId and resPath are non-empty and the file exists. Otherwise it
        /// builds an edit-mode image item with a starting 400 by 400 size, which
        /// AdaptationImageSize later replaces. The cast assumes the factory returns an
        /// ItemImageComp for ItemDataImage. The confirm UI handler of the resolved InsertItemImage
        /// is chained onto any handler already set.
        /// </summary>
        private BaseInstance CreateImageItem(string resId, string resPath)
        {
            BaseInstance itemInstance = null;
            if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                ItemDataImage itemData = new ItemDataImage();
                itemData.AbsolutePath = resPath;
                itemData.LocalPosition = Vector3.zero;
                itemData.LocalRotation = Vector3.zero;
                itemData.LocalScale = Vector3.one;
                itemData.Height = 400;
                itemData.Width = 400;
                itemData.Frameid = string.Empty;
                itemData.ResFile = resId;
                itemInstance = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, (int)PPTMode.EDIT, true);
                (itemInstance as ItemImageComp).OnShowConfirmUI = (itemInstance as ItemImageComp).OnShowConfirmUI + Container.Resolve<InsertItemImage>().ShowConfirmUI;
                (itemInstance as ItemImageComp).isParseOrInsert = true;
            }
            return itemInstance;
        }

        /// <summary>
        /// Same guard as the other helpers. The video starts on click and is shown in
        /// INNER_RECTANGULAR mode, at zero position and rotation and unit scale.
        /// </summary>
        private BaseInstance CreateVideoItem(string resId, string resPath)
        {
            BaseInstance itemInstance = null;
            if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                ItemDataVideo itemData = new ItemDataVideo();
                itemData.AbsolutePath = resPath;
                itemData.StartSetting = PLAYING_SETTING.CLICK;
                itemData.MediaMode = MEDIA_MODE.INNER_RECTANGULAR;
                itemData.LocalPosition = Vector3.zero;
                itemData.LocalRotation = Vector3.zero;
                itemData.LocalScale = Vector3.one;
                itemData.ResFile = resId;
                itemInstance = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, (int)PPTMode.EDIT, true);
            }
            return itemInstance;
        }

        /// <summary>
        /// Same guard. The audio item starts automatically at volume 1 with no loop, plays only
        /// within its own page, and stays visible while playing. fileTitle is the source file name
        /// chosen in Insert.
        /// </summary>
        private BaseInstance CreateAudioItem(string resId, string resPath, string fileTitle)
        {
            BaseInstance itemInstance = null;
            if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                ItemDataAudio itemData = new ItemDataAudio();
                itemData.isCrossPPTPlay = false;
                itemData.isHideWhenPlay = false;
                itemData.isLoop = false;
                itemData.startType = AudioStartType.AUTO;
                itemData.volume = 1f;
                itemData.controlTimer = 0f;
                itemData.LocalPosition = Vector3.zero;
                itemData.LocalRotation = Vector3.zero;
                itemData.LocalScale = Vector3.one;
                itemData.fileTitle = fileTitle;
                itemData.AbsolutePath = resPath;
                itemData.ResFile = resId;
                itemInstance = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, (int)PPTMode.EDIT, true);
            }
            return itemInstance;
        }

        /// <summary>
        /// Same guard. nTotalNum defaults to 1 but Insert always passes the batch size. The item is
        /// marked Converted, so it is created as an already converted model.
        /// </summary>
        private BaseInstance Create3DModelItem(string resId, string resPath, int nTotalNum = 1)
        {
            BaseInstance itemInstance = null;
            if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                ItemDataModel itemData = new ItemDataModel();
                var newPath = resPath;
                // A file that CheckIsExtendFile accepts is copied into the configured temporary
                // model directory, which is created first if it is named but missing. The item
                // then points at that copy.
                if (ItemModel.CheckIsExtendFile(resPath))
                {
                    if (!string.IsNullOrEmpty(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory))
                    {
                        if (!Directory.Exists(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory))
                            Directory.CreateDirectory(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory);
                    }
                    // If the setting is empty, Path.Combine returns just the file name, so newPath
                    // becomes a path relative to the working directory.
                    newPath = Path.Combine(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory, 
                        Path.GetFileName(resPath));
                    try
                    {
                        // A file with the same name that is already there is reused and not
                        // overwritten. Any copy failure falls back to the original path, so item
                        // creation still goes ahead.
                        if (!File.Exists(newPath))
                            File.Copy(resPath, newPath);
                    }
                    catch
                    {
                        newPath = resPath;
                    }
                }
                itemData.AbsolutePath = newPath;
                itemData.ResFile = resId;
                itemData.nTotalNum = nTotalNum;
                itemData.modelProgres = ItemDataModel.ModelProgres.Converted;
                itemInstance = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, (int)PPTMode.EDIT, true);
            }
            return itemInstance;
        }

        /// <summary>
        /// Same guard. Any file that matched none of the other kinds becomes an extend-file item
        /// named by fileTitle. Insert then sizes it from the texture of the RawImage in its
        /// children.
        /// </summary>
        private BaseInstance CreateExternalFileItem(string resId, string resPath, string fileTitle)
        {
            BaseInstance itemInstance = null;
            if (!string.IsNullOrEmpty(resId) && !string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                ItemDataExtendFile itemData = new ItemDataExtendFile();
                itemData.AbsolutePath = resPath;
                itemData.LocalPosition = Vector3.zero;
                itemData.LocalRotation = Vector3.zero;
                itemData.LocalScale = Vector3.one;
                itemData.ResFile = resId;
                itemData.fileName = fileTitle;
                itemInstance = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, (int)PPTMode.EDIT, true);
            }
            return itemInstance;
        }
    }
}
