/*
 * Builds, refreshes and removes the background shown behind an ItemText, either a sliced UI image
 * or an instantiated 3D model, taken from one asset bundle whose path Init stores. After Init,
 * every ItemText create or update event runs CreateOrUpdate. It finds existing backgrounds by name
 * under the text's root, destroys the kind not wanted, and creates or repositions and resizes the
 * kind selected. TextBackgroundInfo on each background records the resource path it was built
 * from, so a path change reloads the sprite or swaps the model. ItemTextFitTextBackground adjusts
 * padding and size on the text data and touches no scene objects.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.TextBackground
{
    public class TextBackground
    {
        /// <summary>
        /// These are the child object names. CreateOrUpdate finds existing backgrounds only by
        /// these names, so the create methods must name their instances the same way.
        /// </summary>
        public const string BG_2D_NAME = "TextBG2D";
        public const string BG_3D_NAME = "TextBG3D";
        static string _assetBundlePath;

        /// <summary>
        /// Must run before ItemText events are raised. Each call adds another subscription to both
        /// events, so calling it twice makes each event run CreateOrUpdate twice.
        /// </summary>
        public static void Init(string assetBundlePath)
        {
            _assetBundlePath = assetBundlePath;
            ItemText.onEndCreate += OnEndCreate;
            ItemText.onEndUpdate += OnEndUpdate;
        }

        public static void CreateOrUpdate(ItemText itemText)
        {
            if (itemText == null || itemText.Root == null)
            {
                return;
            }

            // Transform.Find with a plain name looks only at direct children of the root, which is
            // where the create methods parent the backgrounds.
            var transBG2D = itemText.Root.transform.Find(BG_2D_NAME);
            var tranBG3D = itemText.Root.transform.Find(BG_3D_NAME);

            switch (itemText.BackgroundImageType)
            {
                case ItemTextBackImageType.None:
                    DestroyBG(transBG2D);
                    DestroyBG(tranBG3D);
                    break;
                case ItemTextBackImageType.BG2D:
                    {
                        DestroyBG(tranBG3D);
                        if (transBG2D == null)
                        {
                            // Create2DBG can return null when the bundle or prefab is missing; no
                            // background is shown then.
                            transBG2D = Create2DBG(itemText);
                            if (transBG2D == null)
                            {
                                break;
                            }
                        }
                        else
                        {
                            Update2DBGPosition(itemText, transBG2D);
                        }

                        // A freshly created background has no info component yet. Its resPath
                        // therefore starts null and differs from any non-null path, which forces
                        // the first sprite load.
                        var info = transBG2D.GetComponent<TextBackgroundInfo>();
                        if (info == null)
                        {
                            info = transBG2D.gameObject.AddComponent<TextBackgroundInfo>();
                        }

                        // The sprite is reloaded only when the path has changed. If the bundle is
                        // missing, the sprite is cleared instead and the Image is left with no
                        // sprite.
                        if (info.resPath != itemText.BackImageData.path)
                        {
                            info.resPath = itemText.BackImageData.path;
                            AssetBundle bundle =LoadAssetBundle.LoadFromFile(_assetBundlePath);
                            if (bundle == null)
                            {
                                transBG2D.GetComponent<Image>().sprite = null;
                            }
                            else
                            {

                                transBG2D.GetComponent<Image>().sprite = bundle.LoadAsset<Sprite>(itemText.BackImageData.path);
                            }
                        }
                        transBG2D.gameObject.SetActive(true);
                        // The size is the text size raised to the image's minimum; for example,
                        // Width 300 with min_width 400 gives 400. This replaces the placeholder
                        // size set in Create2DBG.
                        var width = Mathf.Max(itemText.Width, itemText.BackImageData.min_width);
                        var height = Mathf.Max(itemText.Height, itemText.BackImageData.min_height);
                        transBG2D.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
 


                        // Also raises the item's own Width and Height to the same minimums, so the
                        // text and its background agree.
                        SetBackImageProperty(itemText);
                    }
                    break;
                case ItemTextBackImageType.BG3D:
                    {
                        DestroyBG(transBG2D);
                        if (tranBG3D == null)
                        {
                            tranBG3D = CreateBack3DModel(itemText);
                            if (tranBG3D == null)
                            {
                                break;
                            }
                            TextBackgroundInfo tbgInfo = tranBG3D.gameObject.AddComponent<TextBackgroundInfo>();
                            tbgInfo.resPath = itemText.BackImageData.path;
                        }
                        else
                        {
                            TextBackgroundInfo tbgInfo = tranBG3D.GetComponent<TextBackgroundInfo>();
                            // When the path changes, the new model is built before the old one is
                            // destroyed. If the new prefab cannot be loaded, the old background
                            // stays and is only repositioned. A model without an info component is
                            // never rebuilt here.
                            if (tbgInfo != null && tbgInfo.resPath != itemText.BackImageData.path)
                            {
                                var newBG3D = CreateBack3DModel(itemText);
                                if (newBG3D == null)
                                {
                                    Update3DBGPosition(itemText, tranBG3D);
                                }
                                else
                                {
                                    DestroyBG(tranBG3D);
                                    tranBG3D = newBG3D;
                                    tbgInfo = tranBG3D.gameObject.AddComponent<TextBackgroundInfo>();
                                    tbgInfo.resPath = itemText.BackImageData.path;
                                }
                            }
                            else
                            {
                                Update3DBGPosition(itemText, tranBG3D);
                            }
                        }




                        var width = Mathf.Max(itemText.Width, itemText.BackImageData.min_width);
                        var height = Mathf.Max(itemText.Height, itemText.BackImageData.min_height);


                        // The slicer sizes are divided by scale because CreateBack3DModel scales
                        // the whole model by that value. For example, width 400, padding_left and
                        // padding_right of 20 each, and scale 2 give an x of (400 - 40) / 2 = 180.
                        // On a just-created model, InitScale has already applied these values, so
                        // this call changes no slices and only re-syncs the container's position
                        // and rotation.
                        ThreeDSlicerControl _threeDSlicerControl = tranBG3D.FindDeepChildComponent<ThreeDSlicerControl>("3DSlicerControl", true); if (_threeDSlicerControl != null)
                        {
                            _threeDSlicerControl.SetScale(new Vector3((width - (itemText.BackImageData.padding_left + itemText.BackImageData.padding_right)) / itemText.BackImageData.scale, (height - (itemText.BackImageData.padding_top + itemText.BackImageData.padding_bottom)) / itemText.BackImageData.scale, 1));
                        }



                        SetBackImageProperty(itemText);
                    }
                    break;
            }
        }

        /// <summary>
        /// Rewrites the item's padding for the chosen background and shifts Width and Height by the
        /// same amount as the padding, so Width minus padding stays the same. None returns the
        /// padding to twice the Text3DSetting defaults and clears MinSize; for example, horizontal
        /// padding 60 with PaddingWidth 10 gives w = 40, padding 20, and Width reduced by 40. BG2D
        /// uses padding_left and padding_top. BG3D uses five times padding_left, so padding_left 8
        /// against a current padding of 20 adds 20 to Width. Both image cases then apply the image
        /// minimums.
        /// </summary>
        public static void ItemTextFitTextBackground(ItemText itemText)
        {
            if (itemText == null)
            {
                return;
            }
            switch (itemText.BackgroundImageType)
            {
                case ItemTextBackImageType.None:
                    {
                        var w = itemText.HorizontalPaddingWidth - Text3DSetting.PaddingWidth * 2;
                        var h = itemText.VerticalPaddingWidth - Text3DSetting.PaddingHeight * 2;
                        itemText.HorizontalPaddingWidth = Text3DSetting.PaddingWidth * 2;
                        itemText.VerticalPaddingWidth = Text3DSetting.PaddingHeight * 2;
                        itemText.Width -= w;
                        itemText.Height -= h;
                        itemText.MinSize = Vector2.zero;
                    }
                    break;
                case ItemTextBackImageType.BG2D:
                    {
                        var w = itemText.BackImageData.padding_left - itemText.HorizontalPaddingWidth;
                        var h = itemText.BackImageData.padding_top - itemText.VerticalPaddingWidth;
                        itemText.HorizontalPaddingWidth = itemText.BackImageData.padding_left;
                        itemText.VerticalPaddingWidth = itemText.BackImageData.padding_top;
                        itemText.Width += w;
                        itemText.Height += h;
                        SetBackImageProperty(itemText);
                    }
                    break;
                case ItemTextBackImageType.BG3D:
                    {
                        var w = itemText.BackImageData.padding_left * 5 - itemText.HorizontalPaddingWidth;
                        var h = (itemText.BackImageData.padding_top) - itemText.VerticalPaddingWidth;
                        itemText.HorizontalPaddingWidth = itemText.BackImageData.padding_left * 5;
                        itemText.VerticalPaddingWidth = (itemText.BackImageData.padding_top);
                        itemText.Width += w;
                        itemText.Height += h;
                        SetBackImageProperty(itemText);
                    }
                    break;
            }
        }
        /// <summary>
        /// Applies the same rules as the ItemText overload to a TextInfo's padding, textWidth,
        /// textHeight and minSize.
        /// </summary>
        public static void ItemTextFitTextBackground(FlyingText3D.TextInfo textInfo)
        {
            switch (textInfo.backgroundImageType)
            {
                case FlyingText3D.ItemTextBackImageType.None:
                    {
                        var w = textInfo.padding.Horizontal - Text3DSetting.PaddingWidth * 2;
                        var h = textInfo.padding.Vertical - Text3DSetting.PaddingHeight * 2;
                        textInfo.padding.Horizontal = Text3DSetting.PaddingWidth * 2;
                        textInfo.padding.Vertical = Text3DSetting.PaddingHeight * 2;
                        textInfo.textWidth -= w;
                        textInfo.textHeight -= h;
                        textInfo.minSize = Vector2.zero;
                    }
                    break;
                case FlyingText3D.ItemTextBackImageType.BG2D:
                    {
                        var w = textInfo.backImageData.padding_left - textInfo.padding.Horizontal;
                        var h = textInfo.backImageData.padding_top - textInfo.padding.Vertical;
                        textInfo.padding.Horizontal = textInfo.backImageData.padding_left;
                        textInfo.padding.Vertical = textInfo.backImageData.padding_top;
                        textInfo.textWidth += w;
                        textInfo.textHeight += h;
                        SetBackImageProperty(textInfo);
                    }
                    break;
                case FlyingText3D.ItemTextBackImageType.BG3D:
                    {
                        var w = textInfo.backImageData.padding_left * 5 - textInfo.padding.Horizontal;
                        var h = (textInfo.backImageData.padding_top) - textInfo.padding.Vertical;
                        textInfo.padding.Horizontal = textInfo.backImageData.padding_left * 5;
                        textInfo.padding.Vertical = (textInfo.backImageData.padding_top);
                        textInfo.textWidth += w;
                        textInfo.textHeight += h;
                        SetBackImageProperty(textInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Instantiates the TextBackgroundImage prefab from the bundle under the item's root, or
        /// returns null when the bundle or prefab is missing. The caller overwrites the placeholder
        /// size of 600 by 184.
        /// </summary>
        static Transform Create2DBG(ItemText itemText)
        {
            Transform bgTran = null;
            AssetBundle bundle = LoadAssetBundle.LoadFromFile(_assetBundlePath);
            if (bundle != null)
            {
                GameObject model2D = bundle.LoadAsset<GameObject>("TextBackgroundImage");
                if (model2D != null)
                {
                    GameObject bg = GameObject.Instantiate<GameObject>(model2D);
                    bg.name = BG_2D_NAME;
                    bgTran = bg.transform;
                    // Passing false keeps the prefab's local values instead of its world pose, and
                    // the next lines reset rotation and scale under the root.
                    bgTran.SetParent(itemText.Root.transform, false);

                    Update2DBGPosition(itemText, bgTran);
                    bgTran.localRotation = Quaternion.identity;
                    bgTran.localScale = Vector3.one;
                    bgTran.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 184);
                    // Sliced mode stretches the sprite using its borders, so changing sizeDelta
                    // keeps the corners intact.
                    bgTran.GetComponent<Image>().type = Image.Type.Sliced;
                    bgTran.tag = itemText.Root.tag;
                }
            }
            return bgTran;
        }
        /// <summary>
        /// Pushes the image forward along the root's local z by half the text depth plus 0.4; for
        /// example, Depth 1 gives z 0.9.
        /// </summary>
        static void Update2DBGPosition(ItemText itemText, Transform tran)
        {
            if (tran != null)
            {
                tran.transform.localPosition = Vector3.forward * (itemText.Depth * 0.5f + 0.4f);
            }
        }
        /// <summary>
        /// Instantiates the model whose asset name is BackImageData.path, scales it uniformly by
        /// BackImageData.scale and sizes its slicer with InitScale. Returns null when the bundle or
        /// asset is missing.
        /// </summary>
        static Transform CreateBack3DModel(ItemText itemText)
        {
            Transform bgTran = null;
            AssetBundle bundle = LoadAssetBundle.LoadFromFile(_assetBundlePath);
            if (bundle != null)
            {
                GameObject model3D = bundle.LoadAsset<GameObject>(itemText.BackImageData.path);
                if (model3D != null)
                {
                    GameObject bg = GameObject.Instantiate<GameObject>(model3D);
                    bg.name = BG_3D_NAME;
                    bgTran = bg.transform;
                    bgTran.SetParent(itemText.Root.transform, false);

                    Update3DBGPosition(itemText, bgTran);
                    bgTran.localRotation = Quaternion.identity;
                    bgTran.localScale =Vector3.one* itemText.BackImageData.scale;
                    bgTran.tag = itemText.Root.tag;


                    ThreeDSlicerControl _threeDSlicerControl = bgTran.FindDeepChildComponent<ThreeDSlicerControl>("3DSlicerControl", true);
                    if (_threeDSlicerControl != null)
                    {
                        var width = Mathf.Max(itemText.Width, itemText.BackImageData.min_width);
                        var height = Mathf.Max(itemText.Height, itemText.BackImageData.min_height);
                        // InitScale measures the change from the slicer's current scale. On a
                        // just-instantiated object, Start has not yet run, so the stored previous
                        // scale is not set.
                        _threeDSlicerControl.InitScale(new Vector3((width - (itemText.BackImageData.padding_left + itemText.BackImageData.padding_right)) / itemText.BackImageData.scale, (height - (itemText.BackImageData.padding_top + itemText.BackImageData.padding_bottom)) / itemText.BackImageData.scale, 1));
                    }
                }
            }
            return bgTran;
        }
        /// <summary>
        /// Uses the same placement as the 2D background but with 0.462 instead of 0.4; Depth 1
        /// gives z 0.962.
        /// </summary>
        static void Update3DBGPosition(ItemText itemText, Transform tran)
        {
            if (tran != null)
            {
                tran.transform.localPosition = Vector3.forward * (itemText.Depth * 0.5f + 0.462f);
            }
        }

        /// <summary>
        /// The Unity null check also rejects objects that were already destroyed. DestroyImmediate
        /// removes the object at once, so a Find later in the same frame no longer returns it.
        /// </summary>
        static void DestroyBG(Transform tran)
        {
            if (tran)
            {
                GameObject.DestroyImmediate(tran.gameObject);
            }
        }

        /// <summary>
        /// Sets MinSize from the image minimums and raises Width and Height to them; values that
        /// are already larger stay unchanged.
        /// </summary>
        static void SetBackImageProperty(ItemText itemText)
        {
            itemText.MinSize = new Vector2(itemText.BackImageData.min_width, itemText.BackImageData.min_height);
            if (itemText.Width < itemText.MinSize.x)
            {
                itemText.Width = itemText.MinSize.x;
            }
            if (itemText.Height < itemText.MinSize.y)
            {
                itemText.Height = itemText.MinSize.y;
            }
        }
        static void SetBackImageProperty(FlyingText3D.TextInfo textInfo)
        {
            textInfo.minSize = new Vector2(textInfo.backImageData.min_width, textInfo.backImageData.min_height);
            if (textInfo.textWidth < textInfo.minSize.x)
            {
                textInfo.textWidth = textInfo.minSize.x;
            }
            if (textInfo.textHeight < textInfo.minSize.y)
            {
                textInfo.textHeight = textInfo.minSize.y;
            }
        }
        /// <summary>
        /// Create and update events are handled the same way.
        /// </summary>
        static void OnEndCreate(ItemText itemText)
        {
            CreateOrUpdate(itemText);
        }
        static void OnEndUpdate(ItemText itemText)
        {
            CreateOrUpdate(itemText);
        }
    }
}
