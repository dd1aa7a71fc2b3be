/*
 * Drives interactive cropping of a UI image item through a stencil mask built from an SVG shape.
 * UpdateCut removes any earlier mask through RecoverImage and rebuilds the shape from the cut
 * data. It then applies mode, proportion and size in a fixed order, and on the first call of a cut
 * session puts the image into a dimmed editing state with input moved to the shape. FinishCut
 * fills the shape with the image texture, scaled and offset to the cut rectangle, and hides the
 * raw image; RecoverImage reverses a cut by restoring the material captured in the constructor,
 * moving frame objects back and destroying the mask and any clone. The cloned ItemImgCutData is
 * the shared state that every step reads and writes, and mask and image get the same stencil value
 * from the image's sibling index.
 */
using System;
using System.Collections.Generic;
using BasicOperation;
using PriviZo.ShapeComponent;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using UnityEngine;
using UnityEngine.UI;
namespace PriviZo.ItemCut
{
    /// <summary>
    /// Holds one item's cut session: a private copy of its cut data, the mask shape, the raw image,
    /// its original material and frame objects, and the last applied mode, size and proportion used
    /// to detect changes between UpdateCut calls.
    /// </summary>
    public class ImageCutInstance
    {
        /// <summary>
        /// Chooses the sizing path: only 0 lets RefreshCutSizeByProportion resize the cut area by
        /// ratio, and 2 makes the first UpdateCut of a session check the minimum screen size.
        /// </summary>
        public int operateType;
        /// <summary>
        /// 是否首次剪切
        /// </summary>
        public bool isFirstCut;
        /// <summary>
        /// Minimum on-screen width and height of the cut shape; LimitCutShapeSize flags anything
        /// smaller in either dimension, e.g. a 25 x 40 shape fails on width.
        /// </summary>
        public float cutLimitWidth = 30;
        public float cutLimitHeight = 30;
        /// <summary>
        /// 盒子颜色
        /// </summary>
        public Color selectionBoxLineColor = Color.blue;
        /// <summary>
        /// 盒子显示样式
        /// </summary>
        public ObjectSelectionBoxStyle selectionBoxStyle = ObjectSelectionBoxStyle.ROUNDED_WIRE_FRAME;
        /// <summary>
        /// imageBoxcollider
        /// </summary>
        public BoxCollider imgBoxCollider;
        
        /// <summary>
        /// Mode applied by the previous UpdateCutMode; RefreshCutMode reads it before it is
        /// overwritten to detect a switch out of ByShape.
        /// </summary>
        private ImageCutMode _curCutMode;
        /// <summary>
        /// Last size pushed to the shape; written by the sizing methods and UpdateCutShape.
        /// </summary>
        private Vector2 _curSize;
        /// <summary>
        /// Last applied proportion; None makes the next non-None proportion count as a change in
        /// UpdateCutProportion.
        /// </summary>
        private CutProportionType _curProportionType = CutProportionType.None;

        /// <summary>
        /// Private copy made in the constructor, so edits here do not touch the caller's
        /// ItemImgCutData object.
        /// </summary>
        private ItemImgCutData _cutData;

        /// <summary>
        /// Second shape filled with the same texture, built by CreateCloneImage and sized by
        /// RefreshCloneImage; its transform is kept in _transCloneImage.
        /// </summary>
        private CutItemShape2D _cloneImg;

        /// <summary>
        /// The mask shape; its root is a child of the image transform and is destroyed and
        /// recreated by each UpdateCut.
        /// </summary>
        private CutItemShape2D _cutShape;

        private BoxCollider _shapeBoxCollider;

        private Graphic _itemRawImg;

        private SVGImage _shapeSvgImg;

        /// <summary>
        /// Frame child of the image; moved under the mask while cutting and back under the image by
        /// RecoverImage.
        /// </summary>
        private GameObject _frameGo;

        private GameObject _framePreviewGo;

        /// <summary>
        /// Material the raw image had when this instance was built; RebackRawImageCutImage puts it
        /// back to undo the stencil materials.
        /// </summary>
        private Material _itemImageMat;

        protected Transform _transCloneImage;
        /// <summary>
        /// Clones the passed data and records the raw image's current material so a later
        /// RecoverImage can restore it.
        /// </summary>
        public ImageCutInstance(ItemImgCutData itemCutData)
        {
            CutData = itemCutData.Clone();
            if (itemCutData.TransModel != null)
            {
                _itemImageMat = itemCutData.TransModel.GetComponent<RawImage>().material;
            }
        }

        public ItemImgCutData CutData
        {
            get { return _cutData; }
            set { _cutData = value; }
        }

        public CutItemShape2D CutShape
        {
            get { return _cutShape; }
            set { _cutShape = value; }
        }

        /// <summary>
        /// Builds a new instance from the current cut data, which the constructor clones again, and
        /// shares the same mask shape, material and collider references; fields not assigned here,
        /// such as operateType and the frame objects, keep their defaults in the copy.
        /// </summary>
        public ImageCutInstance Clone()
        {
            var newIns = new ImageCutInstance(this.CutData);
            newIns._cutShape = this._cutShape;

            if (_itemImageMat != null)
            {
                // Overrides the material the constructor read from the transform with the one this
                // instance captured first, so the copy restores the same original material.
                newIns._itemImageMat = this._itemImageMat;
            }

            newIns.isFirstCut = this.isFirstCut;
            newIns.selectionBoxLineColor = this.selectionBoxLineColor;
            newIns.selectionBoxStyle = this.selectionBoxStyle;
            newIns.imgBoxCollider = this.imgBoxCollider;

            return newIns;
        }

        /// <summary>
        /// 更新剪切对象
        /// </summary>
        public bool UpdateCut()
        {
            // Without an image transform nothing can be masked, so the call reports no change.
            if (_cutData.TransModel == null)
            {
                UnityEngine.Debug.Log("## Uni Output ## module:ItmeCutPlugin cls:ImageCutInstance func:UpdateCut info: _cutData.TransModel is null ");
                return false;

            }
            // The cut is laid out with the image unrotated; FinishCut restores ImgoriginLocalRot
            // afterwards.
            if (_cutData.TransModel.localRotation != Quaternion.identity)
            {
                _cutData.TransModel.localRotation = Quaternion.Euler(0,0, 0);
            }
            // Both are cleared on every call, so UpdateCutShape always takes the CreateSvgImage
            // path and the mask is created again; a mask left by an earlier call is taken off first.
            RecoverImage();
            // Cleared so InitCut fetches the raw image and shape parts afresh for the new mask.
            _itemRawImg = null;
            _cutShape = null;
            // Order matters: the mode step may rewrite CutShapeId and CutProportion, the shape
            // step builds _cutShape that both sizing steps resize, and the proportion step must
            // see the proportion the mode step chose. Every call passes _cutData itself, so each
            // step reads and stores the same object.
            var isModeChange = UpdateCutMode(_cutData);
            var isShapeIdChange = UpdateCutShape(_cutData);
            var isProportionChange = UpdateCutProportion(_cutData);
            var isSizerefreshed = RefreshCutSizeByProportion();
            var isSizeChange = UpdateCutSizeAndPos(_cutData);

            // IsCutting marks an open session; only the first UpdateCut of a session dims the
            // image, moves input to the shape and, for operateType 2, checks the minimum size.
            if (!_cutData.IsCutting)
            {
                //首次剪切的时候需要对图形裁剪对象以及限制范围进行特殊处理
                InitCut();
                if (operateType == 2)
                {
                    LimitCutShapeSize();
                }
                _cutData.IsCutting = true;
            }
            // UpdateCutMode and UpdateCutShape always return true, so any call that gets past the
            // transform check returns true.
            if (isModeChange || isShapeIdChange || isProportionChange || isSizerefreshed|| isSizeChange)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 确认剪切
        /// </summary>
        public void FinishCut()
        {
            // InitCut sets this during a session; it is fetched again when FinishCut runs without
            // it.
            if (_itemRawImg == null)
            {
                _itemRawImg = _cutData.TransModel.GetComponent<RawImage>();
            }

            // A fresh stencil material replaces the dimmed editing one, and its _Stencil value,
            // sibling index + 1, matches the one InitCut wrote to the mask.
            _itemRawImg.material = new Material(ItemCutAssetLoader.StencilObjectMat);
            _itemRawImg.material.SetFloat("_Stencil", _itemRawImg.transform.GetSiblingIndex() + 1);

            // Closes the session, so the next UpdateCut runs InitCut again.
            _cutData.IsCutting = false;
            _cutData.IsCutted = true;
            // In InProportion mode the image size takes the shape's size, e.g. a 400 x 300 shape
            // makes ImgWidth 400 and ImgHeight 300, and RefreshCutSizeByProportion(true) copies
            // that into CutSize when operateType is 0.
            if (_cutShape != null && _cutShape.Root.transform != null)
            {
                //使图片大小等于裁剪区域的大小
                if (_cutData.CutMode == ImageCutMode.InProportion)
                {
                    var cutShapeRectTrans = _cutShape.Root.transform as RectTransform;
                    if (cutShapeRectTrans != null)
                    {
                        this._cutData.ImgWidth = cutShapeRectTrans.sizeDelta.x;
                        this._cutData.ImgHeight = cutShapeRectTrans.sizeDelta.y;
                        this.RefreshCutSizeByProportion(true);
                        // LocalPos is set to the shape's current position so UpdateCutSizeAndPos
                        // keeps the shape where the user left it.
                        this._cutData.LocalPos = cutShapeRectTrans.localPosition;
                        UpdateCutSizeAndPos(this._cutData);
                    }
                }
            }
            // Fills the shape with the image texture before the raw image is hidden below, so the
            // shape becomes what is shown.
            UpdateCutTexture();
            // SetParent appends the transform as the last child, so leaving the image and
            // returning makes the mask its last child while keeping its world position.
            _cutShape.Root.transform.SetParent(_cutData.TransModel.parent);
            
            _cutShape.Root.transform.SetParent(_cutData.TransModel);
            _cutData.TransModel.localRotation = Quaternion.Euler(_cutData.ImgoriginLocalRot);
            if (_cutData.IsFrameExist)
            {
                SetFrameState();
            }

            // The raw image is hidden; the texture-filled shape now shows the cut result.
            _itemRawImg.enabled = false;
        }

        /// <summary>
        /// 设置相框的显示状态
        /// </summary>
        /// <param name="isShow"></param>
        public void SetFrameState(bool isShow = true)
        {
            // Frames are looked up only for IMAGE and BACKIMAGE content, so other types are
            // skipped.
            if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
            {
                if (_frameGo)
                {
                    _frameGo.SetActive(isShow);
                }
                else
                {
                    UnityEngine.Debug.Log("## Uni Output Yao ## cls:ImageCutoInstance func:SetFrameState info: _frameGo is null!! ");
                }
            }
        }

        /// <summary>
        /// 更新裁剪图形的贴图
        /// </summary>
        public void UpdateCutTexture()
        {
            // Only a RawImage whose texture is a Texture2D can fill the shape; any other case
            // leaves the shape untouched.
            Texture2D imageTex = null;
            if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
            {
                if (_itemRawImg != null)
                {
                    imageTex = (_itemRawImg as RawImage)?.texture as Texture2D;
                }
            }
            if (imageTex == null || _cutShape.Root.transform == null)
            {
                return;
            }
            // The shape's property is edited and applied back through OnUpdateProperty to switch
            // its fill to the texture.
            var property = _cutShape.ModifyProperty;
            property.FillProperty.FillData.FillType = FillType.FillTexture;
            property.FillProperty.FillData.fillTex = imageTex;
            _cutShape.OnUpdateProperty(property);
            // The fill shows the whole texture until this scale and offset pick out the cut
            // rectangle.
            this.SetCutTextureArea(imageTex);
        }

        /// <summary>
        /// 撤回被剪切的图片
        /// </summary>
        public void RecoverImage()
        {
            // Undoes a cut; if any early check fails the IsCutted and IsCutting flags are left as
            // they were.
            if (_cutData == null || _cutData.TransModel == null)
            {
                return;
            }

            // The mask is found by its name under the image transform; without it no cut is
            // applied and nothing is undone.
            var shapeGameobj = CutData.TransModel.Find("Shape2D=" + CutData.ItemId);
            if (shapeGameobj == null)
            {
                return;
            }

            //关闭Shape裁剪对象上面的boxcollider
            if (!CloseTheBoxColliderofShape(shapeGameobj))
            {
                return;
            }

            //Image元素恢复
            if (!RebackRawImageCutImage())
            {
                return;
            }

            // Frames must leave the mask before it is destroyed, since DestroyImmediate also
            // destroys its children.
            if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
            {
                //frame
                _frameGo = _cutData.TransModel.gameObject.FindDeepChild("frame", true)?.gameObject;
                if (_frameGo != null)
                {
                    _frameGo.transform.SetParent(_cutData.TransModel, false);
                }
                _framePreviewGo = _cutData.TransModel.gameObject.FindDeepChild("frame_preview", true)?.gameObject;
                if (_framePreviewGo != null)
                {
                    _framePreviewGo.transform.SetParent(_cutData.TransModel, false);
                }

            }

            //删除遮罩
            if (_cutShape != null && _cutShape.Root != null)
            {
                // Destroys the tracked mask root, or otherwise the one found by name, so a mask
                // from a lost reference is also removed.
                UnityEngine.Object.DestroyImmediate(_cutShape.Root);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(shapeGameobj.gameObject);
            }

            // The clone sits under the image's parent; when this instance has no reference to it,
            // it is found there by the name CreateCloneImage gives it.
            if (_cloneImg != null && _transCloneImage != null)
            {
                UnityEngine.Object.DestroyImmediate(_transCloneImage.gameObject);
                _cloneImg = null;
                _transCloneImage = null;
            }
            else if (_cutData.TransModel.parent.gameObject != null)
            {
                var itemImageMaskGO = _cutData.TransModel.parent.gameObject.FindDeepChild("ItemImageClone" + CutData.ItemId, true)?.gameObject;
                if (itemImageMaskGO != null)
                {
                    UnityEngine.Object.DestroyImmediate(itemImageMaskGO);
                }
                _cloneImg = null;
                _transCloneImage = null;
            }
            // Both flags are cleared only after every part of the cut has been removed.
            _cutData.IsCutted = false;
            _cutData.IsCutting = false;
        }

        /// <summary>
        /// Shrinks the image rect to the cut shape and moves it by the shape's offset, then zeroes
        /// the shape's local position. For example an image with a 400 x 300 shape at anchored
        /// (100, 50) becomes 400 x 300 and shifts by (100, 50), and the cut data records the new
        /// sizes and position.
        /// </summary>
        public void UpadateImagePosition(bool isRedo = false)
        {
            // The mask's parent is the image transform, so it is the rect that gets resized.
            var parentTransform = _cutShape.Root.transform.parent;
            if (parentTransform != null && parentTransform is RectTransform)
            {
                //更新itemImage的宽度
                var itemImageRectTransform = parentTransform as RectTransform;
                if (_cutShape.Root.transform is RectTransform)
                {
                    var shapeRectTransform = _cutShape.Root.transform as RectTransform;
                    itemImageRectTransform.sizeDelta = shapeRectTransform.sizeDelta;
                    itemImageRectTransform.anchoredPosition += shapeRectTransform.anchoredPosition;
                    _cutData.CutSize = shapeRectTransform.sizeDelta;
                    _cutData.ImgSizeData = itemImageRectTransform.sizeDelta;
                    _cutData.ImgWidth = shapeRectTransform.sizeDelta.x;
                    _cutData.ImgHeight = shapeRectTransform.sizeDelta.y;
                    _cutShape.Width = shapeRectTransform.sizeDelta.x;
                    _cutShape.Height = shapeRectTransform.sizeDelta.y;
                    _cutData.ImgLocalPosition = itemImageRectTransform.localPosition;
                }

            }

            // Runs even when no RectTransform was found, so the shape always ends at its parent's
            // origin.
            _cutShape.Root.transform.localPosition = Vector3.zero;
        }

        public void RebackOriImagePosition()
        {
            if (_cutData != null)
            {
                // Puts the image rect back to the size and anchored position stored as the
                // originals in the cut data.
                if (_cutData.TransModel != null)
                {
                    (_cutData.TransModel as RectTransform).sizeDelta = _cutData.ImgOriSizeData;
                    (_cutData.TransModel as RectTransform).anchoredPosition = _cutData.ImgoriginLocalPosition;
                }
            }
        }

        /// <summary>
        /// 开始剪切之前初始化
        /// </summary>
        private void InitCut()
        {
            //获取相关对象
            if (_itemRawImg == null)
            {
                // Only image content has a RawImage; for other types it stays null.
                if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
                {
                    _itemRawImg = _cutData.TransModel.GetComponent<RawImage>();
                }
                // The image and mask colliders are kept so input can be switched between them
                // during and after the session.
                imgBoxCollider = _cutData.TransModel.GetComponent<BoxCollider>();
                _shapeBoxCollider = _cutShape.Root.transform.GetComponent<BoxCollider>();
                _shapeSvgImg = _cutShape.Root.transform.GetComponentInChildren<SVGImageContent>();
                // ImageCutMask is given the cut data and shape it works on.
                _cutShape.Root.transform.GetOrAddComponent<ImageCutMask>()?.Init(_cutData, _cutShape);
                if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
                {
                    //frame
                    _frameGo = _cutData.TransModel.gameObject.FindDeepChild("frame", true)?.gameObject;
                    _framePreviewGo = _cutData.TransModel.gameObject.FindDeepChild("frame_preview", true)?.gameObject;
                    // Moves frames under the mask while keeping their local values, so they follow
                    // the mask during editing.
                    _frameGo?.transform.SetParent(_cutShape.Root.transform,false);
                    _framePreviewGo?.transform.SetParent(_cutShape.Root.transform,false);
                }
            }

            // Mask and image get the same _Stencil value from the image's sibling index plus one,
            // so the value is at least 1 even when the image is the first child.
            _shapeSvgImg.material =new Material(ItemCutAssetLoader.StencilMaskShader);
            _shapeSvgImg.material.SetFloat("_Stencil", _itemRawImg.transform.GetSiblingIndex() + 1);

            _itemRawImg.material = new Material(ItemCutAssetLoader.StencilObjectMat);
            _itemRawImg.material.SetFloat("_Stencil", _itemRawImg.transform.GetSiblingIndex() + 1);

            // Shows the raw image dimmed through _bwBlend and _Alph during editing; FinishCut
            // replaces this material with a fresh one without these values.
            _itemRawImg.enabled = true;
            _itemRawImg.material.SetFloat("_bwBlend", 0.6f);
            _itemRawImg.material.SetFloat("_Alph", 0.4f);
            // Input goes to the mask while cutting; LimitCutShapeSize may re-enable the image
            // collider for a shape that is too small.
            imgBoxCollider.enabled = false;
            _shapeBoxCollider.enabled = true;
            // The mask starts unrotated, matching the image's rotation reset in UpdateCut.
            _cutShape.Root.transform.localRotation = Quaternion.identity;

            if (_cutData.IsFrameExist)
            {
                SetFrameState(false);
            }
        }

        /// <summary>
        /// 恢复Image元素
        /// </summary>
        private bool RebackRawImageCutImage()
        {
            // Looks up the RawImage when it is not cached; a missing transform or RawImage stops
            // RecoverImage.
            if (_itemRawImg == null)
            {
                if (CutData.TransModel == null)
                {
                    UnityEngine.Debug.Log(string.Format("## Uni Output ## module:ItemCutPlugin cls:ImageCutInstance func:CloseTheBoxColliderofShape info: Current Image transform is null"));
                    return false;
                }
                this._itemRawImg = CutData.TransModel.GetComponent<RawImage>();
            }

            if (_itemRawImg != null)
            {
                // Restores the material from construction and shows the image that FinishCut hid.
                _itemRawImg.material = _itemImageMat;
                _itemRawImg.enabled = true;
            }
            else
            {
                UnityEngine.Debug.Log(string.Format("## Uni Output ## module:ItemCutPlugin cls:ImageCutInstance func:CloseTheBoxColliderofShape info:The Rawimage of current Image is null"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 关闭Shape裁剪对象上面的boxcollider
        /// </summary>
        /// <param name="shapeGameobj"></param>
        private bool CloseTheBoxColliderofShape(Transform shapeGameobj)
        {
            // A collider from a destroyed mask compares equal to null in Unity, so it is fetched
            // again from the found mask.
            if (_shapeBoxCollider == null)
            {
                _shapeBoxCollider = shapeGameobj.GetComponent<BoxCollider>();
            }
            if (_shapeBoxCollider != null)
            {
                _shapeBoxCollider.enabled = false;
            }
            else
            {
                UnityEngine.Debug.Log(string.Format("## Uni Output ## module:ItemCutPlugin cls:ImageCutInstance func:CloseTheBoxColliderofShape info:The boxcollider of current shape is null"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算裁剪区域的大小
        /// </summary>
        Rect CaculateCutAreaOfTexture()
        {
            //计算在整个Image控件中的显示开始点位和大小
            var shapeRectTransform = _cutShape.Root.transform as RectTransform;

            // Also stores the shape's anchored position in LocalPos, so callers update the cut
            // data as a side effect.
            this._cutData.LocalPos = new Vector3(shapeRectTransform.anchoredPosition.x, shapeRectTransform.anchoredPosition.y, 0);
            Vector2 cutPos = _cutData.LocalPos;
            Vector2 cutSize = shapeRectTransform.sizeDelta;
            var imageRectTransform = _cutData.TransModel as RectTransform;

            // Converts the centre-based shape position into an offset from the image rect's
            // bottom-left corner. With a 800 x 600 image and a 400 x 300 shape at (100, 50): posX
            // = 400 + 100 - 200 = 300 and posY = 300 + 50 - 150 = 200.
            var posX = imageRectTransform.sizeDelta.x * 0.5f + cutPos.x - cutSize.x * 0.5f;
            var posY = imageRectTransform.sizeDelta.y * 0.5f + cutPos.y - cutSize.y * 0.5f;
            Vector2 pos = new Vector2(posX, posY);
            Texture2D imageTex = null;
            if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
            {
                imageTex = (_itemRawImg as RawImage).texture as Texture2D;
            }

            if (imageTex != null)
            {
                var w = imageTex.width;
                var h = imageTex.height;
                // Scales rect units to texture pixels; with a 1600 x 1200 texture the example
                // gives Rect(600, 400, 800, 600).
                int x = (int)(w * pos.x / imageRectTransform.sizeDelta.x);
                int y = (int)(h * pos.y / imageRectTransform.sizeDelta.y);
                int width = (int)(w * cutSize.x / imageRectTransform.sizeDelta.x);
                int height = (int)(h * cutSize.y / imageRectTransform.sizeDelta.y);
                var area = new Rect(x, y, width, height);
                return area;
            }

            return default(Rect);
        }

        /// <summary>
        /// 获取裁剪Image的指定区域贴图
        /// </summary>
        private Texture2D GetCutTexture()
        {
            // Copies the cut rectangle into a new texture; GetPixels needs a readable texture.
            Texture2D imageTex = null;
            if (_cutData.ContentType == ItemContentType.IMAGE || _cutData.ContentType == ItemContentType.BACKIMAGE)
            {
                imageTex = (_itemRawImg as RawImage).texture as Texture2D;
            }

            if (imageTex != null)
            {
                var area = this.CaculateCutAreaOfTexture();
                //禁止传入负数
                area.x = area.x < 0 ? 0 : area.x;
                // Negative corners are moved to 0 and widths cut so the rectangle does not run
                // past the texture's right or top edge.
                area.y = area.y < 0 ? 0 : area.y;
                if (area.x + area.width > imageTex.width)
                {
                    area.width = imageTex.width - area.x;
                }

                if (area.y + area.height > imageTex.height)
                {
                    area.height = imageTex.height - area.y;
                }

                // The clamped rectangle sets the size of the new texture that receives the copied
                // pixels.
                var outputTexture = new Texture2D((int)area.width, (int)area.height);
                outputTexture.SetPixels(imageTex.GetPixels((int)area.x, (int)area.y, (int)area.width, (int)area.height));
                outputTexture.Apply();
                return outputTexture;
            }

            return null;
        }

        /// <summary>
        /// 设置需要裁剪的区域 
        /// </summary>
        private void SetCutTextureArea(Texture2D imageTex)
        {
            // Turns the clamped pixel rectangle into UV scale and offset; the example above gives
            // scale (0.5, 0.5) and offset (0.375, 0.333).
            if (imageTex != null)
            {
                var area = this.CaculateCutAreaOfTexture();
                //禁止传入负数
                area.x = area.x < 0 ? 0 : area.x;
                area.y = area.y < 0 ? 0 : area.y;
                if (area.x + area.width > imageTex.width)
                {
                    area.width = imageTex.width - area.x;
                }

                if (area.y + area.height > imageTex.height)
                {
                    area.height = imageTex.height - area.y;
                }
                // The null-conditional calls skip this when the mask image or its material is
                // missing.
                _shapeSvgImg?.material?.SetTextureScale("_MainTex", new Vector2(area.width / imageTex.width,area.height/ imageTex.height));
                _shapeSvgImg?.material?.SetTextureOffset("_MainTex", new Vector2(area.x / imageTex.width,area.y/ imageTex.height));
            }
        }


        /// <summary>
        /// RefreshCutMode runs before _curCutMode is updated so it can compare against the previous
        /// mode.
        /// </summary>
        bool UpdateCutMode(ItemImgCutData data)
        {
            RefreshCutMode(data.CutMode);
            _curCutMode = data.CutMode;
            //存储数据
            _cutData.CutMode = data.CutMode;
            return true;
        }

        /// <summary>
        /// Adjusts shape and proportion for the new mode; modes not listed change nothing.
        /// </summary>
        void RefreshCutMode(ImageCutMode mode)
        {
            switch (mode)
            {
                default:
                    return;
                case ImageCutMode.Free: //自由裁切
                    // _curCutMode still holds the previous mode here, so this ByShape test
                    // matches a switch away from shape mode.
                    if (this._curCutMode == ImageCutMode.ByShape)
                    {
                        // Leaving shape mode returns to a rectangle at the original image ratio,
                        // and resetting _curProportionType makes UpdateCutProportion treat the
                        // ratio as new.
                        this._cutData.CutShapeId = CutShapeBasicType.rectangle;
                        this._cutData.CutProportion = CutProportionType.InOriginImage;
                        this._curProportionType = CutProportionType.None;
                    }
                    break;
                // Shape mode always uses a square cut area; the reset makes UpdateCutProportion
                // report the change.
                case ImageCutMode.ByShape: //依图形裁切
                    this._cutData.CutProportion = CutProportionType.InOneByOne;
                    this._curProportionType = CutProportionType.None;
                    break;
                // Entering proportion mode from shape mode swaps the shape for a rectangle and
                // keeps the proportion.
                case ImageCutMode.InProportion: //按比例裁切
                    {
                        if (this._curCutMode == ImageCutMode.ByShape)
                        {
                            this._cutData.CutShapeId = CutShapeBasicType.rectangle;
                        }
                    }
                    break;
            }
        }

        //UpdateSizeAndPos
        bool UpdateCutSizeAndPos(ItemImgCutData data)
        {
            // Syncs localPosition with the anchored position so the comparison below uses the
            // shape's actual UI offset.
            _cutShape.Root.transform.localPosition = (_cutShape.Root.transform.transform as RectTransform).anchoredPosition3D;
            // Reports no change when size and x/y position already match the data within float
            // tolerance.
            if (Mathf.Approximately(_cutShape.Width, data.CutSize.x) &&
                Mathf.Approximately(_cutShape.Height, data.CutSize.y) &&
                Mathf.Approximately(_cutShape.Root.transform.localPosition.x, data.LocalPos.x) &&
                Mathf.Approximately(_cutShape.Root.transform.localPosition.y, data.LocalPos.y))
            {
                return false;
            }
            // Applies the new size through ResetSize, then sets both the anchored and local
            // position to LocalPos.
            _curSize = data.CutSize;
            _cutShape.Width = _curSize.x;
            _cutShape.Height = _curSize.y;
            _cutShape.ResetSize();
            //修改localpostion相关
            (_cutShape.Root.transform as RectTransform).anchoredPosition3D = data.LocalPos;
            _cutShape.Root.transform.localPosition = data.LocalPos;
            //存储数据
            _cutData.CutSize = data.CutSize;
            _cutData.LocalPos = data.LocalPos;
            return true;
        }


        /// <summary>
        /// Reports whether the proportion changed in a way that needs a resize.
        /// </summary>
        bool UpdateCutProportion(ItemImgCutData data)
        {
            // Same proportion as last time: nothing to do.
            if (this._curProportionType == data.CutProportion)
            {
                return false;
            }

            // A switch to None is stored but reported as no change, so no resize follows.
            if (this._curProportionType != CutProportionType.None && data.CutProportion == CutProportionType.None)
            {
                this._curProportionType = data.CutProportion;
                //存储数据
                this._cutData.CutProportion = this._curProportionType;
                return false;
            }

            // Any other new value, e.g. None to InFourByThree, is stored and reported as a change.
            this._curProportionType = data.CutProportion;
            //存储数据
            this._cutData.CutProportion = this._curProportionType;
            return true;
        }

        /// <summary>
        /// 根据比例刷新裁剪区域大小
        /// </summary>
        bool RefreshCutSizeByProportion(bool isConfirm = false)
        {
            // Outside operateType 0 only the remembered size is synced and the cut area is not
            // resized.
            if (operateType != 0)
            {
                _curSize = this._cutData.CutSize;
                return false;
            }
            // -1 marks "no ratio"; it stays -1 outside InProportion mode or for an unknown
            // proportion, and the method returns false.
            float ratio = -1;
            if (this.CutData.CutMode == ImageCutMode.InProportion)
            {
                switch (this.CutData.CutProportion)
                {
                    case CutProportionType.InOriginImage:
                        ratio = this.CutData.ImgoriginWidth / this.CutData.ImgoriginHeight;
                        break;
                    case CutProportionType.InOneByOne:
                        ratio = 1;
                        break;
                    case CutProportionType.InFourByThree:
                        ratio = 4.0f / 3.0f;
                        break;
                    case CutProportionType.InSixteenByNine:
                        ratio = 16.0f / 9.0f;
                        break;
                    default:
                        ratio = -1;
                        break;
                }
            }

            if (ratio == -1)
            {
                return false;
            }

            // When editing, the largest area of the ratio that fits the image is chosen; on
            // confirm the cut area takes the full image size.
            if (!isConfirm)
            {
                float cutWidth = 0;
                float cutHeigh = 0;
                // Wide image: start from the shorter side as height. For 800 x 600 at 16:9 the
                // width is 600 * 16 / 9 = 1066.7, over 800, so it is clamped to 800 and the height
                // becomes 800 * 9 / 16 = 450.
                var getRectSize = Mathf.Min(this._cutData.ImgWidth, this._cutData.ImgHeight);
                if (this._cutData.ImgWidth > this._cutData.ImgHeight)
                {
                    cutWidth = getRectSize * ratio;
                    cutHeigh = getRectSize;
                    if (cutWidth > this._cutData.ImgWidth)
                    {
                        cutWidth = this._cutData.ImgWidth;
                        cutHeigh = cutWidth * 1 / ratio;
                    }
                }
                else
                {
                    // Tall or square image: the width is the shorter side; for 600 x 800 at 4:3
                    // the height is 600 * 3 / 4 = 450.
                    cutWidth = getRectSize;
                    cutHeigh = getRectSize * 1 / ratio;
                }

                this._cutData.CutSize = new Vector2(cutWidth, cutHeigh);
            }
            else
            {
                this._cutData.CutSize = new Vector2(this._cutData.ImgWidth, this._cutData.ImgHeight);
            }
            // The screen-size check measures the shape before it is resized to the new CutSize
            // below.
            LimitCutShapeSize();
            _cutShape.Width = this._cutData.CutSize.x;
            _cutShape.Height = this._cutData.CutSize.y;
            _cutShape.ResetSize();
            this._curSize = this._cutData.CutSize;
            return true;
        }

        /// <summary>
        /// 限制剪切范围大小
        /// </summary>
        public bool LimitCutShapeSize()
        {
            // Returns true when the cut shape is smaller than cutLimitWidth or cutLimitHeight on
            // screen, and then re-enables the image collider.
            bool invoke = false;
            var shapeWH = Vector2.zero;
            // GetTransSizetInScreen is read as [width, height] of the shape root on screen.
            shapeWH.x = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { CutShape.Root.transform })[0];
            shapeWH.y = BoundsManager.Instance.GetTransSizetInScreen(new List<Transform>() { CutShape.Root.transform })[1];
            // For a newly created element the stored screen size is used in place of the measured
            // one and no alert is raised.
            if (this._cutData.IsNewCreateElementCut)
            {
                shapeWH = this.CutData.ScreenItemSize;
                if (shapeWH.x < cutLimitWidth || shapeWH.y < cutLimitHeight)
                {
                    invoke = true;
                }
            }
            else
            {
                // The measured size is stored, and a too-small shape raises the alert event with
                // the item id.
                this.CutData.ScreenItemSize = shapeWH;
                if (shapeWH.x < cutLimitWidth || shapeWH.y < cutLimitHeight)
                {
                    ImageCutModuleEvent.OnShowAlertEvent?.Invoke(_cutData.ItemId, false);
                    invoke = true;
                }
            }
            // With a shape too small, input goes back to the image collider, fetched if not yet
            // cached.
            if (invoke)
            {
                if (imgBoxCollider == null)
                {
                    imgBoxCollider = _cutData.TransModel.GetComponent<BoxCollider>();
                }
                imgBoxCollider.enabled = true;
            }
            return invoke;
        }

        /// <summary>
        /// Builds the mask when none exists; otherwise swaps its SVG and resets it to a centred
        /// square the size of the shorter image side, e.g. 600 x 600 for an 800 x 600 image. Always
        /// reports a change.
        /// </summary>
        bool UpdateCutShape(ItemImgCutData data)
        {
            //存储数据
            _cutData.CutShapeId = data.CutShapeId;
            if (_cutShape == null)
            {
                CreateSvgImage();
            }
            else
            {
                var shapeSvgStr = ShapeInfo.Instance.GetShapeSVGData(_cutData.CutShapeId);
                _cutShape.OnUpdateSvgFile(shapeSvgStr, _cutData.CutShapeId);
                var wh = Mathf.Min(_cutData.ImgWidth, _cutData.ImgHeight);
                _cutData.CutSize = new Vector2(wh, wh);
                _cutData.LocalPos = Vector2.zero;
                _curSize = _cutData.CutSize;
                // The swapped shape gets a fresh stencil mask material with the same _Stencil
                // value that InitCut uses.
                _shapeSvgImg.material =new Material(ItemCutAssetLoader.StencilMaskShader);
                _shapeSvgImg.material.SetFloat("_Stencil", _itemRawImg.transform.GetSiblingIndex() + 1);
            }
            return true;
        }


        /// <summary>
        /// Builds the mask under the image transform from the shape whose id matches CutShapeId,
        /// sized to CutSize.
        /// </summary>
        void CreateSvgImage()
        {
            Shape sharp = new Shape();
            // Linear search of the shape list; without a match, sharp stays the newly constructed
            // Shape.
            for (int i = 0; i < ShapeInfo.Instance.ListShape.Count; i++)
            {
                if (ShapeInfo.Instance.ListShape[i].id == (int)_cutData.CutShapeId)
                {
                    sharp = ShapeInfo.Instance.ListShape[i];
                    break;
                }
            }
            if (sharp == null)
            {
                Debug.LogError("shape id has problem !!!");
                return;
            }

            try
            {
                // IsInsert is set only around InsertShapeForCut and cleared before Fresh.
                Shape2DManager.Instance.IsInsert = true;
                var shape = Shape2DManager.Instance.InsertShapeForCut(sharp, _cutData.TransModel, _cutData.ItemId);//插入图形
                shape.Width = _cutData.CutSize.x;
                shape.Height = _cutData.CutSize.y;
                shape.Root.transform.tag = "Untagged";
                Shape2DManager.Instance.IsInsert = false;
                shape.Fresh();
                var property = shape.ModifyProperty;
                // Removes the outline so only the fill shows through the mask.
                property.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.None;
                //这里需要注意图片的大小和图形大小
                shape.OnUpdateProperty(property);
                this._cutShape = shape;
                _cutShape.Width = _cutData.CutSize.x;
                _cutShape.Height = _cutData.CutSize.y;
                _cutShape.ResetSize();
            }
            catch (Exception e)
            {
                // On failure the error is logged and _cutShape keeps its previous value, which
                // UpdateCut has set to null.
                UnityEngine.Debug.LogError("## Uni Error ## Cls:ImageCutInstance  Func:CreateSvgImage  Info:" + e);
            }


        }

        /// <summary>
        /// 用来应对图形遮罩超出被裁剪对象问题
        /// </summary>
        void RefreshCloneImage()
        {
            // A lost transform also drops the clone reference, so the clone is rebuilt below.
            if (_transCloneImage == null)
            {
                this._cloneImg = null;
            }
            if (_cloneImg == null)
            {
                if (_transCloneImage != null)
                {
                    UnityEngine.Object.Destroy(_transCloneImage.gameObject);
                }
                CreateCloneImage((int)_cutData.CutShapeId);
            }

            // The clone copies the cut size, the shape id's SVG when it differs, and the mask's
            // fill texture.
            _cloneImg.Width = _cutData.CutSize.x;
            _cloneImg.Height = _cutData.CutSize.y;
            _cloneImg.ResetSize();

            if (_cloneImg.ItemDataShape2D.shapeStyleId != (int)_cutData.CutShapeId)
            {
                var svgStr = ShapeInfo.Instance.GetShapeSVGData(_cutData.CutShapeId);
                _cloneImg.OnUpdateSvgFile(svgStr, _cutData.CutShapeId);
            }

            var pro = _cloneImg.ModifyProperty;
            if (pro.FillProperty.FillData.fillTex == null ||
                pro.FillProperty.FillData.fillTex != _cutShape.ModifyProperty.FillProperty.FillData.fillTex)
            {
                pro.FillProperty.FillData.FillType = FillType.FillTexture;
                pro.FillProperty.FillData.fillTex = _cutShape.ModifyProperty.FillProperty.FillData.fillTex;
                _cloneImg.OnUpdateProperty(pro);
            }
            // Placed at the mask's local position plus 0.1 on z within the mask's parent, then
            // moved to the image's parent keeping that world position, and left hidden.
            _transCloneImage.SetParent(_cutShape.Root.transform.parent);
            _transCloneImage.localPosition = _cutShape.Root.transform.localPosition + new Vector3(0, 0, 0.1f);
            _transCloneImage.SetParent(_cutData.TransModel.parent);
            _transCloneImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Inserts a second shape with the given id, sized like the mask, with no outline and a
        /// disabled collider.
        /// </summary>
        void CreateCloneImage(int shapeId)
        {
            Shape sharp = new Shape();
            for (int i = 0; i < ShapeInfo.Instance.ListShape.Count; i++)
            {
                if (ShapeInfo.Instance.ListShape[i].id == shapeId)
                {
                    sharp = ShapeInfo.Instance.ListShape[i];
                    break;
                }
            }
            if (sharp == null)
            {
                Debug.LogError("shape id has problem !!!");
                return;
            }
            Shape2DManager.Instance.IsInsert = true;
            var shape = Shape2DManager.Instance.InsertShapeForCut(sharp, _cutData.TransModel, _cutData.ItemId);//插入图形
            shape.Root.tag = "Untagged";
            Shape2DManager.Instance.IsInsert = false;
            shape.Fresh();
            var property = shape.ModifyProperty;
            property.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.None;
            shape.OnUpdateProperty(property);
            shape.Width = _cutShape.Width;
            shape.Height = _cutShape.Height;
            shape.ResetSize();

            this._cloneImg = shape;
            this._transCloneImage = shape.Root.transform;
            // This name is what RecoverImage searches for when it has no reference to the clone.
            _transCloneImage.name = "ItemImageClone" + _cutData.ItemId;
            _transCloneImage.GetComponent<BoxCollider>().enabled = false;
        }

    }
}
