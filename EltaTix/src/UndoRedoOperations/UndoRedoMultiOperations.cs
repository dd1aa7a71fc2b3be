/*
 * Groups several undo operations so they act as one: Redo runs the children in list order, Undo
 * runs them in reverse, and Destory is passed on to each child. The constructor copies the given
 * elements into the group's own list. Later changes to the caller's list do not reach the group,
 * but changes made through Operations do. Null children are skipped. A child's exception is logged
 * with LogHelper and swallowed, so the remaining children still run.
 */
using System;
using System.Collections.Generic;
using PriviZo.PPTFile;
using PriviZo.ShapeComponent;
using PriviZo.UndoRedo;
using GalroRo;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// 多操作组合，可以将多个单元操作组合到一起作为一个操作使用，用于批量操作
    /// </summary>
    public class UndoRedoMultiOperations : UndoRedoOperation
    {
        /// <summary>
        /// Created here and only added to by the constructor.
        /// </summary>
        private List<UndoRedoOperation> listOperations = new List<UndoRedoOperation>();

        /// <summary>
        /// A null or empty argument leaves the group empty, and Undo, Redo and Destory then do
        /// nothing.
        /// </summary>
        public UndoRedoMultiOperations(List<UndoRedoOperation> listOperations)
        {
            if (listOperations != null && listOperations.Count > 0)
            {
                this.listOperations.AddRange(listOperations);
            }
        }

        /// <summary>
        /// Returns the internal list itself, so edits made through it change what Undo and Redo
        /// run.
        /// </summary>
        public List<UndoRedoOperation> Operations
        {
            get { return this.listOperations; }
        }

        /// <summary>
        /// Calls Destory on every non-null child, and one child's failure does not stop the rest.
        /// </summary>
        public override void Destory()
        {
            if (this.listOperations != null && this.listOperations.Count > 0)
            {
                for (int i = 0; i < this.listOperations.Count; i++)
                {
                    try
                    {
                        if (this.listOperations[i] != null)
                        {
                            this.listOperations[i].Destory();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }
                }
            }
        }

        /// <summary>
        /// For children [A, B, C], Redo runs A, B, C and Undo runs C, B, A.
        /// </summary>
        public override void Redo()
        {
            if (this.listOperations != null && this.listOperations.Count > 0)
            {
                for (int i = 0; i < this.listOperations.Count; i++)
                {
                    try
                    {
                        if (this.listOperations[i] != null)
                        {
                            this.listOperations[i].Redo();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged with an empty message and the loop moves on to the
                        // next child.
                        LogHelper.LogError(ex, "");
                    }
                }
            }
        }

        /// <summary>
        /// Children are undone in the reverse order of Redo. A failing child is logged and
        /// skipped, so the group can end up partly applied.
        /// </summary>
        public override void Undo()
        {
            if (this.listOperations != null && this.listOperations.Count > 0)
            {
                for (int i = this.listOperations.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (this.listOperations[i] != null)
                        {
                            this.listOperations[i].Undo();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }
                }
            }
        }
    }
}
