/*
 * Drives per-type smooth transitions between a previous and a current version of scene items, and
 * gives each created item a unique key in its extra properties. Init subscribes to item creation
 * and undo-redo operation events. It also fills two type-keyed dictionaries, one of compare
 * handlers and one of transition handlers, for charts, text, 2D shapes and photo walls; Release
 * removes all of it. A compare handler decides whether two items are alike enough. A transition
 * handler starts tweens or a coroutine lasting GetEffectTime seconds, a value read from the shared
 * Back flag at each call. Operation handlers registered per exact operation type run as undo-redo
 * operations arrive, with batched operations unpacked first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GalroRo;
using EltaTix;
using EltaTix.UndoRedoOperations;
using PriviZo.DataProvider.BaseData;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using PriviZo.UndoRedo;
using SVGImporter;
using SVGImporter.Utils;
using UnityEngine;
using UnityEngine.Events;
using Autofac;


namespace  SylaTec
{
    [RegisterAttribute(Singleton = true)]
    public class SmoothEffectManager
    {
        /// <summary>
        /// Key under which each item's ExtraPropDic stores its ItemCopySmoothKey object; inside
        /// this class the bare name means this constant, while new ItemCopySmoothKey(...) names the
        /// class.
        /// </summary>
        public const string ItemCopySmoothKey = "rawid";
        /// <summary>
        /// When true, GetEffectTime returns 1 / BackSpeedRate instead of EffectTime; it is read at
        /// each call, so changing it while ShapeColorTransition runs changes that coroutine's
        /// remaining duration.
        /// </summary>
        public bool Back = false;
        /// <summary>
        /// Item移动动画播放时间 秒
        /// </summary>
        public const float EffectTime = 1f;

        /// <summary>
        /// Runs on the garbage collector's finalizer when the instance is collected and only logs.
        /// </summary>
        ~SmoothEffectManager()
        {
            LogHelper.Log("SmoothEffectManager free");
        }
        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by callers show up in it
        /// and Release clears them too.
        /// </summary>
        public Dictionary<Type, SmoothDelegate> GetCustomItemSmoothDic
        {
            get { return _customSmoothItemTransitionDic; }
        }
        /// <summary>
        /// Same live-dictionary rule as GetCustomItemSmoothDic.
        /// </summary>
        public Dictionary<Type, ItemCompareDelegate> CustomItemCompareDic
        {
            get { return _customItemCompareDic; }
        }
        /// <summary>
        /// Transition handler for one item type; when several handlers are combined on one key with
        /// +=, invoking the delegate returns only the last handler's int.
        /// </summary>
        public delegate int SmoothDelegate(BaseInstance fromItem, BaseInstance toItem, PriviZo.PPTSceneModule.SceneTrack fromTrackInfo, PriviZo.PPTSceneModule.SceneTrack toTrackInfo);
        /// <summary>
        /// Decides whether a pair of items qualifies for a smooth transition; ChartCompare,
        /// ShapeCompare and PhotoWallCompare return false when either item is not of their type.
        /// </summary>
        public delegate bool ItemCompareDelegate(BaseInstance fromItem, BaseInstance toItem);

        /// <summary>
        /// Maps an exact operation type to the handlers run by OnOperationAdded; Release leaves
        /// this table untouched.
        /// </summary>
        private Dictionary<Type, UnityAction<UndoRedoOperation>> _onOperationAddedActionDic = new Dictionary<Type, UnityAction<UndoRedoOperation>>();
        /// <summary>
        /// Removing before adding keeps one copy per action: calling twice with the same method for
        /// the same T leaves it registered once, since removing an absent delegate does nothing.
        /// </summary>
        public void AddOnOperationAddedAction<T>(UnityAction<UndoRedoOperation> action) where T : UndoRedoOperation
        {
            if (_onOperationAddedActionDic.ContainsKey(typeof(T)))
            {
                _onOperationAddedActionDic[typeof(T)] -= action;
                _onOperationAddedActionDic[typeof(T)] += action;
            }
            else
            {
                _onOperationAddedActionDic[typeof(T)] = action;
            }
        }

        private Dictionary<Type, SmoothDelegate> _customSmoothItemTransitionDic = new Dictionary<Type, SmoothDelegate>();
        private Dictionary<Type, ItemCompareDelegate> _customItemCompareDic = new Dictionary<Type, ItemCompareDelegate>();

        /// <summary>
        /// Must not run twice without Release in between: Dictionary.Add throws when a key is
        /// already present, so a second call fails at the first Add.
        /// </summary>
        public void Init()
        {
            FileManager.Instance.OnItemCreated += Instance_OnItemCreated;
            UndoRedoManager.Instance.OnOperationAdded += Instance_OnOperationAdded;
            // Each key is added with a null value and the handler is then appended with +=, which
            // turns null into a single-method delegate; more handlers can be combined onto the
            // same key.
            _customSmoothItemTransitionDic.Add(typeof(ItemChart), null);
            _customSmoothItemTransitionDic[typeof(ItemChart)] += ChartSmoothTransition;
            _customSmoothItemTransitionDic.Add(typeof(PriviZo.FlyingText3D.ItemText.ItemText), null);
            _customSmoothItemTransitionDic[typeof(PriviZo.FlyingText3D.ItemText.ItemText)] += TextSmoothTransition;
            _customSmoothItemTransitionDic.Add(typeof(ItemShape2D), null);
            _customSmoothItemTransitionDic[typeof(ItemShape2D)] += ShapeSmoothTransition;
            _customSmoothItemTransitionDic.Add(typeof(_3DPPT_IMAGE.PhotoWallComp), null);
            _customSmoothItemTransitionDic[typeof(_3DPPT_IMAGE.PhotoWallComp)] += PhotoWallSmoothTransition;

            _customItemCompareDic.Add(typeof(ItemChart), null);
            _customItemCompareDic[typeof(ItemChart)] += ChartCompare;
            _customItemCompareDic.Add(typeof(ItemShape2D), null);
            _customItemCompareDic[typeof(ItemShape2D)] += ShapeCompare;
            _customItemCompareDic.Add(typeof(PriviZo.FlyingText3D.ItemText.ItemText), null);
            _customItemCompareDic[typeof(PriviZo.FlyingText3D.ItemText.ItemText)] += TextCompare;
            _customItemCompareDic.Add(typeof(_3DPPT_IMAGE.PhotoWallComp), null);
            _customItemCompareDic[typeof(_3DPPT_IMAGE.PhotoWallComp)] += PhotoWallCompare;
        }

        /// <summary>
        /// Unsubscribes both events, strips each built-in handler from its key, then clears both
        /// dictionaries, which also drops handlers added by callers; afterwards Init can run again.
        /// The ContainsKey checks matter because indexing a missing key would throw, for example
        /// when Init never ran.
        /// </summary>
        public void Release()
        {
            LogHelper.Log(string.Format("SmoothEffectManager release"));
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;
            UndoRedoManager.Instance.OnOperationAdded -= Instance_OnOperationAdded;
            
            var tempType = typeof(ItemChart);

            if (_customSmoothItemTransitionDic.ContainsKey(tempType))
            {
                if (null != _customSmoothItemTransitionDic[tempType])
                {
                    _customSmoothItemTransitionDic[tempType] -= ChartSmoothTransition;
                }
            }
            tempType = typeof(PriviZo.FlyingText3D.ItemText.ItemText);

            if (_customSmoothItemTransitionDic.ContainsKey(tempType))
            {
                if (null != _customSmoothItemTransitionDic[tempType])
                {
                    _customSmoothItemTransitionDic[tempType] -= TextSmoothTransition;
                }
            }
            tempType = typeof(ItemShape2D);

            if (_customSmoothItemTransitionDic.ContainsKey(tempType))
            {
                if (null != _customSmoothItemTransitionDic[tempType])
                {
                    _customSmoothItemTransitionDic[tempType] -= ShapeSmoothTransition;
                }
            }
            tempType = typeof(_3DPPT_IMAGE.PhotoWallComp);

            if (_customSmoothItemTransitionDic.ContainsKey(tempType))
            {
                if (null != _customSmoothItemTransitionDic[tempType])
                {
                    _customSmoothItemTransitionDic[tempType] -= PhotoWallSmoothTransition;
                }
            }

            tempType = typeof(ItemChart);

            if (_customItemCompareDic.ContainsKey(tempType))
            {
                if (null != _customItemCompareDic[tempType])
                {
                    _customItemCompareDic[tempType] -= ChartCompare;
                }
            }

            tempType = typeof(ItemShape2D);

            if (_customItemCompareDic.ContainsKey(tempType))
            {
                if (null != _customItemCompareDic[tempType])
                {
                    _customItemCompareDic[tempType] -= ShapeCompare;
                }
            }

            tempType = typeof(PriviZo.FlyingText3D.ItemText.ItemText);

            if (_customItemCompareDic.ContainsKey(tempType))
            {
                if (null != _customItemCompareDic[tempType])
                {
                    _customItemCompareDic[tempType] -= TextCompare;
                }
            }

            tempType = typeof(_3DPPT_IMAGE.PhotoWallComp);

            if (_customItemCompareDic.ContainsKey(tempType))
            {
                if (null != _customItemCompareDic[tempType])
                {
                    _customItemCompareDic[tempType] -= PhotoWallCompare;
                }
            }

            if (null != _customSmoothItemTransitionDic)
            {
                _customSmoothItemTransitionDic.Clear();
            }
            if (null != _customItemCompareDic)
            {
                _customItemCompareDic.Clear();
            }
        }

        /// <summary>
        /// Expects e to be an UndoRedoItemShape2D; every ItemShape2D among its edited items gets a
        /// fresh GUID key replacing whatever it carried, and other entries are skipped.
        /// </summary>
        private void OnShapeChanged(UndoRedoOperation e)
        {
            var operation = e as UndoRedoItemShape2D;
            for (int i = 0; i < operation.UndoEditItems.Count; ++i)
            {
                var itemSessionShape = operation.UndoEditItems[i] as ItemShape2D;
                if (null != itemSessionShape)
                {
                    itemSessionShape.Data.ExtraPropDic[ItemCopySmoothKey] = new ItemCopySmoothKey(Guid.NewGuid().ToString());
                }
            }
        }

        private void Instance_OnOperationAdded(object sender, UndoRedoOpeationAddEventArgs e)
        {
            OnOperationAdded(e.Operation);
        }

        /// <summary>
        /// Recursively unpacks UndoRedoMultiOperations so handlers see each inner operation, never
        /// the batch itself; a batch with a null list does nothing, and UndoRedoActionModify
        /// operations are skipped.
        /// </summary>
        private void OnOperationAdded(UndoRedoOperation e)
        {
            if (e is UndoRedoMultiOperations)
            {
                var multiOperations = (e as UndoRedoMultiOperations).Operations;

                if (null != multiOperations)
                {
                    for (int i = 0; i < multiOperations.Count; ++i)
                    {
                        OnOperationAdded(multiOperations[i]);
                    }
                    return;
                }
            }
            else if (!(e is UndoRedoActionModify))
            {
                // Matching is on the exact runtime type, so a handler registered for a base
                // operation type does not fire for a subclass.
                foreach (var key in _onOperationAddedActionDic)
                {
                    if (key.Key == e.GetType())
                    {
                        key.Value?.Invoke(e);
                    }
                }
            }
        }

        /// <summary>
        /// Ensures each created item with data ends up with a non-empty key. A missing entry, a
        /// null value, or a value whose ToString is null or empty is replaced by a new GUID. An
        /// existing non-empty key is kept, and items without data are only logged.
        /// </summary>
        private void Instance_OnItemCreated(object sender, ItemCreatedEventArgs e)
        {
            // Because the loop sits inside the try, an exception on one item is logged and the
            // remaining items of that event are left unprocessed.
            try
            {
                var newItems = e.Items;
                if (null != newItems)
                {
                    for (int i = 0; i < newItems.Count; ++i)
                    {
                        var newItem = newItems[i];
                        if (null != newItem)
                        {
                            if (null != newItem.Data)
                            {
                                if (null == newItem.Data.ExtraPropDic)
                                {
                                    newItem.Data.ExtraPropDic = new Dictionary<string, object>();
                                }
                                // Example: an ItemCopySmoothKey built with the parameterless
                                // constructor returns null from ToString, so it counts as empty
                                // and is replaced.
                                if (!newItem.Data.ExtraPropDic.ContainsKey(ItemCopySmoothKey) || null == newItem.Data.ExtraPropDic[ItemCopySmoothKey] ||
                                    string.IsNullOrEmpty(newItem.Data.ExtraPropDic[ItemCopySmoothKey].ToString()))
                                {
                                    newItem.Data.ExtraPropDic[ItemCopySmoothKey] = new ItemCopySmoothKey(Guid.NewGuid().ToString());
                                }
                            }
                            else
                            {
                                LogHelper.LogError(string.Format("{0} ItemCreated data is null", newItem.GetType()));
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogError(exc);
            }
        }

        /// <summary>
        /// Animates each chart material from the previous chart's colors to the current chart's.
        /// The current materials are first set to the old top and bottom colors, then DOTween
        /// tweens them to their own values over GetEffectTime.
        /// </summary>
        private int ChartSmoothTransition(BaseInstance lastItem, BaseInstance currItem, PriviZo.PPTSceneModule.SceneTrack fromTrackInfo, PriviZo.PPTSceneModule.SceneTrack toTrackInfo)
        {
            // The previous chart's material count indexes both charts, so the current chart needs
            // at least that many materials and chartMat entries; ChartCompare requires equal
            // material counts.
            var itemChartLast = lastItem as ItemChart;
            var itemChart = currItem as ItemChart;
            // chart不受操作栈影响 需要设置为当前layer层
            BasicOperation.GameObjectExtensions.SetLayerForEntireHierarchy(itemChart.Root, 18);
            for (int i = 0; i < itemChartLast.ChartInfo.materials.Count; ++i)
            {
                Color color1 = itemChartLast.ChartInfo.materials[i].color1;
                Color color2 = itemChart.ChartInfo.materials[i].color1;
                // A Single material uses color1 for both ends, so a Single red material on the
                // previous chart starts both top and bottom red.
                Color colorBottomFrom = itemChartLast.ChartInfo.materials[i].color2;
                if (itemChartLast.ChartInfo.materials[i].materialType == ChartMaterialType.Single)
                {
                    colorBottomFrom = itemChartLast.ChartInfo.materials[i].color1;
                }
                Color colorBottomTo = itemChart.ChartInfo.materials[i].color2;
                if (itemChart.ChartInfo.materials[i].materialType == ChartMaterialType.Single)
                {
                    colorBottomTo = itemChart.ChartInfo.materials[i].color1;
                }
                string nameTop = "_ColorTop";
                string nameBottom = "_ColorBottom";
                // Setting the start colors before the tweens makes them run from the old colors,
                // since DOColor tweens from the material's current value.
                itemChart.ChartInfo.chartMat[i].SetColor(nameTop, color1);
                itemChart.ChartInfo.chartMat[i].SetColor(nameBottom, colorBottomFrom);
                //逐渐改变颜色
                itemChart.ChartInfo.chartMat[i].DOColor(color2, nameTop, GetEffectTime());
                itemChart.ChartInfo.chartMat[i].DOColor(colorBottomTo, nameBottom, GetEffectTime());
            }

            // 相机正常过渡就行，不需要加上偏移量
            return 1;
        }

        /// <summary>
        /// Returns true only when all of these hold: both items are charts with the same chart
        /// type, material count, child chart index and table size; the previous chart has no
        /// Shader-type material; and every cell value is equal. For example, two identical 2 by 3
        /// tables pass, while changing a single cell fails.
        /// </summary>
        private bool ChartCompare(BaseInstance lastItem, BaseInstance currItem)
        {
            var itemChartLast = lastItem as ItemChart;
            var itemChart = currItem as ItemChart;

            if (null != itemChartLast && null != itemChart)
            {
                var tableLast = itemChartLast.ChartInfo.table;
                var tableCurr = itemChart.ChartInfo.table;

                if (itemChartLast.ChartInfo.chartType == itemChart.ChartInfo.chartType &&
                    itemChartLast.ChartInfo.materials.Count == itemChart.ChartInfo.materials.Count &&
                    itemChartLast.ChartInfo.childChartIndex == itemChart.ChartInfo.childChartIndex &&
                    tableLast.columnCount == tableCurr.columnCount &&
                    tableLast.rowCount == tableCurr.rowCount)
                {
                    for (int i = 0; i < itemChartLast.ChartInfo.materials.Count; ++i)
                    {
                        if (itemChartLast.ChartInfo.materials[i].materialType == ChartMaterialType.Shader)
                        {
                            return false;
                        }
                    }
                    // Using the previous table's sizes for both tables is valid because the sizes
                    // were just checked equal.
                    for (int i = 0; i < tableLast.rowCount; ++i)
                    {
                        for (int j = 0; j < tableLast.columnCount; ++j)
                        {
                            if (tableLast.Rows[i].RowItems[j].Value != tableCurr.Rows[i].RowItems[j].Value)
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Puts the target shape back into the source's style at once, then starts
        /// ShapeColorTransition to fade its fill and line colors to the target's own.
        /// </summary>
        private int ShapeSmoothTransition(BaseInstance fromitem, BaseInstance toitem, PriviZo.PPTSceneModule.SceneTrack fromtrackinfo, PriviZo.PPTSceneModule.SceneTrack totrackinfo)
        {
            ItemShape2D toShape = toitem as ItemShape2D;
            ItemShape2D shape = fromitem as ItemShape2D;
            // Both properties are cloned first, so the target style is still available after
            // OnUpdateProperty applies the source style to the target shape.
            var oriProperty = toShape.CurrentType.Property.Clone();
            var fromProperty = shape.CurrentType.Property.Clone();
            //重置成from的样式
            toShape.OnUpdateProperty(fromProperty, -1, true, true);
            //颜色变化
            PRIRAVEXCommon.Task.CreateTask(ShapeColorTransition(shape, toShape, oriProperty, fromProperty),true);
            return 1;
        }

        /// <summary>
        /// Shape type, fill type, line type and dash settings must match exactly, while fill
        /// opacity, line width and line opacity may differ by less than 0.01; e.g. opacities 0.50
        /// and 0.505 match, but 0.50 and 0.52 do not.
        /// </summary>
        public bool ShapeCompare(BaseInstance fromItem, BaseInstance toItem)
        {
            var fromShape = fromItem as ItemShape2D;
            var currShape = toItem as ItemShape2D;

            if (null != fromShape && null != currShape)
            {
                if (fromShape.ItemDataShape2D.ShapeType == currShape.ItemDataShape2D.ShapeType &&
                    fromShape.CurrentType.Property.FillProperty.FillData.FillType == currShape.CurrentType.Property.FillProperty.FillData.FillType &&
                    Math.Abs(fromShape.CurrentType.Property.FillProperty.FillData.Opacity - currShape.CurrentType.Property.FillProperty.FillData.Opacity) < 0.01f &&
                    fromShape.CurrentType.Property.LineStyleProperty.LineData.PropertyLineType == currShape.CurrentType.Property.LineStyleProperty.LineData.PropertyLineType &&
                    Math.Abs(fromShape.CurrentType.Property.LineStyleProperty.LineData.Width - currShape.CurrentType.Property.LineStyleProperty.LineData.Width) < 0.01f &&
                    Math.Abs(fromShape.CurrentType.Property.LineStyleProperty.LineData.Opacity - currShape.CurrentType.Property.LineStyleProperty.LineData.Opacity) < 0.01f &&
                    fromShape.CurrentType.Property.LineStyleProperty.LineData.DashedArray == currShape.CurrentType.Property.LineStyleProperty.LineData.DashedArray &&
                    fromShape.CurrentType.Property.LineStyleProperty.LineData.DashedType == currShape.CurrentType.Property.LineStyleProperty.LineData.DashedType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool TextCompare(BaseInstance fromItem, BaseInstance toItem)
        {
            return TransitionText.IsValid(fromItem, toItem);
        }

        /// <summary>
        /// Performs no animation and returns 1, the same value the chart handler returns.
        /// </summary>
        private int PhotoWallSmoothTransition(BaseInstance fromItem, BaseInstance toItem, PriviZo.PPTSceneModule.SceneTrack fromtrackinfo, PriviZo.PPTSceneModule.SceneTrack totrackinfo)
        {
            var fromphotoWallComp = fromItem as _3DPPT_IMAGE.PhotoWallComp;
            var itemDataPhotoWall = fromphotoWallComp.itemDataPhotoWall;

            int fromShowType = (int)itemDataPhotoWall.ShowType;
            return 1;
        }

        /// <summary>
        /// Besides equal show type, image show type and play mode, the resource lists must have the
        /// same length and equal entries in the same order, so the same files listed in another
        /// order do not match.
        /// </summary>
        private bool PhotoWallCompare(BaseInstance fromItem, BaseInstance toItem)
        {
            var fromphotoWallComp = fromItem as _3DPPT_IMAGE.PhotoWallComp;
            var currphotoWallComp = toItem as _3DPPT_IMAGE.PhotoWallComp;

            if (null != fromphotoWallComp && null != currphotoWallComp)
            {
                var fromItemData = fromphotoWallComp.itemDataPhotoWall;
                var currItemData = currphotoWallComp.itemDataPhotoWall;
                if (fromItemData.ShowType == currItemData.ShowType &&
                    fromItemData.ImageShowType == currItemData.ImageShowType &&
                    fromItemData.PlayMode == currItemData.PlayMode &&
                    fromItemData.ResFiles.Count == currItemData.ResFiles.Count)
                {
                    for (int i = 0; i < fromItemData.ResFiles.Count; ++i)
                    {
                        if (fromItemData.ResFiles[i] != currItemData.ResFiles[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Coroutine that, each fixed update, blends the fill and line colors from lastProperty's
        /// toward oriProperty's and reapplies the whole property to currShape, then applies
        /// oriProperty itself once time is up.
        /// </summary>
        private System.Collections.IEnumerator ShapeColorTransition(ItemShape2D lastShape, ItemShape2D currShape, Shape2DProperty oriProperty, Shape2DProperty lastProperty)
        {
            var startTime = Time.time;
            Color firstFillEndColor = lastProperty.FillProperty.FillData.SvgColor.color;
            Color firestLineEndColor = lastProperty.LineStyleProperty.LineData.Color.color;
            Color lastFillColor = new Color(firstFillEndColor.r, firstFillEndColor.g, firstFillEndColor.b, firstFillEndColor.a);
            Color lastLineColor = new Color(firestLineEndColor.r, firestLineEndColor.g, firestLineEndColor.b, firestLineEndColor.a);
            float currtime;
            do
            {
                currtime = Time.time - startTime;
                // PingPong over T, divided by T, rises from 0 to 1 during the first T seconds. The
                // loop ends at the first step where elapsed time exceeds T, so the last blend is
                // slightly under 1: T = 1 with 1.02 s elapsed gives 0.98. The call after the loop
                // then sets the exact target.
                float colorTime = Mathf.PingPong(currtime, GetEffectTime()) / GetEffectTime();
                currShape.CurrentType.Property.FillProperty.FillData.SvgColor.color = Color.Lerp(lastFillColor, oriProperty.FillProperty.FillData.SvgColor.color, colorTime);
                // The line color is read, changed and assigned back to LineData.Color so the
                // stored line data holds the new color.
                SVGColor lineColor = currShape.CurrentType.Property.LineStyleProperty.LineData.Color;
                lineColor.color = Color.Lerp(lastLineColor, oriProperty.LineStyleProperty.LineData.Color.color, colorTime);
                currShape.CurrentType.Property.LineStyleProperty.LineData.Color = lineColor;
                currShape.OnUpdateProperty(currShape.CurrentType.Property, -1, true, true);
                // WaitForFixedUpdate ties the step rate to the physics timestep while progress
                // follows Time.time, so the number of steps varies but the duration does not.
                yield return new WaitForFixedUpdate();
            }
            while (!(currtime > GetEffectTime()));
            currShape.OnUpdateProperty(oriProperty, -1, true, true);
        }

        //颜色过渡
        private void ColorTransition()
        { }

        /// <summary>
        /// Runs a fresh TransitionText over GetEffectTime with the camera-based offset from
        /// CalcTrackPositionOffset, returning -1 when DoTransition reports failure and 0 otherwise.
        /// </summary>
        private int TextSmoothTransition(BaseInstance lastItem, BaseInstance currItem, PriviZo.PPTSceneModule.SceneTrack fromTrackInfo, PriviZo.PPTSceneModule.SceneTrack toTrackInfo)
        {
            TransitionText tt = new TransitionText();

            bool ret = tt.DoTransition(lastItem, currItem, GetEffectTime(), CalcTrackPositionOffset(fromTrackInfo, toTrackInfo));
            if (!ret)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Computes where an item would sit under the current page if it stayed fixed relative to
        /// the camera while the camera moves from the previous page's track pose to the current
        /// one. The result is returned as local position, Euler angles and the x component of
        /// scale.
        /// </summary>
        public static void CalcTrackOffset(PriviZo.PPTPage.PageInstance lastPage, PriviZo.PPTPage.PageInstance currPage, Transform itemTrans, out Vector3 pos, out Vector3 angle, out float scale)
        {
            var fromTrackInfo = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(lastPage.TrackIndex);
            var toTrackInfo = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(currPage.TrackIndex);


            GameObject fromSpot = new GameObject();
            fromSpot.name = "SmoothEffectTempGo";

            fromSpot.transform.SetParent(lastPage.Root.transform);
            fromSpot.transform.localPosition = itemTrans.localPosition;
            fromSpot.transform.localEulerAngles = itemTrans.localEulerAngles;
            fromSpot.transform.localScale = itemTrans.localScale;
            GameObject camSpot1 = new GameObject();
            camSpot1.name = "SmoothEffectTempCam";
            camSpot1.transform.position = fromTrackInfo.GetCameraPos();
            camSpot1.transform.eulerAngles = fromTrackInfo.GetCameraRot();

            // Reparenting with worldPositionStays true keeps the spot's world pose, so the spot
            // then follows the camera when the camera is moved to the target pose.
            fromSpot.transform.SetParent(camSpot1.transform, true);//从当前位置，当前旋转继承

            camSpot1.transform.position = toTrackInfo.GetCameraPos();
            camSpot1.transform.eulerAngles = toTrackInfo.GetCameraRot();
            fromSpot.transform.SetParent(currPage.Root.transform, true);

            pos = fromSpot.transform.localPosition;
            angle = fromSpot.transform.localEulerAngles;
            // Only x is read, so a non-uniform scale is reduced to its x component.
            scale = fromSpot.transform.localScale.x;

            // Unity destroys objects after the current update loop rather than immediately, so
            // both temporary objects remain in the scene until then.
            GameObject.Destroy(fromSpot);
            GameObject.Destroy(camSpot1);
        }

        /// <summary>
        /// Rotates the previous camera-to-PPT-point vector by the difference of the two camera
        /// Euler rotations and subtracts the current camera-to-point vector. For example, with
        /// equal rotations, a point 10 units ahead along +z before and 8 units ahead now gives (0,
        /// 0, 2).
        /// </summary>
        public static Vector3 CalcTrackPositionOffset(PriviZo.PPTSceneModule.SceneTrack lastTrackInfo, PriviZo.PPTSceneModule.SceneTrack currTrackInfo)
        {
            var currPptPointPos = currTrackInfo.GetPPTPointPos();
            var currCameraPos = currTrackInfo.GetCameraPos();
            var currDiffPptCam = currPptPointPos - currCameraPos;

            var lastPptPointPos = lastTrackInfo.GetPPTPointPos();
            var lastCameraPos = lastTrackInfo.GetCameraPos();
            var lastDiffPptCam = lastPptPointPos - lastCameraPos;

            var deltaRot = currTrackInfo.GetCameraRot() - lastTrackInfo.GetCameraRot();
            var deltaVector = Quaternion.Euler(deltaRot) * lastDiffPptCam - currDiffPptCam;
            return deltaVector;
        }

        /// <summary>
        /// For example, a BackSpeedRate of 4 gives 0.25 seconds, and with Back false the constant
        /// one second is used; a rate of zero gives positive infinity under float division.
        /// </summary>
        public float GetEffectTime()
        {
            if (Back)
            {
                return 1f / PriviZo.TransitionEffect.EffectManager.BackSpeedRate;
            }
            return EffectTime;
        }
    }
}
