using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    /// <summary>
    /// Keeps a copy of the texts being edited before a preview changes them, so a cancelled
    /// preview can put them back.
    /// </summary>
    public static class TextPreviewHelper
    {
        public class RecordInfo
        {
            public BaseInstance owner;
            public ItemText itemText;
            public string text;
            public List<Paragraph> paragraphInfo;
            public TextDirection textDirection;
            public RichInfo richInfo;
        }

        public static List<RecordInfo> RecordPreviewText()
        {
            var records = new List<RecordInfo>();
            foreach (var kv in DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText())
            {
                foreach (var itemText in kv.Value)
                {
                    if (itemText == null)
                    {
                        continue;
                    }
                    records.Add(new RecordInfo
                    {
                        owner = kv.Key,
                        itemText = itemText,
                        text = itemText.Text,
                        paragraphInfo = ParagraphHelper.CloneListParagraph(itemText.ParagraphInfo),
                        textDirection = itemText.TextDirection,
                        richInfo = (RichInfo)itemText.RichInfo.Clone()
                    });
                }
            }
            return records;
        }

        /// <summary>
        /// Puts the recorded texts back (into the same paragraph lists, which an input may hold)
        /// and, if update is true, lays their items out again.
        /// </summary>
        public static void RestorePreviewText(List<RecordInfo> records, bool update = true)
        {
            if (records == null)
            {
                return;
            }
            var items = new Dictionary<BaseInstance, List<ItemText>>();
            foreach (var record in records)
            {
                ItemDataText data = record.itemText.itemDataText;
                data.Text = record.text;
                data.TextDirection = record.textDirection;
                data.RichInfo = (RichInfo)record.richInfo.Clone();
                data.ParagraphInfo.Clear();
                data.ParagraphInfo.AddRange(ParagraphHelper.CloneListParagraph(record.paragraphInfo));
                if (!items.ContainsKey(record.owner))
                {
                    items[record.owner] = new List<ItemText>();
                }
                items[record.owner].Add(record.itemText);
            }
            if (update)
            {
                DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(items);
            }
        }
    }
}
