/*
 * Describes resource replacement: a factory returns an executer for a ResReplacerTarget, and the
 * executer holds the item list, a replace handler and an undo/redo handler that Execute works
 * with. The undo/redo contract takes the old and new item lists and a Record call.
 */
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace EltaTix.ResReplacer
{
    public interface IReplaceResExecuter
    {
        List<BaseInstance> ItemList { get; set; }
        IReplaceResHandler ReplaceResHandler { get; set; }
        IUndoRedoResReplacerHandler UndoRedoHandler { get; set; }
        void Execute();
    }

    public interface IReplaceResHandler
    {
        BaseInstance ItemInstance { get; set; }
    }

    public interface IResReplacerFactory
    {
        IReplaceResExecuter GetExecuter(ResReplacerTarget target);
    }

    public interface IUndoRedoResReplacerHandler
    {
        void SetOldItems(List<BaseInstance> oldItems);
        void SetNewItems(List<BaseInstance> newItems);
        void Record();
    }

    /// <summary>
    /// 资源替换目标
    /// </summary>
    public enum ResReplacerTarget
    {
        /// <summary>
        /// None is zero, so it is what an unset target field reads as.
        /// </summary>
        None,
        Image,
        Video,
        Audio,
        Text,
    }
}
