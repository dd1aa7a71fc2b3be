/*
 * Renders one row describing a parsed element flagged with an UnsupportedItemType: page, property,
 * alternative and a type label, plus a preview inside the SignFrame child. Text elements show
 * truncated text in an input field, and audio, header and footer get fixed icons from an asset
 * bundle. Images, charts, tables, formulas and videos get a preview that is copied, cloned or
 * loaded from the element's instance and then scaled to fit the frame. Helpers reuse components on
 * the preview object through GetOrAddComponent, and the video preview is filled in later, once the
 * player creates its texture.
 */
using System;
using System.IO;
using LordeMex;
using EltaTix.UI;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.ThreeDChart;
using PriviZo.MediaComponent;
using UnityEngine;
using UnityEngine.UI;
using _3DPPT_IMAGE;
using SmashPlayer.Src.UnityComponent;

namespace EltaTix
{
    class ParseResultOtherScrollItemView : CustomScrollItemView
    {
        protected override void OnRefresh(IScrollItemData viewData)
        {
            base.OnRefresh(viewData);
            ParseResultOtherItemData itemData = viewData as ParseResultOtherItemData;
            if (itemData == null)
            {
                throw new ArgumentNullException("itemData");
            }

            // The frame holds two alternative previews, a text field and an image, and exactly one
            // of them is activated below.
            RectTransform signImgFrame = transform.Find("SignFrame") as RectTransform;
            InputField signText = signImgFrame.Find("SignText").GetComponent<InputField>();
            RectTransform signImage = signImgFrame.Find("SignImg").GetComponent<RectTransform>();

            Text page = transform.Find("Page").GetComponent<Text>();
            page.text = this.GetPage(itemData);

            Text property = transform.Find("Property").GetComponent<Text>();
            property.text = itemData.property;

            Text alternative = transform.Find("Alternative").GetComponent<Text>();
            alternative.text = itemData.alternative;

            Text itemType = transform.Find("ItemType").GetComponent<Text>();
            itemType.text = this.GetItemType(itemData.itemType);

            BaseInstance baseInstance = itemData.itemInstance;

            // Text elements cut their content to what the field can show; nothing is written if
            // the instance is not an ItemText.
            if (itemData.itemType == UnsupportedItemType.Text)
            {
                signText.gameObject.SetActive(true);
                signImage.gameObject.SetActive(false);
                if (baseInstance != null && baseInstance is ItemText) {
                    ItemText itemBase = baseInstance as ItemText;
                    if(itemBase != null)
					{
                        string adaptContent = GetAdaptString(signText.GetComponent<Text>(), itemBase.itemDataText.Text);
                        signText.text = adaptContent;
                    }
                }
            }
            else
            {
                signText.gameObject.SetActive(false);
                signImage.gameObject.SetActive(true);
                // Audio, header and footer use fixed icons from the report bundle rather than the
                // element's own content.
                if (itemData.itemType == UnsupportedItemType.Audio)
                {
                    RawImage rawImage = GetOrAddComponent<RawImage>(signImage.gameObject);
                    LoadAssetTexture(rawImage, "icon_audio");
                }
				else if (itemData.itemType == UnsupportedItemType.Head)
				{
                    RawImage rawImage = GetOrAddComponent<RawImage>(signImage.gameObject);
                    LoadAssetTexture(rawImage, "icon_head");
                }
				else if (itemData.itemType == UnsupportedItemType.Foot)
				{
                    RawImage rawImage = GetOrAddComponent<RawImage>(signImage.gameObject);
                    LoadAssetTexture(rawImage, "icon_foot");
                }
				else
				{
                    // Scales the preview uniformly against the frame. Example: a 200x100 frame
                    // with a 100x100 preview gives ratioX 2 and ratioY 1; they are not both above
                    // 1, so the larger, 2, is used. A 300x200 frame with the same preview gives 3
                    // and 2, both above 1, so the smaller, 2, is used. A zero-size preview is left
                    // unscaled.
                    Action adaptAction = () =>
                    {
                        float itemImageWidth = signImage.sizeDelta.x;
                        float itemImageHeight = signImage.sizeDelta.y;
                        if (itemImageWidth > 0f && itemImageHeight > 0f)
                        {
                            float ratioX = signImgFrame.sizeDelta.x / itemImageWidth;
                            float ratioY = signImgFrame.sizeDelta.y / itemImageHeight;
                            float ratio;
                            if (ratioX > 1f && ratioY > 1f)
                                ratio = Mathf.Min(ratioX, ratioY);
                            else
                                ratio = Mathf.Max(ratioX, ratioY);
                            signImage.localScale = new Vector3(ratio, ratio, 1f);
                        }
                    };

                    // Image instances are matched by type here, before the itemType checks. The
                    // texture is taken from the RawImage on the instance's root and shown at
                    // native size.
                    if (baseInstance is ItemImageComp)
                    {
                        Texture texture = baseInstance.Root.GetComponent<RawImage>()?.texture;
                        if (texture != null)
                        {
                            RawImage rawImage = GetOrAddComponent<RawImage>(signImage.gameObject);
                            rawImage.texture = texture;
                            rawImage.SetNativeSize();
                            // With oleShowIcon set, the choice is the reverse of adaptAction. For
                            // a 300x200 frame and a 100x100 preview, both ratios (3 and 2) exceed
                            // 1, so the larger, 3, is used. For a 200x100 frame, the ratios 2 and
                            // 1 give the smaller, 1.
                            if (itemData.oleShowIcon)
                            {
                                float itemImageWidth = signImage.sizeDelta.x;
                                float itemImageHeight = signImage.sizeDelta.y;
                                if (itemImageWidth > 0f && itemImageHeight > 0f)
                                {
                                    float ratioX = signImgFrame.sizeDelta.x / itemImageWidth;
                                    float ratioY = signImgFrame.sizeDelta.y / itemImageHeight;
                                    float ratio;
                                    if (ratioX > 1f && ratioY > 1f)
                                        ratio = Mathf.Max(ratioX, ratioY);
                                    else
                                        ratio = Mathf.Min(ratioX, ratioY);
                                    signImage.localScale = new Vector3(ratio, ratio, 1f);
                                }
                            }
                            else
                            {
                                adaptAction();
                            }
                        }
                    }
                    else if (itemData.itemType == UnsupportedItemType.Chart)
                    {
                        // Charts and tables are cloned from the instance only while IsRealItem is
                        // false; otherwise the preview image is not touched here.
                        if (baseInstance is ItemChart)
                        {
                            ItemChart itemChart = baseInstance as ItemChart;
                            ItemDataChart itemDataChart = itemChart.ItemDataChart;
                            if (!itemDataChart.IsRealItem)
                            {
                                CreateImagePanel(itemChart.Root, signImage, adaptAction);
                            }
                        }
                    }
                    else if (itemData.itemType == UnsupportedItemType.Table)
                    {
                        if (baseInstance is ItemFormComp)
                        {
                            ItemFormComp itemForm = baseInstance as ItemFormComp;
                            ItemDataForm itemDataForm = itemForm.itemDataForm;
                            if (!itemDataForm.IsRealItem)
                            {
                                CreateImagePanel(itemForm.Root, signImage, adaptAction);
                            }
                        }
                    }
                    else if (itemData.itemType == UnsupportedItemType.Formula)
                    {
                        if (baseInstance is ItemMathComp)
                        {
                            ItemMathComp itemMath = baseInstance as ItemMathComp;
                            ItemDataMath itemDataMath = itemMath.itemDataMath;
                            if(!itemDataMath.IsRealItem)
                            {
                                // The formula's vector asset is shared with the preview SVGImage,
                                // whose size is set to the asset bounds before fitting.
                                SVGImporter.SVGAsset svgAsset = baseInstance.Root.GetComponentInChildren<SVGImporter.SVGImage>()?.vectorGraphics;
                                if(svgAsset != null)
                                {
                                    SVGImporter.SVGImage svgImage = GetOrAddComponent<SVGImporter.SVGImage>(signImage.gameObject);
                                    svgImage.vectorGraphics = svgAsset;
                                    svgImage.rectTransform.sizeDelta = svgAsset.bounds.size;
                                    adaptAction();
                                }
                            }
                        }
                    }
                    else if (itemData.itemType == UnsupportedItemType.Video)
                    {
		                // The video preview is fitted now if the file is missing, or later when
		                // the player reports its texture; see LoadVideo.
		                RawImage rawImage = GetOrAddComponent<RawImage>(signImage.gameObject);
                        var videoPlayerItem = baseInstance as ItemVideo;
                        LoadVideo(rawImage, videoPlayerItem.Data.AbsolutePath, adaptAction);
                    }
                }
            }
        }

        /// <summary>
        /// 获取截断字符
        /// </summary>
        /// <param name="textComponent"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetAdaptString(Text textComponent, string value)
        {
            // Returns null for a missing component or empty text, and the caller assigns that
            // result as it is.
            if (textComponent == null || string.IsNullOrEmpty(value))
                return null;

            // Spaces become non-breaking spaces so that line wrapping cannot break at them.
            value = value.Replace(" ", "\u00A0"); //用非断行空格替换原有空格

            TextGenerator textGen = new TextGenerator();
            RectTransform textTransform = textComponent.GetComponent<RectTransform>();
            // Lays out the text with the component's own settings and current rect size to count
            // how many characters fit.
            TextGenerationSettings setting = textComponent.GetGenerationSettings(textTransform.rect.size);
            textGen.Populate(value, setting);

            int shownCharLength = textGen.characterCountVisible;
            string adaptText = value;
            // Keeps one character fewer than fit and appends an ellipsis, so the result has the
            // visible length. Example: 30 characters with 20 visible give the first 19 plus the
            // ellipsis.
            if(value.Length > shownCharLength)
            {
                adaptText = value.Substring(0, shownCharLength - 1);
                adaptText += "…"; //拼接省略符
            }

            return adaptText;
        }

        /// <summary>
        /// Loads a named texture from the report-detail bundle and shows it at native size. A null
        /// image, an empty name or a missing texture leaves the image unchanged.
        /// </summary>
        private void LoadAssetTexture(RawImage rawImage, string texName)
        {
            if (rawImage == null || string.IsNullOrEmpty(texName))
                return;
            string path = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/dlgparsereportdetail.ab");
            Texture texture = LoadAssetsByAssetBundle.Instance.LoadAsset<Texture>(path, texName);
            if (texture == null)
            {
                return;
            }
            rawImage.texture = texture;
            rawImage.SetNativeSize();
        }

        /// <summary>
        /// 打开PPT时没有更新预览重新创建，耗时。
        /// </summary>
        private void CreateImagePanel(GameObject root, RectTransform image, Action adaptAction)
        {
            // The preview source is the root's child named "parent"; without it nothing is cloned
            // and adaptAction does not run.
            Transform Root = root.transform.Find("parent");
            if (Root == null)
                return;
            // Removes clones left from earlier refreshes so that only one preview sits under the
            // image.
            for (int i = image.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(image.GetChild(i).gameObject);
            }
            RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(Root as RectTransform);
            // The copy's Canvas component is removed so the clone is not a separate canvas under
            // the row.
            UnityEngine.Object.Destroy(rectTransform.GetComponent<Canvas>());
            // Parented without keeping its world position, then placed at the origin with unit
            // scale. The image takes the clone's size so adaptAction scales from it.
            rectTransform.SetParent(image, false);
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            image.sizeDelta = rectTransform.sizeDelta;
			adaptAction?.Invoke();
        }

        private void LoadVideo(RawImage image, string path, Action action)
        {
            // Without an existing file, the fit runs at once on whatever size the image already
            // has.
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
            {
                action?.Invoke();
            }
            else
            {
                // Any earlier player on this object is destroyed before a new one is added and
                // loaded.
                var oldPlayer = image.gameObject.GetComponent<SmashVideoPlayer>();
                if (oldPlayer != null)
                {
                    UnityEngine.Object.Destroy(oldPlayer);
                }
                var smashPlayer = image.gameObject.AddComponent<SmashVideoPlayer>();
                smashPlayer.Load(path);
                // The texture arrives through a callback, so the native size and the fit are
                // applied only then.
                smashPlayer.onTextureCreated.AddListener(()=>
                {
                    Texture2D bk_vedio_texture = smashPlayer.texture;
                    image.texture = bk_vedio_texture;
                    image.SetNativeSize();
                    action?.Invoke();
                });
            }
        }

        /// <summary>
        /// 获取组件，不存在则添加组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="g"></param>
        /// <returns></returns>
        private T GetOrAddComponent<T>(GameObject g) where T : Component
        {
            // Reusing an existing component keeps repeated refreshes of the same row from stacking
            // duplicate components.
            T component = g.GetComponent<T>();
            if(component == null)
            {
                component = g.AddComponent<T>();
            }
            return component;
        }

        private string GetPage(ParseResultOtherItemData itemData)
        {
            string content;
            var unsupportedItemType = itemData.itemType;
            // Smartart and OLE rows ignore the page field and show an all-pages label instead of a
            // number.
            if(unsupportedItemType == UnsupportedItemType.Smartart || unsupportedItemType == UnsupportedItemType.OLE)
            {
                content = "全部页";
            }
            else
            {
                content = itemData.page.ToString();
            }

            return content;
        }

        private string GetItemType(UnsupportedItemType itemType)
        {
            string content = null;
            // Maps each listed type to its display label; any type not listed yields null.
            switch(itemType)
            {
                case UnsupportedItemType.Shape:
                    content = "形状";
                    break;
                case UnsupportedItemType.Image:
                    content = "图片";
                    break;
                case UnsupportedItemType.Text:
                    content = "文本";
                    break;
                case UnsupportedItemType.Video:
                    content = "视频";
                    break;
                case UnsupportedItemType.Audio:
                    content = "音频";
                    break;
                case UnsupportedItemType.Head:
                    content = "页眉";
                    break;
                case UnsupportedItemType.Foot:
                    content = "页脚";
                    break;
                case UnsupportedItemType.OLE:
                    content = "插入对象";
                    break;
                case UnsupportedItemType.Smartart:
                    content = "Smartart";
                    break;
                case UnsupportedItemType.Chart:
                    content = "图表";
                    break;
                case UnsupportedItemType.Table:
                    content = "表格";
                    break;
                case UnsupportedItemType.Formula:
                    content = "公式";
                    break;
                default:
                    break;
            }
            return content;
        }
    }
}
