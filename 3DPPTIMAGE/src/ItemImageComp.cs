/*
 * Builds and maintains the scene object for an image item. It instantiates a prefab from an asset
 * bundle and loads the still image or animated GIF named by Data.AbsolutePath onto it. It then
 * adds an optional background layer and a photo frame, and places the object under a parent with
 * the stored transform. CreateModel and Create both run ParseData, which calls ReflushImage and
 * then CreateFrame; only after that does SetToParent apply the saved position, rotation and scale.
 * Results go out through static hooks: OnShow when the picture appears, OnLoadImageFailed on
 * errors, and a confirmation hook used only while isParseOrInsert is set. SyncData writes the live
 * transform and rect size back into itemDataImage, which the frame and hyperlink methods also read
 * and write.
 */
using System;
using System.Text;
using UnityEngine;
using GifPlugin.FreeImage;
using System.IO;
using UnityEngine.UI;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Hyperlink;
using LordeMex;
using UnityEngine.Events;

namespace _3DPPT_IMAGE
{
    public class ItemImageComp : BaseInstance, IHyperlinkInstance
    {
        /// <summary>
        /// GIF player on the root object. ReflushImage removes it, ParseGif finds or re-adds it,
        /// and Destroy calls Delete on it for GIF files.
        /// </summary>
        private UniGifComponent _gifCompl;
        [Regardless]
        private RawImage rawImage;
        /// <summary>
        /// Assigned only through SetFrame and SetPreviewFrame. SetFrameSize calls into frame, so
        /// frame must be set before that call.
        /// </summary>
        public IPhotoFrameItem frame;
        public IPhotoFrameItem previewframe;
        [Regardless]
        private Transform _transform;

        /// <summary>
        /// The loading, sizing, frame, sync and hyperlink code all read this record, so it must be
        /// set before CreateModel or Create runs. CreateModel replaces it when given a non-null
        /// argument.
        /// </summary>
        public IItemDataImage itemDataImage;

        /// <summary>
        /// Static hooks shared by every instance. Each one receives the instance so that a handler
        /// can tell which item failed or was shown.
        /// </summary>
        [Regardless]
        public static UnityAction<ItemImageComp, string> OnLoadImageFailed = null;
        [Regardless]
        public static UnityAction<ItemImageComp, UnityAction<bool>, int> OnParseItemShowConfirmUI = null;
        [Regardless]
        public static UnityAction<ItemImageComp>OnShow=null;

        public UniGifComponent GifCompl
        {
            get { return _gifCompl; }
        }

        [Regardless]
        public Transform transformModel
        {
            get { return _transform; }
        }

        public string ImageFile
        {
            get { return Data.AbsolutePath; }
        }

        public bool CanSetHyperlink
        {
            get { return true; }
        }

        /// <summary>
        /// Per-instance handler that ShowConfirmUI forwards prompts to, but only while
        /// isParseOrInsert is true.
        /// </summary>
        [Regardless]
        public UnityAction<ItemImageComp, UnityAction<bool>, int> OnShowConfirmUI = null;

        /// <summary>
        /// When false, confirmation prompts are answered yes at once, and exceptions in
        /// ReflushImage are only logged rather than also raised through OnLoadImageFailed.
        /// </summary>
        [Regardless]
        public bool isParseOrInsert = false;

        /// <summary>
        /// Stores the same object as Data and as itemDataImage, so ImageFile and the image
        /// properties refer to one record.
        /// </summary>
        public ItemImageComp(ItemDataImage data)
        {
            Data = data;
            itemDataImage = data;
        }
        public ItemImageComp()
        {
        }

        /// <summary>
        /// Points Data at a new file and reloads it, restoring the local position captured before
        /// the reload. Nothing happens before a model exists. undoRecord is not read in this body.
        /// </summary>
        void UpdateImgFile(string imageFile, bool undoRecord = true)
        {
            if (_transform != null)
            {
                Data.AbsolutePath = imageFile;
                var preScale = _transform.localPosition;
                ReflushImage();
                _transform.localPosition = preScale;

            }
        }

        /// <summary>
        /// 图片Transform 坐标系数据需要调整 2016-12-09
        /// 在ReflushImage后设置会破坏Image size
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GameObject CreateModel(IItemDataImage data, GameObject parent)
        {
            // A null argument keeps the itemDataImage already held.
            if (data != null)
                itemDataImage = data;
            string path = ImageCompInitialize.Instance.abPath;
            GameObject imgFile = LoadAB.GetPrefabFromAB(path, "Assets/Resources/Prefab/ImageFrame/ItemImage.prefab");
            var _root = UnityEngine.Object.Instantiate(imgFile);

            if (_root != null)
            {
                Root = _root;
                _transform = _root.transform;
                if (_transform != null)
                {
                    // Both frame children are moved to the frame root layer.
                    var frame = _transform.Find("frame").gameObject;
                    var framePrev = _transform.Find("frame_preview").gameObject;
                    if (frame != null)
                    {
                        frame.layer = LayerID.LayerFrameRoot;
                    }

                    if (framePrev != null)
                    {
                        framePrev.layer = LayerID.LayerFrameRoot;
                    }
                }
                _transform.tag = ImageCompInitialize.Instance.imageTagName;


                // Loading and frame creation come first; SetToParent then applies the saved
                // transform last.
                ParseData();

               

                SetToParent(parent);

                
                return _root;
            }
            // Null is returned only when instantiation yields no object.
            return null;
        }

        /// <summary>
        /// 从播放文件中加载数据并创建
        /// </summary>
        private void ParseData()
        {
            // Exceptions from loading or frame creation are logged and swallowed, so CreateModel
            // and Create still go on to parent the object.
            try
            {
                if (_transform != null)
                {
                    rawImage = _transform.GetComponent<RawImage>();
                    ReflushImage();

                    CreateFrame();
                }

            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void ReflushImage()
        {
            try
            {
                // Any GIF player from an earlier load is removed first, so an item switched from a
                // GIF to a still image keeps no animation. In the editor DestroyImmediate is used,
                // because Unity's deferred Destroy can't run outside play mode.
                if (!string.IsNullOrEmpty(ImageFile))
                {
                    if (_gifCompl != null)
                    {
                        if (Application.isEditor)
                            GameObject.DestroyImmediate(_gifCompl);
                        else
                            GameObject.Destroy(_gifCompl);
                        _gifCompl = null;

                    }
                    _gifCompl = null;

                }
                // GIF branch: zero the rect size, read the pixel size with System.Drawing, and
                // hand it to LoadGif, which may ask for confirmation before playing.
                if (IsGifImage())
                {
                    RectTransform rTran = _transform as RectTransform;
                    if (rTran != null)
                        rTran.sizeDelta = Vector2.zero;

                    _gifCompl = _transform.gameObject.GetComponent<UniGifComponent>();
                    if (_gifCompl == null)
                        _gifCompl = _transform.gameObject.AddComponent<UniGifComponent>();

                    string fileName = Path.GetFileName(ImageFile);
                    // The folder part is the path with the file name removed. For example,
                    // D:/img/a.gif gives the location D:/img/ and the name a.gif.
                    string fileLocation = ImageFile.Replace(fileName, string.Empty);

                    Debug.Log("## Uni Output ## module:ImageComponent cls:ItemImageComp func:ReflushImage info: gif Path " + fileLocation);
                    Debug.Log("## Uni Output ## module:ImageComponent cls:ItemImageComp func:ReflushImage info: gif Name " + fileName);

                    // The file is opened only to read its width and height, and is disposed right
                    // after.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(ImageFile);
                    var gifSize = new Vector2(img.Width, img.Height);
                    img.Dispose();

                    LoadGif(0, gifSize);

                }
                else
                {
                    // Still-image branch: the root stays hidden until the loader delivers a
                    // texture. The callback then assigns the texture, shows the root and raises
                    // OnShow. A null texture leaves the root hidden.
                    Root.SetActive(false);
                    ImageLoader.Instance.LoadLimitedTexture2D(ImageFile, new Action<Texture2D>(
                    (Texture2D texture2D) =>
                    {
                        if (texture2D != null)
                        {
                            if (rawImage == null)
                                rawImage = _transform.GetComponent<RawImage>();
                            rawImage.texture = texture2D;
                            Root.SetActive(true);
                            ItemImageComp.OnShow?.Invoke(this);
                        }
                        else
                        {
                        }
                    }),
                    new UnityAction<UnityAction<bool>, int>(ShowConfirmUI),
            new UnityAction<string>((str) =>
            {
                        // Loader failures reach OnLoadImageFailed whatever isParseOrInsert is.
                        OnLoadImageFailed?.Invoke(this, str);
            }));
                }

                // Background and size are applied at once, without waiting for the texture or the
                // GIF confirmation. The size comes from the data record, not from the loaded
                // image.
                CreateImageBackground();
                AdjustImageSize(_transform.gameObject, itemDataImage.Width, itemDataImage.Height);
            }
            catch (Exception ex)
            {
                // Exceptions are always logged, and are raised to listeners only during parse or
                // insert.
                if (isParseOrInsert)
                    OnLoadImageFailed?.Invoke(this, ex.ToString());
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// arg1 is not read. If CheckSize returns false, the root is hidden and ConfirmInsertGif is
        /// asked; its callback shows the root and parses the GIF. Otherwise the GIF is parsed at
        /// once.
        /// </summary>
        private void LoadGif(int arg1, Vector2 size)
        {
            if (!ImageLoader.Instance.CheckSize(size))
            {
                Root.SetActive(false);
                ImageLoader.Instance.ConfirmInsertGif(new UnityAction<UnityAction<bool>, int>(ShowConfirmUI), 1, ImageFile, new Action<Texture2D>((tex) =>
                {
                    Root.SetActive(true);
                    ParseGif();
                })
                  ,
                  false);
                return;
            }

            ParseGif();
        }

        /// <summary>
        /// Bridges the loader's confirmation request. During parse or insert, the answer callback
        /// goes to OnShowConfirmUI for a handler to resolve. Otherwise it is answered true
        /// immediately, so loading proceeds with no prompt.
        /// </summary>
        private void ShowConfirmUI(UnityAction<bool> arg0, int arg1)
        {
            //解析模型的时候才有用
            if (isParseOrInsert)
                OnShowConfirmUI?.Invoke(this, arg0, arg1);
            else
                arg0?.Invoke(true);
        }

        /// <summary>
        /// Finds or adds the GIF player and starts it on the file's folder and name, using the
        /// configured cache path.
        /// </summary>
        private void ParseGif()
        {
            RectTransform rTran = _transform as RectTransform;
            if (rTran != null)
                rTran.sizeDelta = Vector2.zero;

            _gifCompl = _transform.gameObject.GetComponent<UniGifComponent>();
            if (_gifCompl == null)
                _gifCompl = _transform.gameObject.AddComponent<UniGifComponent>();

            if (_gifCompl != null)
            {
                string fileName = Path.GetFileName(ImageFile);
                string fileLocation = ImageFile.Replace(fileName, string.Empty);
                _gifCompl.Init(fileLocation, fileName, true, false, true, ImageCompInitialize.Instance.CachePath, null, new Action<string>((string a)=> {
                    // Player errors are queued through Loom so that OnLoadImageFailed handlers run
                    // on the main thread.
                    Loom.QueueOnMainThread(()=> {
                        OnLoadImageFailed?.Invoke(this, a);
                    });
                }));
            }


            // The size is reapplied from the data after Init, and OnShow fires as soon as Init
            // returns.
            AdjustImageSize(_transform.gameObject, itemDataImage.Width, itemDataImage.Height);

            ItemImageComp.OnShow?.Invoke(this);
        }

        /// <summary>
        /// 加载图片背景 处理背景透明存储问题
        /// </summary>
        public void CreateImageBackground()
        {
            // Nothing is created when no background path is set or the file doesn't exist.
            if (String.IsNullOrEmpty(itemDataImage.BackgroundImagePath)) return;

            if (File.Exists(itemDataImage.BackgroundImagePath))
            {
                // The new child stretches over the whole parent: anchors span zero to one, and its
                // size is set to the parent's current width and height.
                var imageFrame = new GameObject("ImageBackGround", typeof(RectTransform));
                imageFrame.transform.SetParent(_transform, false);
                imageFrame.transform.rotation = _transform.rotation;
                var rect = _transform.GetComponent<RectTransform>();
                var width = rect.rect.width;
                var height = rect.rect.height;

                RectTransform rt = imageFrame.transform as RectTransform;
                if (rt != null)
                {
                    rt.anchorMax = Vector2.one;
                    rt.anchorMin = Vector2.zero;
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                }

                var image = imageFrame.AddComponent<RawImage>();
                if (image != null)
                {
                    var backgroundPath = itemDataImage.BackgroundImagePath;
                    // The background is loaded as RGBA32, a format that keeps an alpha channel.
                    var texture2D = ImageLoader.Instance.LoadTexture2D(backgroundPath, false, TextureFormat.RGBA32, true, null);
                    image.texture = texture2D;
                    var imageItem = _transform.GetComponent<RawImage>();
                    // The copied material sits one render-queue step below the item's own, so
                    // Unity draws the background before the picture.
                    if (imageItem != null && rawImage.material)
                    {
                        image.material = new Material(imageItem.material);
                        image.material.renderQueue = imageItem.material.renderQueue - 1;
                    }
                }
            }
        }

        /// <summary>
        /// 设置图片透明度
        /// </summary>
        public bool SetImageTransparent()
        {
            // A transparency of 0 or below leaves the material untouched and returns false.
            if (itemDataImage.ImageTransparency <= 0) return false;

            Color gColor;
            // Maps transparency t to an alpha byte. For example, t = 1 gives 105 and t = 0.5 gives
            // 180, which becomes an alpha of about 0.71 after dividing by 255. Any t above 1.7
            // would fall below zero and is clamped to 0.
            var c0 = (1 - itemDataImage.ImageTransparency) * 150 + 105;

            if (c0 < 0)
            {
                c0 = 0;
            }
            else if (c0 > 255)
            {
                c0 = 255;
            }

            var imageItem = _transform.GetComponent<RawImage>();

            if (imageItem != null)
            {
                gColor = imageItem.material.GetColor("_Color");
                gColor.a = c0 / 255;
                imageItem.material.SetColor("_Color", gColor);
            }
            else
            {
                // False here means the root has no RawImage.
                return false;
            }

            return true;
        }
        #region
        /// <summary>
        /// Passing false to SetParent keeps the local values. The saved local transform is then
        /// applied, with rotation converted from Euler angles, and a background child, if present,
        /// is moved to local depth 0.3.
        /// </summary>
        public GameObject SetToParent(GameObject parentGameObj)
        {
            if (parentGameObj != null && _transform != null)
            {
                _transform.SetParent(parentGameObj.transform, false);
            }

            if (itemDataImage != null)
            {
                _transform.localPosition = itemDataImage.LocalPosition;
                _transform.localRotation = Quaternion.Euler(itemDataImage.LocalRotation);
                _transform.localScale = itemDataImage.LocalScale;
            }

            var imgFrame = _transform.Find("ImageBackGround");
            if (imgFrame != null)
            {
                (imgFrame as RectTransform).anchoredPosition3D = new Vector3(0f, 0f, 0.3f);
            }
            return this._transform.gameObject;
        }
        #endregion
        #region 图片边框处理
        /// <summary>
        /// 创建边框
        /// </summary>
        public void CreateFrame()
        {
            // Resolves the frame controller from the Autofac container and applies the frame id
            // and size stored in the data record.
            var ctrl = Autofac.DependencyInjection.Container.Resolve<PhotoFrameCtrl>();
            ctrl.PerformPhotoFrame(this, itemDataImage.Frameid, itemDataImage.Framesize, true);
        }

        public void SetFrameBySrc(IPhotoFrameItem desc, IPhotoFrameItem src)
        {

        }

        public void SetFrame(IPhotoFrameItem frame)
        {
            this.frame = frame;
        }

        public void SetPreviewFrame(IPhotoFrameItem frame)
        {
            this.previewframe = frame;
        }

        public string GetFrameid()
        {
            return itemDataImage.Frameid;
        }

        /// <summary>
        /// Stores the size in the data first, then pushes it to the live frame as its border
        /// factor.
        /// </summary>
        public void SetFrameSize(float val)
        {
            itemDataImage.Framesize = val;
            frame.SetBorderFactor(val);
        }



        /// <summary>
        /// 注意边框的ID放在data
        /// </summary>
        /// <param name="id"></param>
        public void SetFrameID(string id)
        {
            // Only the stored id changes; the visible frame stays as it is until CreateFrame runs
            // again.
            itemDataImage.Frameid = id;
        }


        private void OnPlayGifListener()
        {
        }

        /// <summary>
        /// 当图片插入时设置图片的比例
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void AdjustImageSize(GameObject obj, float width, float height)
        {

            // Sets the rect's sizeDelta and gives any BoxCollider the same size with depth 1, so
            // hit testing follows the visible size. For example, 720 by 540 gives a collider of
            // 720 x 540 x 1.
            var rect = obj.GetComponent<RectTransform>();
            var size = new Vector2(width, height);
            if (rect != null)
            {
                rect.sizeDelta = size;
            }

            var box = obj.GetComponent<BoxCollider>();

            if (box != null)
            {
                box.size = new Vector3(size.x, size.y, 1);
            }
        }




        #endregion

        public bool IsGifImage()
        {

            // For an existing file the content decides: the first three bytes, decoded with the
            // default encoding, must read gif in any case. So a GIF under another extension still
            // counts, while a .gif file with other content doesn't. Files shorter than three
            // bytes, or ones that can't be read, give false.
            if (!String.IsNullOrEmpty(ImageFile) && File.Exists(ImageFile))
            {
                byte[] allbytes = FileToByte(this.ImageFile, 3);
                if (allbytes != null)
                {
                    string fileType = Encoding.Default.GetString(allbytes);
                    if (fileType.ToLower() == "gif")
                    {
                        return true;
                    }
                }
                return false;
            }

            // The extension is used only when the path doesn't exist: the text from the last dot,
            // such as .GIF, is compared case-insensitively.
            bool result = !String.IsNullOrEmpty(ImageFile) && ImageFile.LastIndexOf('.') != -1;

            if (result)
            {
                var type = ImageFile.Substring(ImageFile.LastIndexOf('.'));
                if (type.ToLower() == ".gif")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first length bytes, or null when the file is shorter than that or can't be
        /// opened.
        /// </summary>
        public static byte[] FileToByte(string fileUrl, int length)
        {
            try
            {
                FileStream fs = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
                if (fs.Length >= length)
                {
                    byte[] byteArray = new byte[length];
                    fs.Read(byteArray, 0, length);
                    fs.Close();
                    fs.Dispose();
                    return byteArray;
                }
                fs.Dispose();
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 加载一个模型 挂载到页面上
        /// </summary>
        /// <param name="parent"></param>
        public override void Create(GameObject parent)
        {

            // The model is built only once; when Root is already set, the call just passes through
            // to base.Create. The root is named Image plus the data id.
            if (Root == null)
            {
                string path = ImageCompInitialize.Instance.abPath;
                GameObject imgFile = LoadAB.GetPrefabFromAB(path, "Assets/Resources/Prefab/ImageFrame/ItemImage.prefab");
                Root = UnityEngine.Object.Instantiate(imgFile);
                Root.name = "Image" + Data.Id;
                _transform = Root.transform;
                ParseData();
                SetToParent(parent);
            }

            base.Create(parent);
        }


        /// <summary>
        /// 将数据同步到data 2016-12-14 针对一组模块中单个模型的数据保存
        /// 不能进入command
        /// 
        /// </summary>
        public override void SyncData()
        {
            base.SyncData();
            if (_transform != null)
            {
                // Copies the live local transform back into the data, rotation as Euler angles,
                // together with the rect's actual width and height. A later SetToParent and
                // AdjustImageSize can then rebuild the same state.
                itemDataImage.LocalPosition = _transform.localPosition;
                itemDataImage.LocalRotation = this._transform.localEulerAngles;
                itemDataImage.LocalScale = this._transform.localScale;
                var rect = _transform.GetComponent<RectTransform>();
                if (rect != null)
                {
                    this.itemDataImage.Width = rect.rect.width;
                    this.itemDataImage.Height = rect.rect.height;
                }


            }
        }

        public override void Destroy()
        {
            // The GIF player is deleted only when the file still detects as a GIF; base.Destroy
            // runs in every case.
            if (IsGifImage())
            {
                if (_gifCompl != null)
                    _gifCompl.Delete();
            }
            base.Destroy();
        }

        #region Hyperlink
        public void SetHyperlinkData(IHyperlinkData hyperlinkData)
        {
            itemDataImage.Hyperlink = hyperlinkData;
        }

        public IHyperlinkData GetHyperlinkData()
        {
            return itemDataImage.Hyperlink;
        }

        public IHyperlinkCopyData GetCopyHyperlinkData()
        {
            // Copy data is built only for open-file links (their FilePath) and open-URL links
            // (their Url). Any other link type, a null link, or an empty path or URL gives null.
            HyperlinkCopyData copyData = null;

            string filePathUrl = string.Empty;
            IHyperlinkData hyperlinkData = itemDataImage.Hyperlink;
            if (hyperlinkData is HyperlinkOpenFileData)
            {
                filePathUrl = (hyperlinkData as HyperlinkOpenFileData).FilePath;
            }
            else if (hyperlinkData is HyperlinkOpenURLData)
            {
                filePathUrl = (hyperlinkData as HyperlinkOpenURLData).Url;
            }

            if(!string.IsNullOrEmpty(filePathUrl))
                copyData = new HyperlinkCopyData(hyperlinkData, filePathUrl);
            return copyData;
        }

        public void DeleteHyperlink()
        {
            itemDataImage.Hyperlink = null;
        }
        #endregion
    }
}
