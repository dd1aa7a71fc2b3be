/*
 * Holds a chart item's data in an ItemDataChart and builds the Unity scene object for it. Create
 * makes the root once, applies the stored transform, then takes one of two paths. For an SVG
 * chart, SVGParseComplete lays out SVG and bitmap parts under a Canvas and fits them to Width x
 * Height. Any other chart goes to ParseCompeleted, which builds it at once through CreateItem
 * while a presentation is open, or adds it to ChartConfig's ChartList otherwise. CreateItem either
 * rebuilds a live chart through ChartUtility.CreateChart (UpdateChart) or shows a cropped texture
 * (UpdateChartImage). UpdateChart stores the chart object that SetScale needs, and SyncData copies
 * the root's transform back into the data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using _3DPPT_IMAGE;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SVGImporter;
using UnityEngine.Events;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// The item keeps no size state of its own. Width, Height, Depth, IsImage and ChartInfo all
    /// read and write through the ItemDataChart held in Data.
    /// </summary>
    [Serializable]
    public class ItemChart : BaseInstance
    {
        /// <summary>
        /// The chart object built by the most recent UpdateChart run. SetScale rescales it
        /// directly, and it stays unset until UpdateChart has built a chart.
        /// </summary>
        [RegardlessAttribute] private GameObject _chartObj;
        public ItemChart()
        {
            // The default constructor starts with an empty ChartInfo so the ChartInfo accessors
            // never see null data.
            ItemDataChart itemDataChart = new ItemDataChart(new ChartInfo());
            Data = itemDataChart;
        }

        /// <summary>
        /// The data is stored as given. If it is not an ItemDataChart, the ItemDataChart accessor
        /// returns null and every size and ChartInfo accessor throws.
        /// </summary>
        public ItemChart(BaseData data)
        {
            Data = data;
        }

        public float Width
        {
            get
            {
                return ItemDataChart.Width;
            }
            set
            {
                ItemDataChart.Width = value;
            }
        }

        public float Height
        {
            get
            {
                return ItemDataChart.Height;
            }
            set
            {
                ItemDataChart.Height = value;
            }
        }

        public float Depth
        {
            get
            {
                return ItemDataChart.Depth;
            }
            set
            {
                ItemDataChart.Depth = value;
            }
        }

        public bool IsImage
        {
            get
            {
                return ItemDataChart.IsImage;
            }
            set
            {
                ItemDataChart.IsImage = value;
            }
        }
        /// <summary>
        /// The cast uses "as", so any other BaseData type yields null rather than an exception
        /// here.
        /// </summary>
        public ItemDataChart ItemDataChart
        {
            get { return Data as ItemDataChart; }
        }
        public ChartInfo ChartInfo
        {
            get { return ItemDataChart.ChartInfo; }
            set { ItemDataChart.ChartInfo = value; }
        }
        public ItemText titleText
        {
            get
            {
                // Looked up under the root on every call, so Root must already exist. The result
                // is null when no ChartIntelligentEdit is found.
                ChartIntelligentEdit edit = Root.GetComponentInChildren<ChartIntelligentEdit>();
                return edit == null ? null : edit.itemText;
            }
        }
        /// <summary>
        /// 创建图表模型
        /// </summary>
        /// <param name="data"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public GameObject CreateModel(ItemDataChart data, GameObject parent, ChartTemplate chartTemplate)
        {
            // A fresh ChartInfo is assigned before SetChartInfo reads the template, so the
            // template is applied to empty chart data rather than to whatever the item held
            // before.
            data.ChartInfo = new ChartInfo();
            Data = data;
            data.SetChartInfo(chartTemplate);
            // The template rotation is written into the data before Create, because Create reads
            // LocalRotation when it positions the new root.
            ItemDataChart.LocalRotation = new Vector3(chartTemplate.rotateX, chartTemplate.rotateY, chartTemplate.rotateZ);
            Create(parent);
            ParseCompeleted();

            // Listeners get the root transform only after the item has been built or added to
            // ChartList.
            if (SingletonBase<ChartEvents>.Instance.OnParseTo != null)
            {
                SingletonBase<ChartEvents>.Instance.OnParseTo(Root.transform);
            }

            return Root.gameObject;
        }

        public override void Create(GameObject parent)
        {
            // Runs only once; a second call on an item that already has a root object does
            // nothing.
            if (Root == null)
            {
                // The name joins "Chart" with the data Id. The local position, rotation and scale
                // are applied after base.Create(parent) has run with Root already assigned.
                GameObject chartObj = new GameObject();
                Root = chartObj;
                Root.gameObject.name = "Chart" + ItemDataChart.Id;
                base.Create(parent);
                Root.transform.localPosition = ItemDataChart.LocalPosition;
                // Rotation is stored as Euler angles and converted here. SyncData writes
                // eulerAngles back, so both directions use the same form.
                Root.transform.localRotation = Quaternion.Euler(ItemDataChart.LocalRotation);
                Root.transform.localScale = ItemDataChart.LocalScale;

                // In this method, SVG charts skip ParseCompeleted and are laid out as pictures
                // right away. UpdateChart also returns early for them.
                if(ItemDataChart.IsSVGChart)
                {
                    Root.tag = ChartConfig.ChartTag;
                    // The collider size for a picture chart is Width x Height with zero depth,
                    // times the item scale.
                    Root.AddComponent<BoxCollider>().size = new Vector3(Width,Height,0)*ItemDataChart.scale;
                    SVGParseComplete();
                }
                else
                {
                    ParseCompeleted();
                }
            }
        }
        /// <summary>
        /// 用SVG对象解析
        /// </summary>
        private void SVGParseComplete()
        {
            SVGAssetNew svgAssetNew = new SVGAssetNew();
            // Each container holds either a list of vector assets or a single bitmap. When there
            // are none, the root keeps its tag and collider but gets no visual content.
            List<SVGAssetContainer> assetContainers = svgAssetNew.CreateAsset(ItemDataChart.svgContent);

            if (assetContainers == null || assetContainers.Count == 0)
            {
                return;
            }

            // The container is anchored at its top-left and placed at (-Width/2, Height/2), the
            // top-left corner of a Width x Height area centred on the root. Children therefore lay
            // out rightward and downward from (0,0).
            RectTransform parent = new GameObject("parent").AddComponent<RectTransform>();
            parent.SetParent(Root.transform);
            parent.pivot = new Vector2(0, 1);
            parent.anchorMin = new Vector2(0, 1);
            parent.anchorMax = new Vector2(0, 1);

            parent.anchoredPosition3D = new Vector3(-Width / 2, Height / 2, 0);

            // The Canvas hosts the SVGImage and RawImage children, and Normal is added to the
            // extra shader channels it passes to them.
            Canvas canvas = parent.gameObject.AddComponent<Canvas>();
            canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.Normal;

            // Starts at 1 x 1, so the fit-scale division above never divides by zero.
            Vector2 expandSize = Vector2.one;//扩展的范围

            for (int i = 0; i < assetContainers.Count; i++)
            {
                SVGAssetContainer assetContainer = assetContainers[i];
                if (assetContainer.isSVG)
                {
                    CreateSVG(assetContainer.svgAssetList, parent, ref expandSize);
                }
                else
                {
                    CreateBMP(assetContainer.bitmapData, parent, ref expandSize);
                }
            }

            // By this point expandSize covers the far extent of every child, and it becomes the
            // container's size before scaling.
            parent.sizeDelta = expandSize;

            // The uniform scale is the smaller fit ratio, capped at 0.75. Example: Width 400 and
            // Height 300 with content 1000 x 500 give ratios 0.4 and 0.6, so the scale is 0.4.
            // Content of 200 x 100 gives 2 and 3, which is capped to 0.75.
            float scaleX = Width / expandSize.x;
            float scaleY = Height / expandSize.y;
            float minScale = Mathf.Min(scaleX, scaleY, 0.75f);
            parent.localScale = new Vector3(minScale, minScale, 1);
        }
        /// <summary>
        /// 创建SVG图片
        /// </summary>
        /// <param name="svgAssetList"></param>
        /// <param name="parent"></param>
        /// <param name="expandSize"></param>
        private void CreateSVG(List<SVGAsset> svgAssetList, RectTransform parent, ref Vector2 expandSize)
        {
            // A vector container without an asset list adds nothing and leaves expandSize
            // unchanged.
            if (svgAssetList == null)
            {
                return;
            }

            for (int i = 0; i < svgAssetList.Count; i++)
            {
                SVGAsset svgAsset = svgAssetList[i];

                // Each asset gets its own SVGImage at the container's top-left, so all of them
                // overlap. Vector2.Max grows width and height separately: parts of 300 x 50 and
                // 100 x 200 give 300 x 200.
                GameObject svgObj = new GameObject("SVGImage");
                SVGImage svgImage = svgObj.AddComponent<SVGImage>();

                RectTransform svgTransform = svgImage.rectTransform;
                svgTransform.SetParent(parent);
                svgTransform.pivot = new Vector2(0, 1);
                svgTransform.anchorMin = new Vector2(0, 1);
                svgTransform.anchorMax = new Vector2(0, 1);
                svgTransform.anchoredPosition3D = Vector3.zero;

                svgImage.vectorGraphics = svgAsset;
                svgImage.SetNativeSize();
                // Native SVG size is multiplied by 10; the fit scale in the caller shrinks the
                // result back down.
                svgTransform.sizeDelta *= 10;

                expandSize = Vector2.Max(expandSize, svgTransform.sizeDelta);
            }
        }
        /// <summary>
        /// 创建位图
        /// </summary>
        /// <param name="bitmapData"></param>
        /// <param name="parent"></param>
        /// <param name="expandSize"></param>
        private void CreateBMP(BitmapData bitmapData, RectTransform parent, ref Vector2 expandSize)
        {
            //创建RawImage
            GameObject rawObj = new GameObject("Bitmap");
            RawImage rawImage = rawObj.AddComponent<RawImage>();

            RectTransform rawTransform = rawImage.rectTransform;
            // A bitmap uses the same top-left anchoring as the SVG images, so its matrix position
            // is measured from the container's corner.
            rawTransform.SetParent(parent);
            rawTransform.pivot = new Vector2(0, 1);
            rawTransform.anchorMin = new Vector2(0, 1);
            rawTransform.anchorMax = new Vector2(0, 1);
            // The position follows the bitmap matrix minus its draw offset, with y flipped because
            // UI y grows upward.
            rawTransform.anchoredPosition3D = new Vector3(bitmapData.matrix.position.x - bitmapData.drawOffset.x, -bitmapData.matrix.position.y + bitmapData.drawOffset.y, 0);

            rawTransform.localScale = bitmapData.matrix.scale;
            
            //图片
            byte[] imageBytes = Convert.FromBase64String(bitmapData.base64String.Substring(bitmapData.base64String.IndexOf(',') + 1));
            // Everything up to the first comma, such as a data URI header, is dropped before
            // base64 decoding. With no comma, IndexOf returns -1 and the whole string is decoded.
            // The 2 x 2 size is only a start, because LoadImage resizes the texture to the decoded
            // image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(imageBytes);
            texture.Apply();
            rawImage.texture = texture;

            // Native size must be set before the extent below is computed, since that calculation
            // reads sizeDelta.
            rawImage.SetNativeSize();

            // Bottom-right extent of the bitmap in top-left-down coordinates; it grows expandSize
            // so the fit covers every part.
            Vector2 rightUp = new Vector2(rawTransform.anchoredPosition3D.x, -rawTransform.anchoredPosition3D.y) + Vector2.Scale(rawTransform.localScale, rawTransform.sizeDelta);
            // Example: anchored position (50, -20), scale 1 and native size 100 x 80 give an
            // extent of (150, 100), so expandSize grows to at least that.
            expandSize = Vector2.Max(expandSize, rightUp);
        }

        public override void SyncData()
        {
            // The base data is synced first. The transform fields are copied only when a root
            // exists; otherwise only the base sync runs.
            base.SyncData();

            if (Root != null)
            {
                Transform chartTransform = Root.transform;
                ItemDataChart.LocalPosition = chartTransform.localPosition;
                ItemDataChart.LocalRotation = chartTransform.localRotation.eulerAngles;
                ItemDataChart.LocalScale = chartTransform.localScale;

                if (chartTransform is RectTransform)
                {
                    // Size is taken from the RectTransform only when the root has one, as with
                    // image charts.
                    ItemDataChart.Width = (chartTransform as RectTransform).rect.width;
                    ItemDataChart.Height = (chartTransform as RectTransform).rect.height;
                }
            }
        }
        protected void ParseCompeleted()
        {                      
            // The chart tag is set on both paths, so the root is tagged even while the item waits
            // on ChartList.
            Root.tag = ChartConfig.ChartTag;
            // With a presentation open, the chart is built immediately. Otherwise the item is
            // appended to ChartList to be built later.
            if (SingletonBase<ChartConfig>.Instance.IsOpenedPPT)
            {
                CreateItem();
            }
            else
            {
                SingletonBase<ChartConfig>.Instance.ChartList.Add(this);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // The material pool entry keyed by chartId is released and the root destroyed only
            // when ChartInfo is not null. Unity's Object.Destroy takes effect at the end of the
            // frame.
            if (ChartInfo != null)
            {
                ChartMaterialPool.Delete(ChartInfo.chartId);
                UnityEngine.Object.Destroy(Root);
            }
        }

        public void CreateItem()
        {
            if (ChartInfo == null)
                return;
            // Image items and charts of type None both take the texture path. Every other chart
            // type is rebuilt as a live chart.
            if (!IsImage && (ChartInfo.chartType != ChartType.None))
            {
                UpdateChart();
            }
            else
            {
                UpdateChartImage();
            }
        }

        /// <summary>
        /// 更新图片
        /// </summary>
        private void UpdateChartImage()
        {
            string texturePath = ItemDataChart.ResFile;
            // Without a resource file nothing is added to the root, not even the collider or
            // RectTransform.
            if (string.IsNullOrEmpty(texturePath))
            {
                return;
            }

            // The RectTransform, collider and ItemBounds are added before the texture loads, so
            // they exist even when loading fails. Only the RawImage depends on a loaded texture.
            RectTransform rect = Root.AddComponent<RectTransform>();
            Root.tag = ChartConfig.ChartTag;
            RawImage rawImage = Root.GetComponent<RawImage>();
            BoxCollider boxCollider = Root.AddComponent<BoxCollider>();
            Root.AddComponent<ItemBounds>();

            Texture2D texture = ImageLoader.Instance.LoadTexture2D(texturePath, false, TextureFormat.RGBA32, true);
            if (texture != null)
            {
                if (rawImage == null)
                {
                    rawImage = Root.AddComponent<RawImage>();
                }

                // The crop target is 1.4 times the item size, clamped to the texture size and cut
                // from the texture's centre. Example: an item of 200 x 100 and a texture of 400 x
                // 400 give a 280 x 140 crop starting at (60, 130).
                int width = (int)(ItemDataChart.ChartInfo.itemWidth * 1.4f);
                int height = (int)(ItemDataChart.ChartInfo.itemHeight * 1.4f);

                int clipWidth = width > texture.width ? texture.width : width;
                int clipHeight = height > texture.height ? texture.height : height;

                Texture2D newTexture = new Texture2D(clipWidth, clipHeight);
                Color[] colors = texture.GetPixels((texture.width - clipWidth) / 2, (texture.height - clipHeight) / 2, clipWidth, clipHeight);
                newTexture.SetPixels(colors);

                newTexture.Apply();

                rawImage.texture = newTexture;
            }

            // Display and collider sizes come from the item size, not the crop size, so the
            // cropped pixels are stretched to fit. The collider is 1 unit deep.
            rect.sizeDelta = new Vector2(ItemDataChart.ChartInfo.itemWidth, ItemDataChart.ChartInfo.itemHeight);
            boxCollider.size = new Vector3(ItemDataChart.ChartInfo.itemWidth, ItemDataChart.ChartInfo.itemHeight, 1);
        }

        /// <summary>
        /// Applies the stored x, y and rotation to obj while keeping its current z. The
        /// RectTransform and collider are each sized to Width x Height only if present, with a
        /// collider depth of 1.
        /// </summary>
        private new void AdjustImageSize(GameObject obj)
        {
            obj.transform.localPosition = new Vector3(ItemDataChart.LocalPosition.x, ItemDataChart.LocalPosition.y,
                obj.transform.localPosition.z);
            obj.transform.localEulerAngles = ItemDataChart.LocalRotation;
            Vector2 size = new Vector2(ItemDataChart.Width, ItemDataChart.Height);
            RectTransform rect = obj.GetComponent<RectTransform>();
            if (rect != null)
            {
                rect.sizeDelta = size;
            }
            BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.size = new Vector3(size.x, size.y, 1);
            }
        }
        /// <summary>
        /// 更新图表
        /// </summary>
        public void UpdateChart(bool keepControl = true)
        {
            // Nothing happens before Create has made the root. SVG charts return before _chartObj
            // is set, so this method never assigns it for them.
            if (Root == null)
            {
                return;
            }

            if(ItemDataChart.IsSVGChart)
            {
                return;
            }

            GameObject chart = null;
            GraphAndChart graph = Root.GetComponentInChildren<GraphAndChart>();
            if (graph != null)
            {
                // An existing chart object is handed to CreateChart so it is rebuilt in place
                // rather than duplicated.
                chart = graph.gameObject;
            }
            // CreateChart returns the object to use. It is parented with worldPositionStays false,
            // so its local layout is kept under the root.
            chart = ChartUtility.CreateChart(chart, ChartInfo);
            chart.transform.SetParent(Root.transform, false);

            // The collider covers width, height and chart depth times the item scale; SetScale
            // must keep the same formula.
            ChartUtility.GetComponent<BoxCollider>(Root.gameObject).size = new Vector3(ChartInfo.width, ChartInfo.height, ChartInfo.GetDepth())*ItemDataChart.scale;

            if (ChartConfig.IsEdit)
            {
                ChartIntelligentEdit chartIntelligentEdit = Root.transform.GetComponentInParentDeep<ChartIntelligentEdit>();
                // Keeps a selected data column selected after the rebuild when asked; otherwise
                // editing controls and highlight effects are cleared.
                if (keepControl && chartIntelligentEdit != null && chartIntelligentEdit.isSelectedDataColumn)
                {
                    chartIntelligentEdit.ReselectDataColumn();
                }
                else
                {
                    SingletonBase<ChartConfig>.Instance.HideControl();
                    SingletonBase<SelectedEffMgr>.Instance.Clear();
                }
            }
            // Writes the sizes back into the item data, so ChartInfo drives the saved values.
            Width = ChartInfo.width;
            Height = ChartInfo.height;
            Depth = ChartInfo.GetDepth();
            // _chartObj is stored for SetScale. The chart is scaled by the item scale, which
            // matches the collider formula above.
            _chartObj = chart;
            chart.transform.localScale = Vector3.one*ItemDataChart.scale;
        }

        /// <summary>
        /// Requires UpdateChart to have run first, since it sets _chartObj.
        /// </summary>
        public void SetScale(float scale)
        {
            ItemDataChart.scale = scale;
            _chartObj.transform.localScale = Vector3.one*ItemDataChart.scale;
            // Only the chart object and the root collider change; the root's own transform is
            // untouched. Example: a chart of 4 x 3 with depth 1 at scale 2 gets an 8 x 6 x 2
            // collider.
            ChartUtility.GetComponent<BoxCollider>(Root.gameObject).size = new Vector3(ChartInfo.width, ChartInfo.height, ChartInfo.GetDepth())*ItemDataChart.scale;
        }

        /// <summary>
        /// 删除图表模型
        /// </summary>
        public void DeleteChartModel()
        {
            // Destroys immediately so a following GetComponentInChildren cannot find the old
            // chart.
            GraphAndChart graphChart = Root.GetComponentInChildren<GraphAndChart>();
            if (graphChart != null)
            {
                GameObject.DestroyImmediate(graphChart.gameObject);
            }
        }

        #region 设置编辑项图表

        public void SetCurrCellItem(int rowIndex, int columnIndex, bool selectCell = true)
        {
            // Forwards the indices unchanged to GraphAndChart, and does nothing when the chart has
            // no GraphAndChart. InEditChart's UpdateChart adds one to each index before its own
            // call.
            GraphAndChart graphChart = Root.GetComponentInChildren<GraphAndChart>();
            if (graphChart != null)
            {
                graphChart.SetCurrCellItem(rowIndex, columnIndex, selectCell);
            }
        }

        #endregion

        #region 编辑模式下播放全屏

        public void PlayInFullScreen()
        {
        }

        #endregion
        void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
        {
        }

        IEnumerator ShowChart()
        {
            yield return null;
        }
    }
}
