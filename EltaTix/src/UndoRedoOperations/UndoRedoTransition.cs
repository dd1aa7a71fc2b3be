using System;
using System.Collections.Generic;
using System.Linq;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for page transitions: the effect of each page before (StartRecord) and after
    /// (EndRecord) the change. Undo restores the pages recorded at the start.
    /// </summary>
    public class UndoRedoTransition : UndoRedoOperation
    {
        public Action onRedoUndo;

        private Dictionary<PageInstance, int> oldEffects = new Dictionary<PageInstance, int>();
        private Dictionary<PageInstance, int> newEffects = new Dictionary<PageInstance, int>();

        public void StartRecord(List<PageInstance> pages)
        {
            Record(pages, oldEffects);
        }

        public void EndRecord(List<PageInstance> pages)
        {
            Record(pages, newEffects);
        }

        /// <summary>
        /// Valid when some page's effect changed.
        /// </summary>
        public bool IsVaild()
        {
            return newEffects.Any(x => !oldEffects.ContainsKey(x.Key) || oldEffects[x.Key] != x.Value);
        }

        public override void Undo()
        {
            Apply(oldEffects);
        }

        public override void Redo()
        {
            Apply(newEffects);
        }

        private static void Record(List<PageInstance> pages, Dictionary<PageInstance, int> effects)
        {
            effects.Clear();
            foreach (PageInstance page in pages.Where(x => x != null))
            {
                effects[page] = page.pageData.EffectType;
            }
        }

        private void Apply(Dictionary<PageInstance, int> effects)
        {
            foreach (var pair in effects)
            {
                pair.Key.pageData.EffectType = pair.Value;
            }
            if (onRedoUndo != null)
            {
                onRedoUndo();
            }
        }
    }
}
