/*
 * Gathers the text objects that the current selection lets the user edit, and pushes edits in them
 * back into their owning items. CollectEditItemText maps each selected item, note or narrow-screen
 * note to its ItemText list. UpdateItemTextConainter then refreshes every owner according to its
 * type, while SyncTextData only writes dynamic-number data. For plain ItemText keys,
 * UpdateItemTextConainterAndAutoAdjustBorder records each text's leading edge before the refresh
 * and shifts the text afterwards so that the edge stays put. For that reason
 * CollectAdjustBorderInfo must run before the refresh and AdjustTextBorder after it.
 */
using DG.Tweening;
using PriviZo.Form;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.ThreeDChart;
using PriviZo.DataProvider.BaseData;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SylaTec;

using Autofac;
using PriviZo.DynamicNumber;

namespace EltaTix
{
    [Autofac.Register(Singleton = true)]
    class TextSelection
    {
        /// <summary>
        /// Picks one source in order: the item selection if its list is non-null, else the note
        /// selection, else the narrow-note selection. A non-null but empty item list returns an
        /// empty map without looking at notes. Item kinds not handled below are left out of the
        /// map.
        /// </summary>
        public Dictionary<BaseInstance, List<ItemText>> CollectEditItemText()
        {
            Dictionary<BaseInstance, List<ItemText>> editItemAndText = new Dictionary<BaseInstance, List<ItemText>>();

            //未选择组件，编辑组件文字
            List<BaseInstance> selectedObjs = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            List<BaseInstance> selectedNote = DependencyInjection.Container.Resolve<NoteModel>().GetSelectedNote();
            List<BaseInstance> selectedNoteNarrow = DependencyInjection.Container.Resolve<NoteNarrowModel>().GetSelectedNote();
            if (selectedObjs != null)
            {
                for (int i = 0; i < selectedObjs.Count; i++)
                {
                    // A plain text item maps to itself as its only editable text.
                    if (selectedObjs[i] is ItemText)
                    {
                        List<ItemText> texts = new List<ItemText>();
                        texts.Add(selectedObjs[i] as ItemText);
                        editItemAndText[selectedObjs[i]] = texts;
                    }
                    else if (selectedObjs[i] is ItemFormComp)
                    {
                        ItemFormComp itemFormComp = selectedObjs[i] as ItemFormComp;
                        if (itemFormComp != null)
                        {
                            // Selected cells take priority; when no cell is selected, every cell
                            // of the table is taken.
                            List<FormItem> formItems = itemFormComp.GetSelectedFormItemList();
                            if (formItems != null && formItems.Count > 0)
                            {
                                List<ItemText> textList = new List<ItemText>();
                                foreach (FormItem item in formItems)
                                {
                                    textList.Add(item.itemFormCell.itemText);
                                }
                                if (textList.Count > 0)
                                {
                                    editItemAndText[itemFormComp] = textList;
                                }
                            }
                            else
                            {
                                List<ItemText> textList = new List<ItemText>();
                                // Walks column by column with rows inner: a table of 2 columns and
                                // 3 rows yields six texts, column 0 rows 0 to 2 and then column 1
                                // rows 0 to 2.
                                for (int column = 0; column < itemFormComp.itemDataForm.FormColumnCount; column++)
                                {
                                    for (int row = 0; row < itemFormComp.itemDataForm.FormRowCount; row++)
                                    {
                                        textList.Add(itemFormComp.VerticalContentList[column].FormItemList[row].itemFormCell.itemText);
                                    }
                                }
                                editItemAndText[itemFormComp] = textList;
                            }
                        }
                    }
                    else if (selectedObjs[i] is ItemChart)
                    {
                        ItemChart itemChart = selectedObjs[i] as ItemChart;
                        ChartIntelligentEdit chartIntelligentEdit = itemChart.Root.GetComponent<ChartIntelligentEdit>();
                        // A chart contributes only when its root carries a ChartIntelligentEdit
                        // holding a text; otherwise the chart is skipped.
                        if (chartIntelligentEdit != null && chartIntelligentEdit.itemText != null)
                        {
                            editItemAndText[selectedObjs[i]] = new List<ItemText>() { chartIntelligentEdit.itemText };
                        }
                    }
                    else if(selectedObjs[i] is ItemDynamicNumber)
                    {
                        // The dynamic number becomes a single converted ItemText, which
                        // UpdateItemTextConainter and SyncTextData later read back as the list's
                        // first entry.
                        editItemAndText[selectedObjs[i]] = new List<ItemText> { DynamicNumberUtility.ConvertToItemText(selectedObjs[i] as ItemDynamicNumber) };
                    }
                }
            }
            //便利模式笔记框
            else if (selectedNote != null)
            {
                for (int i = 0; i < selectedNote.Count; i++)
                {
                    // Entries that are not NoteModel instances are skipped, and a note listed
                    // twice keeps one entry holding its helper's text.
                    if (selectedNote[i] is NoteModel)
                    {
                        NoteModel model = selectedNote[i] as NoteModel;
                        if (model != null && model.noteHelper != null)
                        {
                            List<ItemText> texts = new List<ItemText>();
                            texts.Add(model.noteHelper.itemText);
                            if (editItemAndText.ContainsKey(model))
                            {
                                editItemAndText[model] = texts;
                            }
                            else
                            {
                                editItemAndText.Add(model, texts);
                            }
                        }
                    }
                }
            }
            //窄屏演讲编辑
            else if (selectedNoteNarrow != null)
            {
                for (int i = 0; i < selectedNoteNarrow.Count; i++)
                {
                    // Same steps as the note branch, keyed by the narrow-screen model.
                    if (selectedNoteNarrow[i] is NoteNarrowModel)
                    {
                        NoteNarrowModel model = selectedNoteNarrow[i] as NoteNarrowModel;
                        if (model != null)
                        {
                            List<ItemText> texts = new List<ItemText>();
                            texts.Add(model.noteHelper.itemText);
                            if (editItemAndText.ContainsKey(model))
                            {
                                editItemAndText[model] = texts;
                            }
                            else
                            {
                                editItemAndText.Add(model, texts);
                            }
                        }
                    }
                }
            }

            return editItemAndText;
        }

        /// <summary>
        /// Refreshes each owner according to its runtime type. The type tests run in order, so a
        /// key that matches an earlier test never reaches a later one. Keys alone drive the work,
        /// except for dynamic numbers and notes, which also read their text lists. A null map does
        /// nothing.
        /// </summary>
        public void UpdateItemTextConainter(Dictionary<BaseInstance, List<ItemText>> items)
        {
            if (items != null)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    var kv = items.ElementAt(index);
                    BaseInstance instance = kv.Key;
                    if (instance is ItemText)
                    {
                        UpdateText(instance as ItemText);
                    }
                    else if (instance is ItemFormComp)
                    {
                        ItemFormComp itemFormComp = instance as ItemFormComp;
                        // Tables not flagged IsRealItem get no refresh at all.
                        if (itemFormComp.itemDataForm.IsRealItem)
                        {
                            // Cell heights are recomputed first so the repositioning that follows
                            // uses them, with the table's upper-left corner held fixed.
                            FormDisplayManager.Instance.RefCellTextHeight(itemFormComp);
                            FormDisplayManager.Instance.ReCalcFormPosition(itemFormComp, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);

                            List<FormItem> formItems = itemFormComp.GetSelectedFormItemList();
                            if (formItems != null && formItems.Count > 0)
                            {
                                foreach (FormItem item in formItems)
                                {
                                    // For each selected cell whose input has focus, onValueChange
                                    // is fired again with the child TextObjectInfo transform (null
                                    // if there is none) and the input's current text.
                                    FlyingText3DInput flyingText3DInput = item.itemFormCell.itemText.Root?.GetComponent<FlyingText3DInput>();
                                    if (flyingText3DInput != null && flyingText3DInput.IsFocus)
                                    {
                                        flyingText3DInput.onValueChange.Invoke(flyingText3DInput.GetComponentInChildren<TextObjectInfo>()?.transform, flyingText3DInput.text);
                                    }
                                }
                            }
                        }
                    }
                    else if (instance is ItemChart)
                    {
                        ItemChart itemChart = instance as ItemChart;
                        // The chart is updated first; then, if an input inside it has focus, its
                        // highlight is generated again.
                        itemChart.UpdateChart();

                        FlyingText3DInput flyingText3DInput = itemChart.Root?.GetComponentInChildren<FlyingText3DInput>();
                        if (flyingText3DInput != null && flyingText3DInput.IsFocus)
                        {
                            flyingText3DInput.GenerateHightlight();
                        }
                    }
                    else if (instance is ItemDynamicNumber)
                    {
                        //动态数字赋值
                        if(kv.Value != null && kv.Value.Count > 0)
                        {
                            ItemDynamicNumber itemDynamicNumber = instance as ItemDynamicNumber;
                            // Only the first text counts: it is parsed into the number's TextInfo,
                            // the paragraph data is cleared, and SetItemData applies the changed
                            // data to the item.
                            itemDynamicNumber.ItemData.numberData.textInfo = TextInfo.ParseTextInfo(kv.Value[0]);
                            itemDynamicNumber.ItemData.numberData.textInfo.paragraphInfo = null;
                            itemDynamicNumber.SetItemData(itemDynamicNumber.ItemData);
                        }
                    }
                    else if (instance is NoteModel)
                    {
                        NoteModel model = instance as NoteModel;
                        List<ItemText> itemTexts = items[instance];
                        // For each text of the note, reads its plain text and the character infos
                        // over its full length. When there are none, a blank CharInfo is appended
                        // only if no character sits at the note's LastCurPos and that caret is at
                        // 0 or at the end of the text.
                        for (int i = 0; i < itemTexts.Count; i++)
                        {
                            //获取文本富文本标签，计算字符段落数据
                            string noteText = ParagraphHelper.GetText(itemTexts[i].ParagraphInfo);
                            List<CharInfo> charInfos = ParagraphHelper.GetRangeCharInfos(itemTexts[i].ParagraphInfo, 0, noteText.Length);

                            //如果文本富文本标签为空，需要创建字符，避免贴图空判null
                            if (charInfos.Count == 0)
                            {
                                CharInfo charInfo = ParagraphHelper.GetCaretCharInfo(itemTexts[i].ParagraphInfo, model.LastCurPos);
                                if (charInfo == null && (model.LastCurPos == 0 || model.LastCurPos == noteText.Length))
                                {
                                    charInfo = new CharInfo();
                                    charInfos.Add(charInfo);
                                }
                            }
                        }

                        // After that pass, the input field is activated, the note text is fetched
                        // together with the isNoting flag, rich tags are rebuilt for that flag,
                        // and the result is set as the note's text.
                        model.ActivateInputField();
                        bool isNoting = false;
                        string text = model.noteHelper.GetNote(out isNoting, model);
                        text = model.RefreshRichTag(text, isNoting);
                        model.RefreshText(text);//修改文本换行后图标偏移不正常
                    }
                    else if (instance is NoteNarrowModel)
                    {
                        // Same steps as the NoteModel branch, applied to the narrow-screen model.
                        NoteNarrowModel model = instance as NoteNarrowModel;
                        List<ItemText> itemTexts = items[instance];
                        for (int i = 0; i < itemTexts.Count; i++)
                        {
                            //获取文本富文本标签，计算字符段落数据
                            string noteText = ParagraphHelper.GetText(itemTexts[i].ParagraphInfo);
                            List<CharInfo> charInfos = ParagraphHelper.GetRangeCharInfos(itemTexts[i].ParagraphInfo, 0, noteText.Length);

                            //如果文本富文本标签为空，需要创建字符，避免贴图空判null
                            if (charInfos.Count == 0)
                            {
                                CharInfo charInfo = ParagraphHelper.GetCaretCharInfo(itemTexts[i].ParagraphInfo, model.LastCurPos);
                                if (charInfo == null && (model.LastCurPos == 0 || model.LastCurPos == noteText.Length))
                                {
                                    charInfo = new CharInfo();
                                    charInfos.Add(charInfo);
                                }
                            }
                        }

                        model.ActivateInputField();
                        bool isNoting = false;
                        string text = model.noteHelper.GetNote(out isNoting, model);
                        text = model.RefreshRichTag(text, isNoting);
                        model.RefreshText(text);//修改文本换行后图标偏移不正常
                    }
                }
            }
        }

        /// <summary>
        /// Order matters. The border info must come from the pre-edit collider, the refresh then
        /// changes the text, and the adjustment compares the collider afterwards with the recorded
        /// edge. If border info were collected after the refresh, both edge points would come from
        /// the same collider and the text would not move.
        /// </summary>
        public void UpdateItemTextConainterAndAutoAdjustBorder(Dictionary<BaseInstance, List<ItemText>> items)
        {
            Dictionary<ItemText, TextAdjustBorder> ajustBorderInfos = CollectAdjustBorderInfo(items);
            UpdateItemTextConainter(items);
            AdjustTextBorder(ajustBorderInfos);
        }

        /// <summary>
        /// Only ItemText keys get an entry, so tables, charts, numbers and notes are never
        /// border-adjusted; a null map gives an empty result.
        /// </summary>
        public Dictionary<ItemText, TextAdjustBorder> CollectAdjustBorderInfo(Dictionary<BaseInstance, List<ItemText>> items)
        {
            var resultDict = new Dictionary<ItemText, TextAdjustBorder>();
            if (items != null)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    var kv = items.ElementAt(index);
                    BaseInstance instance = kv.Key;
                    if (instance is ItemText)
                    {
                        ItemText itemText = instance as ItemText;
                        TextAdjustBorder adjustBorder = CalcItemAdjustBorderInfo(itemText);
                        resultDict[itemText] = adjustBorder;
                    }
                }
            }
            return resultDict;
        }

        //先同步数据，以防文本编辑后stack中数值取值不对
        public void SyncTextData(Dictionary<BaseInstance, List<ItemText>> items)
        {
            // Writes the first text of each dynamic number into its TextInfo just as
            // UpdateItemTextConainter does, but without calling SetItemData; all other keys are
            // ignored.
            if (items != null)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    var kv = items.ElementAt(index);
                    BaseInstance instance = kv.Key;
                    if (instance is ItemDynamicNumber)
                    {
                        //动态数字赋值
                        if (kv.Value != null && kv.Value.Count > 0)
                        {
                            ItemDynamicNumber itemDynamicNumber = instance as ItemDynamicNumber;
                            itemDynamicNumber.ItemData.numberData.textInfo = TextInfo.ParseTextInfo(kv.Value[0]);
                            itemDynamicNumber.ItemData.numberData.textInfo.paragraphInfo = null;
                        }
                    }
                }
            }
        }

        private static void UpdateText(ItemText itemText)
        {
            // A focused input pushes the change through SendOnValueChangedAndUpdateLabel, an
            // unfocused text updates directly with UpdateText(false), and null does nothing.
            if (itemText != null)
            {
                var inputField = itemText.Root?.GetComponent<FlyingText3DInput>();
                if (inputField != null && inputField.IsFocus)
                {
                    inputField.SendOnValueChangedAndUpdateLabel();
                }
                else
                {
                    itemText.UpdateText(false);
                }
            }
        }

        //计算自动调整边框的信息
        public static TextAdjustBorder CalcItemAdjustBorderInfo(ItemText itemText)
        {
            // Finds the world point at the text's leading edge: the collider's world centre plus
            // half the collider size along a world direction chosen from the text direction.
            // TransModel must carry a BoxCollider, or the next line throws.
            var boxCollider = itemText.TransModel.GetComponent<BoxCollider>();
            var center = boxCollider.bounds.center;
            var localSizeNoScale = boxCollider.size;
            var scale = itemText.TransModel.lossyScale;
            Vector3 localSize = localSizeNoScale;
            // Scaling each local axis by lossyScale gives the extent along the text's own axes;
            // for example, a size x of 2 with a scale x of 3 gives 6, so halfSize.x is 3.
            localSize.x *= scale.x;
            localSize.y *= scale.y;
            localSize.z *= scale.z;
            Vector3 halfSize = localSize * 0.5f;

            Vector3 directionUp;
            bool isHori = true;
            // TopToTop measures along local up with the half height; LeftToLeft measures along
            // local left, and every other direction along local right, both with the half width.
            switch (itemText.TextDirection)
            {
                case PriviZo.FlyingText3D.TextDirection.TopToTop:
                    directionUp = itemText.TransModel.TransformDirection(Vector3.up);
                    isHori = false;
                    break;
                default:
                    directionUp = itemText.TransModel.TransformDirection(Vector3.right);
                    isHori = true;
                    break;
                case PriviZo.FlyingText3D.TextDirection.LeftToLeft:
                    directionUp = itemText.TransModel.TransformDirection(Vector3.left);
                    isHori = true;
                    break;
            }
            // TransformDirection keeps unit length, so with no rotation, the right direction, the
            // centre at the origin and a halfSize.x of 3, the point is (3, 0, 0).
            Vector3 directionUpperCenter = directionUp * (isHori ? halfSize.x : halfSize.y) + center;

            // The scale is stored so that AdjustTextBorder measures the post-edit collider with
            // the pre-edit scale.
            return new TextAdjustBorder { lossyScale = scale, directionUp = directionUp, directionUpperCenter = directionUpperCenter, isHori = isHori };
        }

        public void AdjustTextBorder(Dictionary<ItemText, TextAdjustBorder> ajustBorderInfos)
        {
            foreach (var kv in ajustBorderInfos)
            {
                // Texts that fail IsCanAutoAdjustBorder are left where they are.
                if (Text3DUtility.IsCanAutoAdjustBorder(kv.Key))
                {
                    var boxCollider = kv.Key.TransModel.GetComponent<BoxCollider>();
                    var center = boxCollider.bounds.center;
                    var localSizeNoScale = boxCollider.size;
                    Vector3 localSize = localSizeNoScale;
                    localSize.x *= kv.Value.lossyScale.x;
                    localSize.y *= kv.Value.lossyScale.y;
                    localSize.z *= kv.Value.lossyScale.z;
                    Vector3 halfSize = localSize * 0.5f;
                    // The same edge point is rebuilt from the current collider, using the stored
                    // scale, direction and orientation.
                    Vector3 directionUpperCenterPrev = kv.Value.directionUp * (kv.Value.isHori ? halfSize.x : halfSize.y) + center;

                    //修改高度偏移
                    var posOffset = kv.Key.TransModel.InverseTransformVector(kv.Value.directionUpperCenter - directionUpperCenterPrev);
                    // The world gap from the new edge back to the recorded edge is converted by
                    // InverseTransformVector, its z is zeroed, and it is added to localPosition.
                    // With unit scale and no rotation, if the width grows from 6 to 8 about centre
                    // 0, the edge moves from 3 to 4. The offset is then -1, and after the move the
                    // edge is back at 3.
                    posOffset.z = 0;
                    kv.Key.TransModel.localPosition += posOffset;
                }
            }
        }

        /// <summary>
        /// Snapshot of a text's leading edge taken before an edit. It holds the lossy scale, the
        /// unit world direction of the edge, the world edge point, and whether the half width
        /// (true) or the half height was used.
        /// </summary>
        public struct TextAdjustBorder
        {
            public Vector3 lossyScale;
            public Vector3 directionUp;
            public Vector3 directionUpperCenter;
            public bool isHori;
        }
    }
}
