/*
 * Builds the scene object for one item. Create makes a root object from the item's saved position,
 * rotation and scale, then fills it by one of three paths chosen from the item data. A boutique
 * item becomes a flat image with a collider. A file with a listed extension is loaded at once by
 * the AssetLoader. Any other path is handed to ThreedModelLoader, which calls back with progress
 * and a result. Each path that loads content ends in OnLoadModelComplete, which parents, fits,
 * centres and animates the model and raises an import event carrying the item's extData.
 */
using System.Collections.Generic;
using PriviZo.AssimpTriLib;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

namespace PriviZo.Model
{
    /// <summary>
    /// class ItemModel is logical class 
    ///                    ------relevant  interface model, there are all smallest operative units
    /// </summary>
    public class ItemModel : BaseInstance
    {

        /// <summary>
        /// Name given to the root object that Create makes when none exists yet.
        /// </summary>
        const string ROOT_NAME = "Model3D";

        /// <summary>
        /// List of model file suffix.
        /// </summary>
        static List<string> listModelFileExtensions = new List<string>
        {
            ".ab",
            ".assetbundle",
            "dae",
            "obj",
            "fbx",
            "3ds",
            "3mf",
        };

        /// <summary>
        /// Instance produced by a load and parented under Root. EnableModel toggles it, and the
        /// exception path in OnLoadModelComplete destroys it.
        /// </summary>
        [RegardlessAttribute]
        /// <summary>
        /// The 3DModel game object.
        /// </summary>
        GameObject modelObject;

        /// <summary>
        /// Set only by the constructor that takes a preview texture. A boutique item shows it on
        /// its RawImage.
        /// </summary>
        [CloneCopyAttribute]
        /// <summary>
        /// The preview image texture object.
        /// </summary>
        Texture _previewImage;

        /// <summary>
        /// Gets the preview image.
        /// </summary>
        /// <value>The preview image.</value>
        public Texture PreviewImage { get { return _previewImage; } }

        /// <summary>
        /// 3DModel add preImage.
        /// </summary>
        public System.Action<int, Sprite> OnAddPreViewAct = null;

        /// <summary>
        /// Process name of the boutique model.
        /// </summary>
        string _processName;

        /// <summary>
        /// Folder path of the boutique model.
        /// </summary>
        string _filePath;

        /// <summary>
        /// File name found in the boutique model folder.
        /// </summary>
        string _fileName;

        /// <summary>
        /// Added to Root after each successful load and initialised with the item's animation info.
        /// </summary>
        [RegardlessAttribute]
        /// <summary>
        /// The animation player of the model.
        /// </summary>
        AnimationPlayer animationPlayer;

        public ItemModel()
        {

        }

        /// <summary>
        /// Get the ItemDataModel value.
        /// </summary>
        /// <value>The item model data.</value>
        public ItemDataModel ItemModelData
        {
            get
            {
                // Null when Data is not an ItemDataModel, so members that read ItemModelData throw
                // in that case.
                return Data as ItemDataModel;
            }
        }  // end ItemDataModel.

        public ItemModel(BaseData data)
        {
            // A data object of any other type leaves Data null.
            Data = data as ItemDataModel;
        }

        public ItemModel(BaseData data, Texture previewSprite, ItemDataModel.ModelType eduType)
        {
            // data must be an ItemDataModel. Otherwise Data is null and the next line throws.
            Data = data as ItemDataModel;
            (Data as ItemDataModel).modelType = eduType;
            _previewImage = previewSprite;
        }

        public ItemModel(BaseData data, ItemDataModel.ModelType modelType, ThreeDModelAnimInfo animInfo)
        {
            // The animation info stored here is what AnimationPlayer.Init receives once the model
            // has loaded.
            Data = data as ItemDataModel;
            (Data as ItemDataModel).model3DAnimInfo = animInfo;
            ItemModelData.modelType = modelType;
        }

        /// <summary>
        /// Loads the model asset.
        /// </summary>
        void LoadModelAsset()
        {
            // With no data or an empty path, nothing is requested and no import event is raised.
            if (Data != null && !string.IsNullOrEmpty(ItemModelData.AbsolutePath))
            {
                // Progress and completion come back through the two callbacks. For a missing file
                // the loader calls the completion callback at once with loadSuccess false, which
                // leads to the Fail event.
                ThreedModelLoader.Instance.LoadModel(ItemModelData.AbsolutePath, OnLoadModelProgress, OnLoadModelComplete);
            }
        }

        /// <summary>
        /// Called when [load model progress].
        /// </summary>
        /// <param name="progress">The progress.</param>
        void OnLoadModelProgress(float progress)
        {
            // Forwards each loader progress value unchanged, from 0 to 1, as an Importing event.
            var eventArgs = new ModelEventArgs();
            eventArgs.ImportType = ImportTypeEnum.Importing;
            eventArgs.Progress = progress;
            //所有ItemModel都可读此属性
            eventArgs.extData = ItemModelData.extData;
            ModelEventManager.Instance.modelEventDlgImport.Raise(this, eventArgs);
        }

        /// <summary>
        /// Called when [load model complete].
        /// </summary>
        void OnLoadModelComplete(ModelLoadInfo info)
        {
            // Each outcome raises one event: Success, Abnormal when any step below throws, or Fail
            // when the loader reported failure.
            if (info.loadSuccess)
            {
                try
                {
                    modelObject = info.mainAsset;
                    if (modelObject != null)
                    {
                        // worldPositionStays is false, so the instance keeps its local transform
                        // relative to Root and Root's placement decides where it appears.
                        modelObject.transform.SetParent(Root.transform, false);

                        // Copies Root's layer to the instance and every descendant, so cameras and
                        // raycasts filter them the same way as Root.
                        SetLayer(modelObject.transform, Root.layer);

                        // A saved scale of one or zero counts as not yet fitted, so the model is
                        // sized and reoriented. Any other saved scale is left in place, and only
                        // colliders are set up.
                        if (ItemModelData.LocalScale == Vector3.one || ItemModelData.LocalScale == Vector3.zero)
                        {
                            Adjust3DModel(Root);
                            Adjust3DModelRotation(Root.transform);
                            if (Root.transform)
                            {
                                // Root's local rotation is then set from the stored
                                // OriginRotation.
                                Root.transform.localRotation = Quaternion.Euler(ItemModelData.OriginRotation);
                            }
                        }
                        else
                        {
                            Adjust3DModelScale(Root);
                        }

                        // Centring step: when Root has a collider, each child is shifted by minus
                        // its centre and the centre is reset. Example: a centre of (0, 2, 0) moves
                        // a child at (1, 2, 0) to (1, 0, 0), so the bounds sit on Root's pivot.
                        var boxCollider = Root.GetComponent<BoxCollider>();
                        if (boxCollider != null)
                        {
                            for (int i = Root.transform.childCount - 1; i >= 0; --i)
                            {
                                var childTrans = Root.transform.GetChild(i);
                                childTrans.localPosition -= boxCollider.center;
                            }
                            boxCollider.center = Vector3.zero;
                        }

                        // A new AnimationPlayer is added on each successful load.
                        animationPlayer = Root.AddComponent<AnimationPlayer>();
                        animationPlayer.Init((Data as ItemDataModel).model3DAnimInfo, this);

                        // The first loaded scale and rotation are kept as the item's origin.
                        // Values that already differ from one and identity mark an origin that was
                        // recorded earlier, and they are left alone.
                        if (ItemModelData.originLocalScale.Equals(Vector3.one))
                        {
                            ItemModelData.originLocalScale = Root.transform.localScale;
                        }

                        if (ItemModelData.originQua.Equals(Quaternion.identity))
                        {
                            ItemModelData.originQua = Root.transform.localRotation;
                            ItemModelData.OriginRotation = ItemModelData.originQua.eulerAngles;
                        }
                    }

                    var eventArgs = new ModelEventArgs();
                    eventArgs.ImportType = ImportTypeEnum.Success;
                    // This is the loader's path. On the AssetLoader path from Create it is never
                    // set.
                    eventArgs.FilePath = info.filePath;
                    eventArgs.extData = ItemModelData.extData;
                    ModelEventManager.Instance.modelEventDlgImport.Raise(this, eventArgs);
                }
                catch (System.Exception)
                {
                    // Any exception in the steps above lands here. The partly set-up instance is
                    // destroyed, and an Abnormal event is raised instead of Success.
                    Debug.LogWarning("Model has been destroyed");
                    if (modelObject != null)
                    {
                        UnityEngine.Object.Destroy(modelObject);
                    }
                    var eventArgs = new ModelEventArgs();
                    eventArgs.ImportType = ImportTypeEnum.Abnormal;
                    eventArgs.FilePath = info.filePath;
                    eventArgs.extData = ItemModelData.extData;
                    ModelEventManager.Instance.modelEventDlgImport.Raise(this, eventArgs);
                }
            }
            else
            {
                // Also reached from Create's catch, where info.filePath is null.
                var eventArgs = new ModelEventArgs();
                eventArgs.ImportType = ImportTypeEnum.Fail;
                eventArgs.FilePath = info.filePath;
                eventArgs.extData = ItemModelData.extData;
                ModelEventManager.Instance.modelEventDlgImport.Raise(this, eventArgs);
                Debug.LogError(string.Format("ItemModel load model fail." + info.filePath));
            }
        }

        //Set game object layer.
        void SetLayer(Transform trans, int _layer)
        {
            // Depth-first: the node itself first, then each child's whole subtree.
            trans.gameObject.layer = _layer;

            for (int i = 0; i < trans.childCount; i++)
            {
                SetLayer(trans.GetChild(i), _layer);
            }
        }

        /// <summary>
        /// Adjust3D model rotation.
        /// </summary>
        /// <param name="trans">Trans.</param>
        void Adjust3DModelRotation(Transform trans)
        {
            // A null transform is ignored.
            if (trans != null)
            {
                //if canvasModel ,abandon adjust.
                if (trans.GetComponentInChildren<RectTransform>() != null)
                    return;
                // Turns the object 40 degrees about its local Y axis. UI-based models, meaning any
                // RectTransform on the object or below it, returned above.
                trans.Rotate(new Vector3(0, 40, 0));
            }
        }

        /// <summary>
        /// Adjust3DModel Scale of 3Dmodel.
        /// </summary>
        /// <param name="model">Model object.</param>
        public void Adjust3DModelScale(GameObject model)
        {
            // Sets up colliders for a model whose saved scale is kept. Root must exist; without it
            // the method only logs.
            if (Root == null)
            {
                Debug.LogError("ItemModel transModel is NULL, and create Model failure!");
                return;
            }
            // Models with renderers get box colliders from BoundsManager. Renderer-less models
            // that have a RectTransform get one flat collider instead.
            Renderer[] rs = model.GetComponentsInChildren<Renderer>();
            if (rs != null && rs.Length > 0)
            {
                BoxCollider box = BoundsManager.Instance.AddBoxCollider2GObjRecursive(model, model.transform.parent);
                ModelUtility.ResetModelShader(model);
                BoundsManager.Instance.AddBoxCollider2GObjRecursive(Root, Root.transform.parent);
            }
            else
            {
                RectTransform rect = model.GetComponent<RectTransform>();
                if (rect != null)
                {
                    // Existing child colliders are removed. Object.Destroy defers the removal to
                    // the end of the frame.
                    BoxCollider[] boxs = model.GetComponentsInChildren<BoxCollider>();
                    if (boxs != null)
                    {
                        for (int i = 0; i < boxs.Length; ++i)
                        {
                            UnityEngine.Object.Destroy(boxs[i]);
                        }
                    }
                    var reBox = Root.AddComponent<BoxCollider>();
                    // Depth is zero, so the collider is flat and as large as the rect: sizeDelta
                    // (400, 300) gives size (400, 300, 0).
                    Vector3 size = new Vector3(rect.sizeDelta.x, rect.sizeDelta.y, 0);
                    reBox.size = size;
                }
            }
        }

        /// <summary>
        /// Adjust3D model.
        /// </summary>
        /// <param name="model">Model object.</param>
        public void Adjust3DModel(GameObject model)
        {
            // Fits a model on first placement. In the renderer branch, the colliders come first
            // because the scale step reads the collider's size. Direction, scale, the stored scale
            // and position follow in that order.
            Renderer[] rs = model.GetComponentsInChildren<Renderer>();
            if (rs != null && rs.Length > 0)
            {
                // Target for the largest collider side, fed to ResetModelScaleByBoxCollider as its
                // size argument.
                float modelSize = 130.0f;  //preview modelSize
                BoxCollider box = BoundsManager.Instance.AddBoxCollider2GObjRecursive(model, model.transform.parent);
                ResetModelDirection(model);
                ResetModelScaleByBoxCollider(model, box, modelSize);
                // Once the fitted scale is stored, a later load of this data no longer sees one or
                // zero and takes the Adjust3DModelScale branch. The exception is a fit that gives
                // exactly 1.
                ItemModelData.LocalScale = model.transform.localScale;
                ResetModelPosByBoxCollider(model, box);
                ModelUtility.ResetModelShader(model);
            }
            else
            {
                RectTransform rect = model.GetComponent<RectTransform>();
                if (rect != null)
                {
                    // This branch reparents modelObject, not the model argument, and resets the
                    // rect to zero rotation, zero position and unit scale before sizing the
                    // collider.
                    modelObject.transform.SetParent(Root.transform);
                    rect.localRotation = Quaternion.Euler(Vector3.zero);
                    rect.localPosition = Vector3.zero;
                    rect.localScale = Vector3.one;
                    BoxCollider[] boxs = model.GetComponentsInChildren<BoxCollider>();
                    if (boxs != null)
                    {
                        for (int i = 0; i < boxs.Length; ++i)
                        {
                            UnityEngine.Object.Destroy(boxs[i]);
                        }
                    }
                    var reBox = Root.AddComponent<BoxCollider>();
                    Vector3 size = new Vector3(rect.sizeDelta.x, rect.sizeDelta.y, 0);
                    reBox.size = size;
                }
            }
        }

        void RemoveAnimation(GameObject model)
        {
            // DestroyImmediate removes each Animator at once rather than at the end of the frame.
            Animator[] animators = model.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
            {
                UnityEngine.Object.DestroyImmediate(animator);
            }
        }

        // * 重設置模型的方向
        void ResetModelDirection(GameObject gobj)
        {
            // Only the two listed types change the rotation. Every other model type keeps its
            // current one.
            switch (ItemModelData.modelType)//根據的具體模型類型予以不同的調整
            {
                //  * 教育库模型
                case ItemDataModel.ModelType.eduLibModel:
                    gobj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    break;
                //  * VRLife模型
                case ItemDataModel.ModelType.VRLifeModel:
                    gobj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    break;
            }
        }
        // * 重設置模型的縮放比
        void ResetModelScaleByBoxCollider(GameObject gobj, BoxCollider boxCollider, float size)
        {
            // The collider's size is converted to world size with the object's lossy scale, and
            // the largest side sets the ratio to the target size.
            Vector3 globalModelScale = gobj.transform.lossyScale;
            Vector3 newSize = new Vector3(boxCollider.size.x * globalModelScale.x, boxCollider.size.y * globalModelScale.x, boxCollider.size.z * globalModelScale.x);
            float maxS = Mathf.Max(newSize.x, newSize.y, newSize.z);
            // A largest side of zero divides by 1, so the ratio becomes the size itself (130 from
            // Adjust3DModel) rather than infinity.
            float scaleRatio = size / (maxS == 0 ? 1 : maxS);
            // s averages, over the three axes, the ratio times world scale divided by Root's local
            // scale. Example: collider size (1, 2, 1) and world and local scale (2, 2, 2) give
            // sides (2, 4, 2). The largest is 4, so the ratio is 130 / 4 = 32.5. Each axis term is
            // 32.5 · 2 / 2, so s = 32.5, applied uniformly.
            float s = (scaleRatio * globalModelScale.x / Root.transform.localScale.x + scaleRatio * globalModelScale.y / Root.transform.localScale.y + scaleRatio * globalModelScale.z / Root.transform.localScale.z) / 3;
            gobj.transform.localScale = new Vector3(s, s, s);
        }

        /// 檢測模型位置不正確的話需要調整一下模型的位置
        void ResetModelPosByBoxCollider(GameObject gObj, BoxCollider boxCollider)
        {
            // The collider argument is not read. The object is simply moved to its parent's
            // origin.
            gObj.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Create the 3DModel.
        /// </summary>
        /// <param name="parent">Parent Object.</param>
        public override void Create(GameObject parent)
        {
            // base.Create runs first. Root is built here only if it is still null, using Data's
            // saved local position, rotation and scale.
            base.Create(parent);

            try
            {
                if (Root == null)
                {
                    Root = new GameObject(ROOT_NAME);
                    if (parent != null)
                    {
                        Root.transform.SetParent(parent.transform, false);
                    }
                    Root.transform.localPosition = Data.LocalPosition;
                    Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
                    Root.transform.localScale = Data.LocalScale;
                }


                // StartImport, with the total count, is raised only for a non-empty path whose
                // modelProgres is YES.
                if (!string.IsNullOrEmpty(ItemModelData.AbsolutePath) && ItemModelData.modelProgres == ItemDataModel.ModelProgres.YES)
                {
                    //加入此句话是为了触发此事件时，让其他的ItemModel也接收的此事件，可能可以被PopUpMessageBox代替
                    ModelEventArgs msgEvent3DImport = new ModelEventArgs();
                    msgEvent3DImport.ImportType = ImportTypeEnum.StartImport; ;
                    msgEvent3DImport.nTotalNum = ItemModelData.nTotalNum;
                    ModelEventManager.Instance.modelEventDlgImport.Raise(this, msgEvent3DImport);
                }

                if (ItemModelData.modelType == ItemDataModel.ModelType.boutique)
                {
                    // For a boutique item the path is a folder. Each file whose name contains
                    // ".exe" sets _processName to the name with that text removed, so the last
                    // such file listed wins. _fileName ends up as the last file listed.
                    _filePath = ItemModelData.AbsolutePath;
                    if (Directory.Exists(_filePath))
                    {
                        DirectoryInfo dir = new DirectoryInfo(_filePath);
                        FileInfo[] fileinfo = dir.GetFiles();
                        for (int i = 0; i < fileinfo.Length; i++)
                        {
                            _fileName = fileinfo[i].Name;
                            if (_fileName.Contains(".exe"))
                            {
                                _processName = _fileName.Replace(".exe", string.Empty);
                            }
                        }
                    }
                    else
                    {
                        // A missing folder is only logged; the image and collider below are still
                        // built.
                        UnityEngine.Debug.LogError("Boutique Model Path invalid");
                    }

                    //Load Img with no 3dmodel
                    Root.AddComponent<RectTransform>();
                    (Root.transform as RectTransform).sizeDelta = new Vector2(Data.Width, Data.Height);
                    // No load runs for this type, so OnLoadModelComplete is not called and no
                    // completion event follows. The preview texture is shown only when one was
                    // given.
                    RawImage image = Root.AddComponent<RawImage>();
                    if (_previewImage != null)
                    {
                        image.texture = _previewImage;
                    }

                    // Zero depth, matching the image: width 200 and height 100 give size (200,
                    // 100, 0).
                    BoxCollider boxCollider = Root.AddComponent<BoxCollider>();
                    boxCollider.size = new Vector3(Data.Width, Data.Height, 0);
                }
                else
                {
                    // The extension is taken without its dot and lower-cased, so "Car.FBX" gives
                    // "fbx". An empty result, or one not in listModelFileExtensions, sends the
                    // path to ThreedModelLoader.
                    string extension = System.IO.Path.GetExtension(ItemModelData.AbsolutePath);
                    extension = extension.Substring(extension.IndexOf(".") + 1).ToLower();
                    if (!string.IsNullOrEmpty(extension) && listModelFileExtensions.Contains(extension))
                    {
                        // Listed formats load synchronously inside this call, with animations set
                        // to play automatically.
                        AssetLoaderOptions options = AssetLoaderOptions.CreateInstance();
                        options.AutoPlayAnimations = true;
                        using (var assetLoader = new AssetLoader())
                        {
                            if (extension == "fbx")
                            {
                                // FBX files are imported at 0.01 scale.
                                options.Scale = 0.01f;
                            }
                            var loadedObject = assetLoader.LoadFromFileWithTextures(ItemModelData.AbsolutePath, options);
                            loadedObject.transform.SetParent(Root.transform, false);
                            // The completion handler is called directly with a success record that
                            // has no file path.
                            ModelLoadInfo info = new ModelLoadInfo();
                            info.loadSuccess = true;
                            info.mainAsset = loadedObject;
                            OnLoadModelComplete(info);
                        }
                    }
                    else
                    {
                        LoadModelAsset();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception above is logged, including one from the synchronous loader. It is
                // then reported as a failed load, which raises the Fail event.
                Debug.LogError(ex);
                ModelLoadInfo info = new ModelLoadInfo();
                info.loadSuccess = false;
                OnLoadModelComplete(info);
            }
        }

        public void EnableModel(bool enable)
        {
            // Does nothing until a load has produced an instance.
            if (modelObject != null)
            {
                modelObject.SetActive(enable);
            }
        }

        void ChangeLayerRecursively(Transform trans, string layername)
        {
            // The layer name is resolved through LayerMask.NameToLayer for every object in the
            // subtree.
            trans.gameObject.layer = LayerMask.NameToLayer(layername);
            for (int j = 0; j < trans.childCount; j++)
            {
                Transform childTrans = trans.GetChild(j);
                childTrans.gameObject.layer = LayerMask.NameToLayer(layername);
                ChangeLayerRecursively(childTrans, layername);
            }
        }

        /// <summary>
        /// Check whether the file type is supported.
        /// </summary>
        /// <returns></returns>
        public static bool CheckIsExtendFile(string filePath)
        {
            // Uses the same extension rule as Create, without loading anything. "a/b.Obj" gives
            // "obj", which is listed, so the result is true. A path with no extension gives false.
            bool _result = false;
            string extension = System.IO.Path.GetExtension(filePath);
            extension = extension.Substring(extension.IndexOf(".") + 1).ToLower();
            if (!string.IsNullOrEmpty(extension) && listModelFileExtensions.Contains(extension))
            {
                _result = true;
            }
            return _result;
        }
    } // ItemModel class.

    internal class ModelUtility
    {
        public static void ResetModelShader(GameObject gobj)
        {
        }
    }
} // PriviZo namespace.
