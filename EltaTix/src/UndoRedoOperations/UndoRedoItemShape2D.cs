/*
 * Captures a 2D shape item's state before and after an edit, and restores one of the two captures
 * on undo or redo. The caller runs StartRecord before the edit and EndRecord after it. EndRecord
 * reuses the start capture's svgChange flag, so both captures hold the same kind of data. With
 * svgChange set, a capture holds the svg file, svg content, shape type, size and scale; otherwise
 * it holds the shape's property set and style id. Applying a capture always ends by snapshotting
 * the page currently open in FileManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using PriviZo.UndoRedo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.ShapeComponent;
using PriviZo.DataProvider.BaseData;
using SVGImporter;
using GalroRo;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoItemShape2D : UndoRedoOperation, IUndoRedoItemOperation
    {
        /// <summary>
        /// 记录信息
        /// </summary>
        private struct RecordInfo
        {
            public ItemShape2D itemShape2D;//记录砸项属性是修改的是哪一个元素

            public bool svgChange;//是否svg发生变化,如果变化了才记录svg
            //以下是属性记录
            public Shape2DProperty property;//当前的属性位置
            public int shapeStyleId;//形状类型

            //以下是svg记录
            public SVGAssetNew svgFile;//当前svg文件
            public string svgContent;//当前svg文件内容
            public ShapeBasicType shapeType;//图形类型
            public float width;
            public float height;

            public Vector3 scale;
        }

        #region 编辑操作
        /// <summary>
        /// Returns a one-element list holding the item from the start capture, or null before
        /// StartRecord has run. UndoEditItems does the same with the end capture.
        /// </summary>
        public List<BaseInstance> RedoEditItems
        {
            get
            {
                if (this._startRecordInfo.itemShape2D != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    items.Add(this._startRecordInfo.itemShape2D);
                    return items;
                }
                return null;
            }
        }

        public List<BaseInstance> UndoEditItems
        {
            get
            {
                if (this._endRecordInfo.itemShape2D != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    items.Add(this._endRecordInfo.itemShape2D);
                    return items;
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Both captures start as default structs, whose null itemShape2D marks them as not yet
        /// recorded.
        /// </summary>
        private RecordInfo _startRecordInfo;
        private RecordInfo _endRecordInfo;

        public void StartRecord(ItemShape2D itemShape2D, bool svgChange)
        {
            _startRecordInfo = GetRecordInfo(itemShape2D, svgChange);
        }

        public void EndRecord(ItemShape2D itemShape2D)
        {
            // If StartRecord was never called, the inherited flag is false and a property capture
            // is taken.
            _endRecordInfo = GetRecordInfo(itemShape2D, _startRecordInfo.svgChange);
        }

        public bool IsVaild()
        {
            // Unless both captures name an item, Undo and Redo only run the base method.
            return _startRecordInfo.itemShape2D != null && _endRecordInfo.itemShape2D != null;
        }

        private RecordInfo GetRecordInfo(ItemShape2D itemShape2D, bool svgChange)
        {
            if (svgChange)
            {
                // In this branch property stays null and shapeStyleId stays 0.
                RecordInfo info = new RecordInfo()
                {
                    itemShape2D = itemShape2D,
                    svgChange = svgChange,
                    svgFile = (itemShape2D.CurrentType.SvgAssets as SVGAssetNew).SvgFile.Clone() as SVGAssetNew,
                    svgContent = itemShape2D.ItemDataShape2D.SvgDoc,
                    shapeType = itemShape2D.ItemDataShape2D.CurrentShape,
                    width = itemShape2D.Data.Width,
                    height = itemShape2D.Data.Height,
                    scale = itemShape2D.Data.LocalScale,
                };

                return info;
            }
            else
            {
                // In this branch svgFile and svgContent stay null, and width, height and scale
                // stay zero.
                RecordInfo infoData = new RecordInfo()
                {
                    itemShape2D = itemShape2D,
                    svgChange = svgChange,
                    property = itemShape2D.CurrentType.Property.Clone(),
                    shapeStyleId = itemShape2D.ItemDataShape2D.shapeStyleId,
                };
                return infoData;
            }
        }

        public override void Undo()
        {
            // The base call runs before the validity check, so it runs even when nothing was
            // recorded.
            base.Undo();
            if (IsVaild())
            {
                SetUndoRedoData(_startRecordInfo);
            }
        }

        public override void Redo()
        {
            base.Redo();
            if (IsVaild())
            {
                SetUndoRedoData(_endRecordInfo);
            }
        }

        private void SetUndoRedoData(RecordInfo recordInfo)
        {
            if (recordInfo.svgChange)
            {
                // Size and scale are put back on the root before the svg content is applied.
                recordInfo.itemShape2D.Root.GetComponent<RectTransform>().sizeDelta = new Vector2(recordInfo.width, recordInfo.height);
                recordInfo.itemShape2D.Root.transform.localScale = recordInfo.scale;
                recordInfo.itemShape2D.OnUpdateSvgFile(recordInfo.svgContent, recordInfo.shapeType, false, false);
            }
            else
            {
                // The style id is written to the data before OnUpdateProperty, which also receives
                // the same id. The stored property is passed through Clone() on every apply.
                recordInfo.itemShape2D.ItemDataShape2D.shapeStyleId = recordInfo.shapeStyleId;
                recordInfo.itemShape2D.OnUpdateProperty(recordInfo.property.Clone(), recordInfo.shapeStyleId, false, true);
            }

            // This runs after either branch.
            SylaTec.SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
        }
    }
}
