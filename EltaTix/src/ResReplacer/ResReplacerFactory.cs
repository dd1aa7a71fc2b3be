using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace EltaTix.ResReplacer
{
    /// <summary>
    /// An executer over the given items for Image and Video; other targets have none (null).
    /// </summary>
    public class ResReplacerFactory : IResReplacerFactory
    {
        private readonly List<BaseInstance> _items;

        public ResReplacerFactory(List<BaseInstance> items)
        {
            _items = items;
        }

        public IReplaceResExecuter GetExecuter(ResReplacerTarget target)
        {
            if (target != ResReplacerTarget.Image && target != ResReplacerTarget.Video)
                return null;
            return new ReplaceResExecuter(target)
            {
                ItemList = _items,
                ReplaceResHandler = new ItemResHandler(),
                UndoRedoHandler = new UndoRedoResReplacerHandler(),
            };
        }
    }
}
