/*
 * Inserts formula images into the current page and replaces the image of selected formula items;
 * the class is registered as a singleton IInsertItem. Both InsertMath and ReflushMathItem shrink
 * oversized images with CheckImageSize. They then park the file, page and path under a fresh GUID
 * in ResFactorySync and ask ResFactory to cache the file. The cache callback takes the parked spot
 * back, clears it and handles each cached path. Insertion builds an ItemMathComp and fits its
 * position and size to the page. Refreshing rewrites the selected items' data and records one
 * combined undo step.
 */
using _3DPPT_IMAGE;
using Autofac;
using GalroRo;
using SylaTec;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Image = System.Drawing.Image;
using Graphics = System.Drawing.Graphics;

namespace EltaTix
{
    [Autofac.Register(Singleton = true)]
    sealed class InsertItemMath : IInsertItem
    {
       /// <summary>
       /// InsertMath always invokes this at the end of its cache callback, and ReflushMathItem does
       /// unless the selection list is null. It receives true when the cache error message is null
       /// or empty, even if no item was created or changed.
       /// </summary>
       public UnityEngine.Events.UnityAction<bool> onCreateImageFinishEvent;
       /// <summary>
       /// A missing path or empty string returns false without touching DevIL. Otherwise the whole
       /// file is read into memory and loaded into a freshly generated, bound DevIL image with type
       /// argument 0. The load result is returned.
       /// </summary>
       public bool IsValid(string resPath)
          {
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                uint[] imageName = new uint[1];
                DevILLoader.ilEnable(DevILLoader.IL_ORIGIN_SET);
                DevILLoader.ilGenImages(1, imageName);
                DevILLoader.ilBindImage(imageName[0]);
                byte[] thumbBytes = File.ReadAllBytes(resPath);
                bool loaded = DevILLoader.ilLoadL(0, thumbBytes, (uint)thumbBytes.Length);
                // The generated image is deleted before returning, whether or not the load
                // succeeded.
                DevILLoader.ilDeleteImages(1, imageName);
                return loaded;
            }
            return false;
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="resPath"></param>
        public void InsertMath(string resPath, string formula = "", Action<int, BaseInstance> callback = null)
        {
            // When the path is missing or no file is open, nothing happens: neither the callback
            // nor the finish event fires.
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    // May return the path of a downscaled temporary copy instead of the original.
                    resPath = CheckImageSize(resPath);
                    // The GUID keys a spot holding the file and page current at this moment. The
                    // callback therefore works on that page even if the current page changes
                    // before caching completes.
                    string resspotGuid = Guid.NewGuid().ToString();
                    ResFactorySync.Instance.AddResSpot(resspotGuid, new List<string>() { resPath }, FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
                    GarreLor.ResFactory.Instance.SaveLocalResourceToCache(resPath, (dicRes, errMsg) =>
                    {
                        ResSpot resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                        // The spot is cleared right after lookup, so each GUID is consumed once.
                        ResFactorySync.Instance.ClearResSpot(resspotGuid);
                        if (resSpot != null)
                        {
                            // Each key is stored as ResFile and its value is the cached absolute
                            // path. Entries with an empty or missing path are skipped, and each
                            // remaining entry inserts one item.
                            foreach (var item in dicRes.Keys)
                            {
                                if (!string.IsNullOrEmpty(dicRes[item]) && File.Exists(dicRes[item]))
                                {
                                    ItemDataMath dataMath = new ItemDataMath();
                                    dataMath.AbsolutePath = dicRes[item];
                                    dataMath.LocalPosition = Vector3.zero;
                                    dataMath.LocalRotation = Vector3.zero;
                                    dataMath.LocalScale = Vector3.one;
                                    // A starting size of 400 by 400 with an identity transform;
                                    // Insert then offsets the item and fits it to the page.
                                    dataMath.Height = 400;
                                    dataMath.Width = 400;
                                    dataMath.Frameid = string.Empty;
                                    dataMath.ResFile = item;
                                    dataMath.Formula = formula;
                                    Insert(dataMath, resSpot, callback);

                                }
                            }
                        }
                        if(onCreateImageFinishEvent != null)
                        {
                            onCreateImageFinishEvent.Invoke(string.IsNullOrEmpty(errMsg));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Adds the component to the spot's file and page. It then shifts the item against the
        /// page's existing items and scales it to the page. Only after that does it pass 1 and the
        /// item to the callback, schedule a delayed page snapshot and report the addition to
        /// ArtificialOperationItem.
        /// </summary>
        public void Insert(ItemDataMath data, ResSpot resSpot, Action<int, BaseInstance> callback = null)
        {
            ItemMathComp image = new ItemMathComp(data);
            image.Data = data;

            FileManager.Instance.AddItem(resSpot.File, resSpot.Page, image,null);

            ItemHelper.AdaptionPosition(image, resSpot.Page.ListItems);
            AdaptationImageSizeByPage(image, resSpot.Page);

            if (callback != null)
            {
                callback.Invoke(1, image);
            }

            SnapshotHelper.SnapshotPageDelay(resSpot.Page);
            Autofac.DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, image);
        }

        /// <summary>
        /// 通过页面调整图片自身大小
        /// </summary>
        /// <param name="itemImage"></param>
        /// <param name="page"></param>
        private void AdaptationImageSizeByPage(ItemMathComp itemImage, PriviZo.PPTPage.PageInstance page)
        {
            if (itemImage.Root != null)
            {
                // Nothing is resized when the item has no Root or the Root has no RawImage.
                RawImage rawImage = itemImage.Root.GetComponent<RawImage>();
                if (rawImage != null)
                {
                    float imageWidth = 0;
                    float imageHeight = 0;

                    // The pixel size comes from the loaded texture when there is one. Otherwise it
                    // is read from the file: GIFs through System.Drawing, other formats through
                    // ImageLoader.
                    if (rawImage.texture != null)
                    {
                        imageWidth = rawImage.texture.width;
                        imageHeight = rawImage.texture.height;
                    }
                    else
                    {
                        // Lowercasing the extension lets ".GIF" match as well as ".gif".
                        if (Path.GetExtension(itemImage.ImageFile).ToLower() == ".gif")//gif
                        {
                            // Image.FromFile holds the file open until disposal, so the image is
                            // disposed as soon as its size is read.
                            Image imageFile = Image.FromFile(itemImage.ImageFile);
                            if (imageFile != null)
                            {
                                imageWidth = imageFile.Width;
                                imageHeight = imageFile.Height;

                                imageFile.Dispose();
                            }
                        }
                        else
                        {
                            Vector2 imageSize = ImageLoader.Instance.GetImageSize(itemImage.ImageFile, null);
                            imageWidth = imageSize.x;
                            imageHeight = imageSize.y;
                        }
                    }

                    ItemHelper.AdaptionSizeByPage(itemImage, page, new Vector2(imageWidth, imageHeight), 0.6f);
                }
            }
        }
        private string CheckImageSize(string imagePath)
        {
            string imageSrcPath = imagePath;
            // Returns the original path unless either side exceeds 8192 pixels. In that case a
            // downscaled copy is written to the temp directory under a new GUID name with the same
            // extension, and that path is returned. Any exception leaves the original path as the
            // result.
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                try
                {
                    using (Image img = Image.FromFile(imagePath))
                    {

                        // The largest width or height, in pixels, that is kept without
                        // downscaling.
                        int maxRatio = 8192;
                        if (img != null && (img.Width > maxRatio || img.Height > maxRatio))
                        {
                            int targetWidth = 0;
                            int targetHeight = 0;
                            string fileExt = Path.GetExtension(imagePath);
                            FixMaxRatio(maxRatio, img.Width, img.Height, ref targetWidth, ref targetHeight);

                            // The resized copy is written only when both target sides are
                            // positive.
                            if (targetWidth > 0 && targetHeight > 0)
                            {
                                Image chatImage = new Bitmap(targetWidth, targetHeight);
                                using (Graphics g = Graphics.FromImage(chatImage))
                                {
                                    // Nearest-neighbour with no smoothing gives a fast, unfiltered
                                    // resample.
                                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                                    g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                                    g.DrawImage(img, new Rectangle(0, 0, targetWidth, targetHeight), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                                    g.Dispose();
                                }

                                string tempFIlePath = Path.Combine(EltaTixEnviroment.Instance.TempDirectory, Guid.NewGuid().ToString() + fileExt);
                                chatImage.Save(tempFIlePath);
                                imageSrcPath = tempFIlePath;
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            return imageSrcPath;
        }
        private void FixMaxRatio(int maxSize, int sourceWidth, int sourceHeight, ref int targetWidth, ref int targetHeight)
        {
            // Scales so that neither side exceeds maxSize while keeping the aspect ratio, using
            // integer division. For example, 16384 by 4096 takes this branch: width 8192, height
            // 8192*4096/16384 = 2048.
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
                // When both sides are too large, the longer side is cut to maxSize first. For
                // example, 20000 by 10000 becomes 8192 by 8192*10000/20000 = 4096. The recursive
                // call then reaches the final branch and keeps 8192 by 4096.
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
                FixMaxRatio(maxSize, sourceWidth, sourceHeight, ref targetWidth, ref targetHeight);

            }
            else
            {
                // Sizes already within the limit are returned unchanged.
                targetWidth = sourceWidth;
                targetHeight = sourceHeight;
            }
        }

        public void Insert(string resPath, Action<int, BaseInstance> callback = null)
        {
        }

        public bool IsExistSelectItem()
        {
            // Returns true when any selected item is an ItemMathComp. It returns false when the
            // selection service or its list is null, or when no file with a current page is open.
            // The loop does not stop at the first match.
            bool isExist = false;
            var itemInspectorController = DependencyInjection.Container.Resolve<ItemSelection>();
            if (itemInspectorController == null)
            {
                return isExist;
            }
            List<BaseInstance> itemList = itemInspectorController.GetSelectedItems();

            if (itemList == null)
            {
                return isExist;
            }

            int itemCount = itemList.Count;
            for (int i = 0; i < itemCount; ++i)
            {
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    BaseInstance item = itemList[i];
                    if (item is ItemMathComp)
                    {
                        isExist = true;
                    }
                }
            }
            return isExist;
        }
        /// <summary>
        /// 刷新公式插件
        /// </summary>
        /// <param name="resPath"></param>
        public void ReflushMathItem(string resPath, string formula = "")
        {
            // As with InsertMath, nothing happens and no finish event fires when the path is
            // missing or no file is open.
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    resPath = CheckImageSize(resPath);
                    string resspotGuid = Guid.NewGuid().ToString();
                    ResFactorySync.Instance.AddResSpot(resspotGuid, new List<string>() { resPath }, FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
                    GarreLor.ResFactory.Instance.SaveLocalResourceToCache(resPath, (dicRes, errMsg) =>
                    {
                        ResSpot resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                        ResFactorySync.Instance.ClearResSpot(resspotGuid);
                        if (resSpot != null)
                        {
                            // Every valid cached path is applied to every selected formula item,
                            // so when several paths are valid the last one processed remains.
                            foreach (var item in dicRes.Keys)
                            {
                                if (!string.IsNullOrEmpty(dicRes[item]) && File.Exists(dicRes[item]))
                                {
                                    var itemInspectorController = DependencyInjection.Container.Resolve<ItemSelection>();
                                    List<BaseInstance> itemList = itemInspectorController.GetSelectedItems();
                                    if (itemList == null)
                                    {
                                        // This return leaves the whole callback, so
                                        // onCreateImageFinishEvent is skipped when the selection
                                        // list is null.
                                        return ;
                                    }

                                    var itemCount = itemList.Count;
                                    for (int i = 0; i < itemCount; ++i)
                                    {
                                        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                                        {
                                            BaseInstance selectedItem = itemList[i];
                                            if (selectedItem is ItemMathComp)
                                            {
                                                ItemMathComp math = selectedItem as ItemMathComp;
                                                // mathData is the item's own data object, changed in
                                                // place below. The old values must be copied first,
                                                // or the undo step would hold the new ones.
                                                var mathData = math.Data as ItemDataMath;
                                                string oldResFile = mathData.ResFile;
                                                string oldPath = mathData.AbsolutePath;
                                                string oldFormula = mathData.Formula;
                                                // Transform and size are captured before
                                                // AdaptionPosition and AdaptationImageSizeByPage
                                                // run. UndoRedoMathItemModify then reads the
                                                // adjusted values as the new state.
                                                Vector3 oldPos = mathData.LocalPosition;
                                                Vector3 oldRot = mathData.LocalRotation;
                                                Vector3 oldSca = mathData.LocalScale;
                                                float oldWidth = mathData.Width;
                                                float oldHeight = mathData.Height;
                                                mathData.AbsolutePath = dicRes[item];
                                                mathData.Formula = formula;
                                                mathData.ResFile = item;
                                                math.Data = mathData;
                                                math.itemDataMath = mathData;
                                                math.ReflushMath();
                                                ItemHelper.AdaptionPosition(math, FileManager.Instance.CurrentFile.CurrentPage.ListItems);
                                                AdaptationImageSizeByPage(math, FileManager.Instance.CurrentFile.CurrentPage);
                                                SnapshotHelper.SnapshotPageDelay(FileManager.Instance.CurrentFile.CurrentPage);
                                                UndoRedoMathItemModify(math, oldResFile, oldPath, oldFormula, oldPos, oldRot, oldSca, oldWidth, oldHeight);
                                            }
                                        }

                                    }

                                }
                            }
                        }
                        if (onCreateImageFinishEvent != null)
                        {
                            onCreateImageFinishEvent.Invoke(string.IsNullOrEmpty(errMsg));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Combines the resource and formula change with the transform and size change into one
        /// operation, so a single undo reverts both. The current file and page are recorded with
        /// it.
        /// </summary>
        private void UndoRedoMathItemModify(ItemMathComp newMathComp, string oldResFile, string oldPath, string oldFormula, Vector3 oldPos, Vector3 oldRot, Vector3 oldSca, float oldWidth, float oldHeight)
        {
            var math = newMathComp.Data as ItemDataMath;
            string newResFile = math.ResFile;
            string newPath = math.AbsolutePath;
            string newFormula = math.Formula;
            Vector3 newPos = math.LocalPosition;
            Vector3 newRot = math.LocalRotation;
            Vector3 newSca = math.LocalScale;
            float newWidth = math.Width;
            float newHeight = math.Height;
            var undoRedo1 = new UndoRedoOperations.UndoRedoItemMathModify(newMathComp, oldResFile, oldPath, newResFile, newPath, oldFormula, newFormula);
            var undoRedo2 = new UndoRedoOperations.UndoRedoItemModify(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, newMathComp, oldPos, oldRot, oldSca, oldWidth, oldHeight, newPos, newRot, newSca, newWidth, newHeight);
            List<PriviZo.UndoRedo.UndoRedoOperation> operations = new List<PriviZo.UndoRedo.UndoRedoOperation>();
            operations.Add(undoRedo1);
            operations.Add(undoRedo2);
            var undoRedo = new UndoRedoOperations.UndoRedoMultiOperations(operations);

            PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoRedo);
        }
    }
}
