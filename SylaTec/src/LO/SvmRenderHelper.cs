/*
 * Renders slide objects into PNG or SVG files through a render service and writes the results back
 * onto their items. Native requests go through RenderSdkApi and are recorded in _requestDic. Their
 * JSON results are matched to those records when the callback runs, after Loom has moved it onto
 * Unity's main thread. PNG requests off Windows go to SvmNetwork over HTTP instead. On success the
 * item's data is updated and the request's callback is invoked. The output file is then handed to
 * ResFactory for caching, and its reply replaces the item's resource file and path. Setting
 * Running to false makes every later result be dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.PPTParse;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using Svg;
using UnityEngine;
using GarreLor;
using LordeMex;

namespace SylaTec.LO
{
    public static class SvmRenderHelper
    {
        /// <summary>
        /// Shape of the JSON that a render reports. JsonUtility fills fields by name and leaves any
        /// missing ones at their default, so an absent result reads as false.
        /// </summary>
        public struct Result
        {
            public string type;
            public string filesource;
            public string outpath;
            public string guid;
            public bool result;
        }

        public abstract class SvmRenderParamBase
        {
            public enum SrcObjectType
            {
                Table,
                Chart,
                Formula
            }

            public string fileId;
            public string binaryData;
            public string pageId;

            public string xmlId;
            // image:Data.Image, Table: ItemData, Chart: ItemDataChart
            public BaseInstance item;

            public string savePath;
            // in unit
            public float width;
            public float height;

            public SrcObjectType srcObjectType;
            /// <summary>
            /// Lowercase name sent to the library as the object type. A value outside the three
            /// members gives null, which the SDK wrapper sends as only a terminator.
            /// </summary>
            public string src_obj_type
            {
                get
                {
                    string objType = null;
                    switch (srcObjectType)
                    {
                        case SrcObjectType.Table: objType = "table";break;
                        case SrcObjectType.Chart: objType = "chart";break;
                        case SrcObjectType.Formula: objType = "formula";break;
                    }

                    return objType;
                }
            }

            public LOSlideItemData slideitem;
            /// <summary>
            /// Invoked with the updated item only after a successful render whose output file
            /// exists and whose item type is handled.
            /// </summary>
            public Action<BaseInstance> callback;
        }

        public class SvmRenderPngParam : SvmRenderParamBase
        {
            /// <summary>
            /// Passed to the native PNG call as text; the HTTP path does not send it.
            /// </summary>
            public float zoom_rate = 1.0f;
        }
        public class SvmRenderSvgParam : SvmRenderParamBase
        {
        }

        /// <summary>
        /// Pending native requests. PNG requests are keyed by the id the library returns and looked
        /// up by the guid in the result. SVG requests are keyed by the local uuid. An entry is
        /// removed when its result is matched.
        /// </summary>
        private static Dictionary<string, SvmRenderParamBase> _requestDic = new Dictionary<string, SvmRenderParamBase>();

        /// <summary>
        /// Read by every result callback. When false, results are dropped after the native delegate
        /// is released, and items are left untouched.
        /// </summary>
        private static bool _running = false;
        public static bool Running
        {
            get => _running;
            set => _running = value;
        }
        
        /// <summary>
        /// Windows renders PNG through the native library; any other platform sends the same data
        /// over HTTP.
        /// </summary>
        public static void AsyncRequest_PNG(SvmRenderPngParam param) {
            if (PlatformUtility.IsWindows)
            {
                AsyncRequestWindows_PNG(param);
                return;
            }
            AsyncRequestHttp_PNG(param);
        }
        

        /// <summary>
        /// SVG has no HTTP fallback and always goes through the native library.
        /// </summary>
        public static void AsyncRequest_SVG(SvmRenderSvgParam param) {
            AsyncRequestWindows_SVG(param);
        }

        private static void AsyncRequestWindows_PNG(SvmRenderPngParam param) {
            // RenderSdkApi keeps the callback alive under this key, and the lambda passes the same
            // value to RemoveCallback.
            string uuid = System.Guid.NewGuid().ToString();

            // The render library calls back on a thread of its own: the lambda only queues the result for the main
            // thread, which drops the delegate from RenderSdkApi in a later frame, then applies the result.
            var guid = RenderSdkApi.ASyncCreateRenderTaskBySource_PNG(uuid, param.binaryData, param.savePath, (result) => Loom.QueueOnMainThread(() => {
                // Released first, before any early return, so every result that reaches the main
                // thread frees its delegate.
                RenderSdkApi.RemoveCallback(uuid);
                if (!_running)
                    return;

                if (!string.IsNullOrEmpty(result))
                {
                    var res = JsonUtility.FromJson<Result>(result);
                    SvmRenderParamBase requestParam;
                    // The guid inside the JSON finds the request only if it equals the id the SDK
                    // returned and this method stored at its end.
                    if (_requestDic.TryGetValue(res.guid, out requestParam))
                    {
                        _requestDic.Remove(res.guid);
                        if (res.result)
                        {
                            // A successful flag with an empty or missing output file updates
                            // nothing and fires no callback.
                            if (requestParam is SvmRenderPngParam && !string.IsNullOrEmpty(res.outpath) && File.Exists(res.outpath))
                            {
                                BaseInstance item = requestParam.item;
                                if (item is ItemImageComp)
                                {
                                    (item as ItemImageComp).Data.AbsolutePath = res.outpath;
                                }
                                else
                                {
                                    // Returns before the caller's callback and the caching step,
                                    // so unsupported items are never reported back.
                                    Debug.LogErrorFormat("ItemType:{0} is not supported", item.GetType());
                                    return;
                                }

                                requestParam.callback?.Invoke(item);
                                // Caching starts after the callback, so the callback sees the
                                // render output path. The cache's reply then overwrites ResFile
                                // and AbsolutePath, and the last enumerated entry wins if there
                                // are several.
                                ResFactory.Instance.SaveLocalResourceToCache(res.outpath, delegate (Dictionary<string, string> resDic, string errorMsg) {
                                    //保存数据引擎返回的文件路径
                                    if (resDic != null)
                                    {
                                        foreach (var kvp in resDic)
                                        {
                                            item.Data.ResFile = kvp.Key;
                                            item.Data.AbsolutePath = kvp.Value;
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat("## Uni Error ## Cls:SvmRenderHelper Func:AsyncRequestWindows_PNG PageIndex:{0} Outpath:{1} Info:Get svm(png) source fail", requestParam.pageId, res.outpath);
                        }
                    }
                }
            }),param.width * UnitConverter.ImageDpiRatio, param.height * UnitConverter.ImageDpiRatio, param.zoom_rate, param.src_obj_type);
            // Stored once the native call has returned its id. The queued lambda reads _requestDic
            // later, on the main thread.
            _requestDic[guid] = param;
        }

        private static void AsyncRequestWindows_SVG(SvmRenderSvgParam param)
        {
            string uuid = System.Guid.NewGuid().ToString();
            // Sizes are truncated to whole pixels and raised to at least 1: a scaled width of 0.6
            // truncates to 0 and is sent as 1, as is any negative value.
            var renderWidth = (int)(param.width * UnitConverter.ImageDpiRatio);
            renderWidth = renderWidth > 0 ? renderWidth : 1;
            var renderHeight = (int)(param.height * UnitConverter.ImageDpiRatio);
            renderHeight = renderHeight > 0 ? renderHeight : 1;
            // Keyed by the local uuid and stored before the call, so the entry exists even if the
            // callback fires at once; the id the library returns is not used.
            _requestDic[uuid] = param;
            var guid = RenderSdkApi.ASyncCreateRenderTaskBySource_SVG(uuid, param.binaryData, param.savePath, (result) => Loom.QueueOnMainThread(() =>
            {
                RenderSdkApi.RemoveCallback(uuid);
                if (!_running)
                    return;

                if (!string.IsNullOrEmpty(result))
                {
                    var res = JsonUtility.FromJson<Result>(result);

                    if (_requestDic.TryGetValue(uuid, out SvmRenderParamBase requestParam))
                    {
                        _requestDic.Remove(uuid);
                        if (res.result)
                        {
                            if (requestParam is SvmRenderSvgParam && !string.IsNullOrEmpty(res.outpath) && File.Exists(res.outpath))
                            {
                                BaseInstance item = requestParam.item;
                                // Chart, formula and form items take the SVG text from the output
                                // file and are marked as not real items. Shape items take the SVG
                                // from the result's filesource instead.
                                if (item is ItemChart)
                                {
                                    var itemChart = item as ItemChart;
                                    itemChart.ItemDataChart.IsRealItem = false;
                                    itemChart.ItemDataChart.svgContent = File.ReadAllText(res.outpath);
                                }
                                else if (item is ItemMathComp)
                                {
                                    var itemDataChart = (item as ItemMathComp).itemDataMath;
                                    itemDataChart.IsRealItem = false;
                                    itemDataChart.svgContent = File.ReadAllText(res.outpath);
                                }
                                else if (item is ItemFormComp)
                                {
                                    var itemForm = item as ItemFormComp;
                                    itemForm.itemDataForm.IsRealItem = false;
                                    itemForm.itemDataForm.svgContent = File.ReadAllText(res.outpath);
                                }
                                else if (item is ItemShape2D)
                                {
                                    (item as ItemShape2D).ItemDataShape2D.SvgDoc = res.filesource;
                                }
                                else if (item is ItemImageComp)
                                {
                                    try
                                    {
                                        // Image items parse the SVG text in filesource and
                                        // rasterize it at the document's own width and height. The
                                        // bitmap is saved to the request's savePath, and the using
                                        // block disposes it.
                                        var svgDocument = SvgDocument.FromSvg<SvgDocument>(res.filesource);
                                        int zoom = 1; //not using zoom
                                        svgDocument.Width = svgDocument.Width * zoom;
                                        svgDocument.Height = svgDocument.Height * zoom;
                                        svgDocument.X = svgDocument.X * zoom;
                                        svgDocument.Y = svgDocument.Y * zoom;
                                        using (var image = svgDocument.Draw((int)svgDocument.Width, (int)svgDocument.Height))
                                        {
                                            image.Save(param.savePath);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed rasterization is only logged; the callback and
                                        // the caching below still run for the item.
                                        Debug.LogErrorFormat("## Uni Error ## Cls:SvmRenderHelper Func:AsyncRequestWindowsSVG PageIndex:{0} Info:{1}", param.pageId, ex);
                                    }
                                }
                                else
                                {
                                    Debug.LogErrorFormat("ItemType:{0} is not supported", item.GetType());
                                    return;
                                }
                                requestParam.callback?.Invoke(item);
                                // Caches res.outpath, the library's output file, even for image
                                // items whose bitmap went to savePath.
                                ResFactory.Instance.SaveLocalResourceToCache(res.outpath, delegate (Dictionary<string, string> resDic, string errorMsg) {
                                    //保存数据引擎返回的文件路径
                                    if (resDic != null)
                                    {
                                        foreach (var kvp in resDic)
                                        {
                                            item.Data.ResFile = kvp.Key;
                                            item.Data.AbsolutePath = kvp.Value;
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            Debug.LogErrorFormat("## Uni Error ## Cls:SvmRenderHelper Func:AsyncRequestWindowsSVG PageIndex:{0} Outpath:{1} Info:Get svm(svg) source fail", requestParam.pageId, res.outpath);
                        }
                    }
                }
            }),renderWidth,renderHeight, param.src_obj_type);        
        }

        /// <summary>
        /// The HTTP path keeps no request table: the closure captures param, so the result applies
        /// directly to its item. Only the scaled size is sent, without the zoom rate or object
        /// type.
        /// </summary>
        private static void AsyncRequestHttp_PNG(SvmRenderPngParam param)
        {
            SvmNetwork.Instance.Request(param.binaryData, param.savePath, (Result res) => {
                if (!_running)
                    return;

                SvmRenderParamBase param_base = param;

                if (res.result)
                {
                    // Besides a successful flag, this needs an image item and an existing output
                    // file. Otherwise nothing happens and no callback fires.
                    if (param_base is SvmRenderPngParam && param_base.item is ItemImageComp && !string.IsNullOrEmpty(res.outpath) && File.Exists(res.outpath))
                    {
                        BaseInstance item = param_base.item;
                        if (item is ItemImageComp)
                        {
                            (item as ItemImageComp).Data.AbsolutePath = res.outpath;
                        }
                        else
                        {
                            Debug.LogErrorFormat("ItemType:{0} is not supported",item.GetType());
                            return;
                        }

                        param_base.callback?.Invoke(item);
                        // Same caching as the native path: the cache's reply overwrites ResFile
                        // and AbsolutePath after the callback has run.
                        ResFactory.Instance.SaveLocalResourceToCache(res.outpath, delegate (Dictionary<string, string> resDic, string errorMsg) {
                            //保存数据引擎返回的文件路径
                            if (resDic != null)
                            {
                                foreach (var kvp in resDic)
                                {
                                    item.Data.ResFile = kvp.Key;
                                    item.Data.AbsolutePath = kvp.Value;
                                }
                            }
                        });
                    }
                }
                else
                {
                    Debug.LogErrorFormat("## Uni Error ## Cls:SvmRenderHelper Func:AsyncRequestHttp_PNG PageIndex:{0} Outpath:{1} Info:Get svm(png) source fail", param_base.pageId, res.outpath);
                }
            },param.width * UnitConverter.ImageDpiRatio, param.height * UnitConverter.ImageDpiRatio);
        }
    }
}
