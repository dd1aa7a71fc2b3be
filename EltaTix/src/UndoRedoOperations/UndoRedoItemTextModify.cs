using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for text edits: the data of each edited text before (StartRecord) and after
    /// (EndRecord) the change, kept as JSON and written back into the same data objects.
    /// </summary>
    public class UndoRedoItemTextModify : UndoRedoOperation
    {
        private static readonly JsonSerializerSettings RestoreSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private List<ItemText> itemTexts = new List<ItemText>();
        private List<string> oldDatas = new List<string>();
        private List<string> newDatas = new List<string>();

        public List<BaseInstance> ItemInstances { get; private set; }

        public UndoRedoItemTextModify()
        {
            ItemInstances = new List<BaseInstance>();
        }

        public void StartRecord(Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            if (editItemTexts == null)
            {
                return;
            }
            foreach (var pair in editItemTexts)
            {
                ItemInstances.Add(pair.Key);
                if (pair.Value != null)
                {
                    itemTexts.AddRange(pair.Value.Where(x => x != null));
                }
            }
            oldDatas = itemTexts.Select(x => DataConvertUtility.ConvertInstanceToJsonString(x.Data)).ToList();
        }

        public void EndRecord()
        {
            newDatas = itemTexts.Select(x => DataConvertUtility.ConvertInstanceToJsonString(x.Data)).ToList();
        }

        /// <summary>
        /// Valid when some text's data changed.
        /// </summary>
        public bool IsVaild()
        {
            return newDatas.Count == oldDatas.Count && newDatas.Where((x, i) => x != oldDatas[i]).Any();
        }

        public override void Undo()
        {
            Apply(oldDatas);
        }

        public override void Redo()
        {
            Apply(newDatas);
        }

        private void Apply(List<string> datas)
        {
            for (int i = 0; i < itemTexts.Count && i < datas.Count; i++)
            {
                JsonConvert.PopulateObject(datas[i], itemTexts[i].Data, RestoreSettings);
                if (itemTexts[i].Root != null)
                {
                    itemTexts[i].UpdateText(false);
                }
            }
        }
    }
}
