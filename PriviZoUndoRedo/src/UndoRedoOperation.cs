namespace PriviZo.UndoRedo
{
    /// <summary>
    /// 撤销重做操作：一步可撤销的修改，记录修改前后的数据
    /// </summary>
    public class UndoRedoOperation
    {
        public virtual void Undo()
        {
        }

        public virtual void Redo()
        {
        }

        /// <summary>
        /// 操作被丢弃时调用（清空或被新操作挤出重做栈）
        /// </summary>
        public virtual void Destory()
        {
        }
    }
}
