/*
 * Inserts images onto the current presentation page and runs the confirmation prompt that can
 * follow an insert. A path-based insert validates the path, swaps very large images for a
 * downscaled temporary copy, caches the file asynchronously, and builds an item record for each
 * cached entry. Each item is added to its page, then positioned and sized to fit, and the page is
 * snapshotted and the add is recorded. Images that ask for confirmation are held in two parallel
 * lists, pending images and their callbacks, until one dialog settles the whole batch: continue
 * selects them, while cancel or close removes them. Init must run before the event-driven paths
 * work, and a failed image load shows an alert and then removes the item.
 */
namespace EltaTix
{
    using Autofac;
    using BasicOperation;
    using PriviZo.ActionComponent;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.PPTFile;
    using PriviZo.PPTPage;
    using PriviZo.PPTSceneModule;
    using ND3DPPTCommon;
    using GalroRo;
    using SylaTec;
    using SylaTec.LO;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using GarreLor;
    using _3DPPT_IMAGE;

    /// <summary>
    /// 插入图片
    /// </summary>
    [Register(Singleton = true)]
    internal sealed class InsertItemImage : IInsertItem
    {
        /// <summary>
        /// Raised once per path-based insert, after the cache callback runs. It carries true when
        /// the cache step reported no error message, so true does not by itself mean an item was
        /// added.
        /// </summary>
        public UnityAction<bool> onCreateImageFinishEvent;
        /// <summary>
        /// Callbacks waiting for the user's decision, each invoked with true or false once the
        /// batch is settled, after which the list is cleared. ConfirmInsertImage reads this list
        /// and _insertImages with the same index.
        /// </summary>
        public List<UnityAction<bool>> onConfirmInsertImage = new List<UnityAction<bool>>();
        /// <summary>
        /// Images waiting on the same decision as onConfirmInsertImage: selected on continue,
        /// removed on cancel or close.
        /// </summary>
        private List<ItemImageComp> _insertImages = new List<ItemImageComp>();

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Each handler is removed before it is added, so calling Init more than once still
            // leaves a single subscription on each of these events.
            LORenderProgressManager.OnAddRenderItemCompletedEvent -= OnParseCompletedEvent;
            LORenderProgressManager.OnAddRenderItemCompletedEvent += OnParseCompletedEvent;

            // Confirmation requests raised during parsing are only queued by ShowParseConfirmUI;
            // their dialog comes from OnParseCompletedEvent once rendering reports completion.
            ItemImageComp.OnParseItemShowConfirmUI -= this.ShowParseConfirmUI;
            ItemImageComp.OnParseItemShowConfirmUI += this.ShowParseConfirmUI;

            ItemImageComp.OnLoadImageFailed -= this.LoadImageFailed;
            ItemImageComp.OnLoadImageFailed += this.LoadImageFailed;
            // Every shown image triggers a delayed snapshot of the page that holds it.
            ItemImageComp.OnShow -= this.SnapshotImage;
            ItemImageComp.OnShow += this.SnapshotImage;
        }

        /// <summary>
        /// 能否插入
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public bool IsValid(string resPath)
        {
            // The file is actually decoded only on Windows; other platforms accept any path, even
            // an empty one.
            if (PlatformUtility.IsWindows)
            {
                if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
                {
                    // One DevIL image name is generated and bound, the file's bytes are decoded
                    // from memory into it, and the name is deleted afterwards whether or not
                    // decoding succeeded; the decode result is the answer.
                    uint[] images = new uint[1] { 0 };
                    DevILLoader.ilEnable(DevILLoader.IL_ORIGIN_SET);
                    DevILLoader.ilGenImages(1, images);
                    DevILLoader.ilBindImage(images[0]);

                    byte[] fileData = File.ReadAllBytes(resPath);
                    bool ret = DevILLoader.ilLoadL(0u, fileData, (uint)fileData.Length);
                    DevILLoader.ilDeleteImages(1, images);
                    return ret;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="resPath"></param>
        public void Insert(string resPath, Action<int, BaseInstance> callback = null)
        {
            // With an empty path nothing happens and onCreateImageFinishEvent is not raised.
            if (string.IsNullOrEmpty(resPath))
                return;

            // On mobile platforms the path is passed on without checking that it exists as a file.
            if (File.Exists(resPath) || Application.isMobilePlatform)
            {
                var curFile = FileManager.Instance.CurrentFile;
                // With no open file the method returns silently, again without raising the finish
                // event.
                if (curFile != null)
                {
                    // An image wider or taller than 8192 pixels is replaced by a scaled-down
                    // temporary copy before caching.
                    resPath = CheckImageSize(resPath);

                    // The spot is keyed by a fresh GUID and records the file and page that are
                    // current now, so the asynchronous callback inserts into that page rather than
                    // whatever page is current when caching ends.
                    var resspotGuid = Guid.NewGuid().ToString();
                    ResFactorySync.Instance.AddResSpot(resspotGuid, new List<string> { resPath }, curFile
                        , FileManager.Instance.CurrentFile.CurrentPage);

                    ResFactory.Instance.SaveLocalResourceToCache(resPath, (Dictionary<string, string> dicRes, string errMsg) =>
                    {
                        // The spot is read and then cleared so each GUID is used once; if it is
                        // already gone, nothing is inserted but the finish event still fires.
                        var resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                        ResFactorySync.Instance.ClearResSpot(resspotGuid);

                        if (resSpot != null)
                        {
                            foreach (var key in dicRes.Keys)
                            {
                                var resFile = dicRes[key];
                                // Entries with an empty path, or a missing file off mobile, are
                                // skipped without any message.
                                if (!string.IsNullOrEmpty(resFile) && (File.Exists(resFile) || Application.isMobilePlatform))
                                {
                                    ItemDataImage imageData = new ItemDataImage();
                                    imageData.AbsolutePath = resFile;
                                    imageData.LocalPosition = Vector3.zero;
                                    imageData.LocalRotation = Vector3.zero;
                                    imageData.LocalScale = Vector3.one;
                                    // These size and transform values are only starting values;
                                    // the overload below repositions the item and resizes it to
                                    // the page.
                                    imageData.Height = 400;
                                    imageData.Width = 400;
                                    imageData.Frameid = string.Empty;
                                    // ResFile keeps the cache key, while AbsolutePath holds the
                                    // local file that is loaded.
                                    imageData.ResFile = key;

                                    Insert(imageData, resSpot, callback);
                                }
                            }
                        }

                        onCreateImageFinishEvent?.Invoke(string.IsNullOrEmpty(errMsg));

                    }, null);
                }
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="data"></param>
        /// <param name="resSpot"></param>
        /// <param name="callback"></param>
        public void Insert(ItemDataImage data, ResSpot resSpot, Action<int, BaseInstance> callback = null)
        {
            ItemImageComp itemImage = new ItemImageComp(data);
            itemImage.Data = data;
            // Instance-level confirmation requests go to ShowConfirmUI, which opens its dialog at
            // once, unlike parse-time requests that are queued until parsing completes.
            itemImage.OnShowConfirmUI += ShowConfirmUI;
            itemImage.isParseOrInsert = true;
            // The item is added to the page first, because positioning reads the page's item list
            // and sizing reads the item's Root.
            FileManager.Instance.AddItem(resSpot.File, resSpot.Page, itemImage);

            ItemHelper.AdaptionPosition(itemImage, resSpot.Page.ListItems);
            AdaptationImageSizeByPage(itemImage, resSpot.Page);
            if (callback != null)
            {
                callback(1, itemImage);
            }

            // The snapshot is requested with a 0.2 delay so that it follows the position and size
            // changes above.
            SnapshotHelper.SnapshotPageDelay(resSpot.Page, 0.2f);

            // The add is recorded only after the item has been placed, sized and snapshotted.
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, itemImage);
        }

        /// <summary>
        /// Finds the image's pixel size from the loaded texture when there is one. Otherwise it
        /// reads a .gif through System.Drawing and any other file through ImageLoader, then passes
        /// the size with a 0.6 factor to ItemHelper.AdaptionSize. Any exception is swallowed,
        /// leaving the item's size as it was.
        /// </summary>
        private void AdaptationImageSize(ItemImageComp itemImage)
        {
            try
            {
                if (itemImage.Root != null)
                {
                    var rawImg = itemImage.Root.GetComponent<RawImage>();
                    if (rawImg != null)
                    {
                        float width = 0f;
                        float height = 0f;
                        if (rawImg.texture != null)
                        {
                            width = rawImg.texture.width;
                            height = rawImg.texture.height;
                        }
                        else
                        {
                            // Lower-casing lets ".GIF" take the same branch as ".gif".
                            var ext = Path.GetExtension(itemImage.ImageFile).ToLower();
                            if (ext == ".gif")
                            {
                                var img = System.Drawing.Image.FromFile(itemImage.ImageFile);
                                if (img != null)
                                {
                                    width = img.Width;
                                    height = img.Height;
                                    img.Dispose();
                                }
                            }
                            else
                            {
                                Vector2 result = ImageLoader.Instance.GetImageSize(itemImage.ImageFile, null);
                                width = result.x;
                                height = result.y;
                            }
                        }

                        ItemHelper.AdaptionSize(itemImage, new Vector2(width, height), null, 0.6f);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same size lookup as AdaptationImageSize but without the GIF branch, and the item is
        /// fitted relative to the given page. Any exception leaves the 400 by 400 starting size in
        /// place.
        /// </summary>
        private void AdaptationImageSizeByPage(ItemImageComp itemImage, PageInstance page)
        {
            try
            {
                if (itemImage.Root != null)
                {
                    var rawImg = itemImage.Root.GetComponent<RawImage>();
                    if (rawImg != null)
                    {
                        float width = 0f;
                        float height = 0f;
                        if (rawImg.texture != null)
                        {
                            width = rawImg.texture.width;
                            height = rawImg.texture.height;
                        }
                        else
                        {
                            Vector2 result = ImageLoader.Instance.GetImageSize(itemImage.ImageFile, null);
                            width = result.x;
                            height = result.y;
                        }

                        ItemHelper.AdaptionSizeByPage(itemImage, page, new Vector2(width, height), 0.6f);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the original path unless the image exceeds 8192 pixels on a side; in that case a
        /// proportionally scaled copy is drawn and saved to the temp directory, and its path is
        /// returned. Any failure while loading, drawing or saving falls back to the original path.
        /// </summary>
        private string CheckImageSize(string imagePath)
        {
            var newPath = imagePath;
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                try
                {
                    using (System.Drawing.Image img = System.Drawing.Image.FromFile(imagePath))
                    {
                        // Example: a 10000 by 6000 image becomes 8192 by 4915, since 8192 * 6000 /
                        // 10000 = 4915.2 and integer division truncates.
                        int maxSide = 8192;
                        if (img != null && (img.Width > maxSide || img.Height > maxSide))
                        {
                            int w = 0;
                            int h = 0;
                            string ext = Path.GetExtension(imagePath);
                            FixMaxRatio(maxSide, img.Width, img.Height, ref w, ref h);
                            if (w > 0 && h > 0)
                            {
                                System.Drawing.Image newImage = new Bitmap(w, h);
                                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(newImage))
                                {
                                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
                                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
                                    graphics.DrawImage(img, new System.Drawing.Rectangle(0, 0, w, h), new System.Drawing.Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                                    graphics.Dispose();
                                }

                                // The temporary name is a new GUID plus the original extension, so
                                // repeated inserts never overwrite each other.
                                var tmpImagePath = Path.Combine(EltaTixEnviroment.Instance.TempDirectory, Guid.NewGuid().ToString() + ext);
                                newImage.Save(tmpImagePath);
                                newPath = tmpImagePath;
                            }
                        }
                    }
                }
                catch { }
            }
            return newPath;
        }

        // 宽高同比例变换  maxSize最大长宽，w, h输出宽高
        private void FixMaxRatio(int maxSize, int sourceWidth, int sourceHeight, ref int targetWidth, ref int targetHeight)
        {
            // Scales a size so neither side exceeds maxSize, keeping the aspect ratio with
            // truncating integer math. Example: 9000 by 3000 gives 8192 by 2730 (24576000 / 9000 =
            // 2730.67). Products are computed in int, so they stay in range only while the other
            // side is below about 262,143 pixels (2^31 / 8192).
            if (sourceWidth > maxSize && sourceHeight <= maxSize)
            {
                targetWidth = maxSize;
                targetHeight = targetWidth * sourceHeight / sourceWidth;
            }
            else if (sourceHeight > maxSize && sourceWidth <= maxSize)
            {
                targetHeight = maxSize;
                targetWidth = targetHeight * sourceWidth / sourceHeight;
            }
            else if (sourceHeight > maxSize && sourceWidth > maxSize)
            {
                // A square over the limit takes the else branch and becomes 8192 by 8192.
                if (sourceHeight > sourceWidth)
                {
                    sourceWidth = maxSize * sourceWidth / sourceHeight;
                    sourceHeight = maxSize;
                }
                else
                {
                    sourceHeight = maxSize * sourceHeight / sourceWidth;
                    sourceWidth = maxSize;
                }
                // After the reduction both sides are at most maxSize, so the recursive call lands
                // in the final branch and copies them. Example: 12000 by 9000 becomes 8192 by
                // 6144.
                FixMaxRatio(maxSize, sourceWidth, sourceHeight, ref targetWidth, ref targetHeight);
            }
            else
            {
                targetWidth = sourceWidth;
                targetHeight = sourceHeight;
            }
        }

        /// <summary>
        /// A message containing "memory", or a message of exactly "2", shows the out-of-memory
        /// alert; any other message shows the generic load error. The failed item is then removed.
        /// </summary>
        private void LoadImageFailed(ItemImageComp image, string arg0)
        {
            if (arg0.Contains("memory"))
            {
                DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error_Memory, null);
            }
            else if (arg0 == "2")
            {
                DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error_Memory, null);
            }
            else
            {
                DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error, null);
            }

            // Removal waits one frame in a coroutine, so the item is not taken off its page inside
            // the failure callback itself.
            Task.CreateTask(WaitToRemoveItem(image), true);
        }

        private IEnumerator WaitToRemoveItem(ItemImageComp image)
        {
            yield return null;
            this.RemoveItem(image);
        }

        /// <summary>
        /// Finds the file and page that own the item and does nothing if either lookup fails; the
        /// deletion is recorded before the item is removed.
        /// </summary>
        private void RemoveItem(ItemImageComp image)
        {
            if (image != null)
            {
                var curFile = FileManager.Instance.GetFileByItem(image);
                if (curFile != null)
                {
                    var curPage = curFile.GetPageByItem(image);
                    if (curPage != null)
                    {
                        DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItem(curFile, curPage, image);
                        FileManager.Instance.RemoveItem(curFile, curPage, image);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the item can be traced to a file and a page; the 0.1 delay is
        /// shorter than the one used after an insert.
        /// </summary>
        private void SnapshotImage(ItemImageComp image)
        {
            if (image != null)
            {
                var curFile = FileManager.Instance.GetFileByItem(image);
                if (curFile != null)
                {
                    var curPage = curFile.GetPageByItem(image);
                    if (curPage != null)
                    {
                        SnapshotHelper.SnapshotPageDelay(curPage, 0.1f);
                    }
                }
            }
        }

        /// <summary>
        /// Disables editor object selection while the dialog is up, and every button re-enables it.
        /// The image and the callback are each added only if not already pending. With more than
        /// one pending callback the text shows the batch count; otherwise it shows the limit for
        /// the image type, falling back to the common size limit. Each call shows the dialog with
        /// the current count.
        /// </summary>
        public void ShowConfirmUI(ItemImageComp image, UnityAction<bool> arg0, int imageType)
        {
            MonoSingletonBase<EditorObjectSelection>.Instance.SetEnabled(false);
            if (!_insertImages.Contains(image))
            {
                _insertImages.Add(image);
            }

            if (!onConfirmInsertImage.Contains(arg0))
            {
                onConfirmInsertImage.Add(arg0);
            }

            string tips = "";
            if (onConfirmInsertImage.Count > 1)
            {
                tips = string.Format(MultiLanguageDef.Image_ListLimit, onConfirmInsertImage.Count);
            }
            else
            {
                switch (imageType)
                {
                    case (int)ImageItem.ImageType.NORMAL:
                        tips = MultiLanguageDef.Image_CommonSizeLimit;
                        break;
                    case (int)ImageItem.ImageType.GIF:
                        tips = MultiLanguageDef.Image_GifResolutionLimit;
                        break;
                    default:
                        tips = MultiLanguageDef.Image_CommonSizeLimit;
                        break;
                }
            }

            var confirmPanelData = new DlgAlertBox.CustomParam()
            {
                buttonArr = new DlgAlertBox.ButtonType[] { DlgAlertBox.ButtonType.Left, DlgAlertBox.ButtonType.Right },
                buttonTextArr = new string[] { MultiLanguageDef.Image_InsertContinue, MultiLanguageDef.Common_Cancel },
                buttonClickActionArr = new Action[]
                {
                    () =>
                    {
                        // Continue selects every pending image as one selection, tells each
                        // callback true, then empties both lists.
                        MonoSingletonBase<EditorObjectSelection>.Instance.SetEnabled(true);
                        var imageList = new List<BaseInstance>();
                        for (var i = 0; i < _insertImages.Count; i++)
                            imageList.Add(_insertImages[i]);
                        DependencyInjection.Container.Resolve<ItemSelection>().Select(imageList);

                        for (var i = 0; i < onConfirmInsertImage.Count; i++)
                        {
                            onConfirmInsertImage[i]?.Invoke(true);
                        }

                        _insertImages.Clear();
                        onConfirmInsertImage.Clear();
                    },
                    () =>
                    {
                        // Cancel and close behave alike: each callback is told false, then every
                        // pending image is removed from its page.
                        MonoSingletonBase<EditorObjectSelection>.Instance.SetEnabled(true);
                        for (var i = 0; i < onConfirmInsertImage.Count; i++)
                        {
                            onConfirmInsertImage[i]?.Invoke(false);
                        }

                        for (int i = 0; i < _insertImages.Count; i++)
                            RemoveItem(_insertImages[i]);
                        _insertImages.Clear();
                        onConfirmInsertImage.Clear();
                    }
                },
                centerText = tips,
                OnCloseButtonClickAction = () =>
                {
                    MonoSingletonBase<EditorObjectSelection>.Instance.SetEnabled(true);
                    for (var i = 0; i < onConfirmInsertImage.Count; i++)
                    {
                        onConfirmInsertImage[i]?.Invoke(false);
                    }

                    for (int i = 0; i < _insertImages.Count; i++)
                        RemoveItem(_insertImages[i]);
                    _insertImages.Clear();
                    onConfirmInsertImage.Clear();
                },
                titleText = MultiLanguageDef.COMMON_NOTIFY
            };
            DlgAlertBox.CustomShow(confirmPanelData);
        }

        /// <summary>
        /// After rendering reports completion, shows one dialog for everything queued by
        /// ShowParseConfirmUI, using the pending count in its text. Unlike ShowConfirmUI, it leaves
        /// editor selection enabled.
        /// </summary>
        private void OnParseCompletedEvent(object sender, OnAddRenderItemCompletedEventArgs e)
        {
            if (onConfirmInsertImage.Count > 0)
            {
                string tips = string.Format(MultiLanguageDef.Image_ListLimit, onConfirmInsertImage.Count);
                var confirmPanelData = new DlgAlertBox.CustomParam()
                {
                    buttonArr = new DlgAlertBox.ButtonType[] { DlgAlertBox.ButtonType.Left, DlgAlertBox.ButtonType.Right },
                    buttonTextArr = new string[] { MultiLanguageDef.Common_Continue, MultiLanguageDef.Common_Cancel },
                    buttonClickActionArr = new Action[]
                    {
                        () =>
                        {
                            ConfirmInsertImage(true);
                        },
                        () =>
                        {
                            ConfirmInsertImage(false);
                        },
                    },
                    centerText = tips,
                    OnCloseButtonClickAction = () =>
                    {
                        ConfirmInsertImage(false);
                    },
                    titleText = MultiLanguageDef.COMMON_NOTIFY
                };
                DlgAlertBox.CustomShow(confirmPanelData);
            }
        }

        /// <summary>
        /// Invokes each callback with the decision and, on refusal, removes the image at the same
        /// index. This relies on the two lists having the same length and order, as
        /// ShowParseConfirmUI builds them. Both lists are emptied afterwards.
        /// </summary>
        private void ConfirmInsertImage(bool confirm)
        {
            for (var i=0; i<onConfirmInsertImage.Count; i++)
            {
                onConfirmInsertImage[i].Invoke(confirm);
                if (!confirm)
                {
                    this.RemoveItem(_insertImages[i]);
                }
            }
            onConfirmInsertImage.Clear();
            _insertImages.Clear();
        }

        /// <summary>
        /// Only queues the request, with duplicates allowed and the int argument ignored; no dialog
        /// is shown here.
        /// </summary>
        internal void ShowParseConfirmUI(ItemImageComp image, UnityAction<bool> arg0, int arg1)
        {
            onConfirmInsertImage.Add(arg0);
            _insertImages.Add(image);
        }

        /// <summary>
        /// 释放
        /// </summary>
        internal void Release()
        {
            // Drops the finish-event subscriber and any pending images and callbacks without
            // invoking the callbacks or removing the items; the static event subscriptions made in
            // Init remain.
            this.onCreateImageFinishEvent = null;
            this.onConfirmInsertImage.Clear();
            this._insertImages.Clear();
        }
    }
}
